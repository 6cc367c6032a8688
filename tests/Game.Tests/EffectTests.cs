using UnityEngine;
using Xunit;

// Job 25: effects and camera — the quarter-view camera's place computed from the main PC, a game effect's life on a mob hit.
public class EffectTests
{
	// A new character's first mission level, started from the town's mission list; its main PC comes from CharFactory.
	public static PcInfo Mission(string prefix)
	{
		MissionTests.StartMission(prefix);
		return SystemManager.Instance.userInfo.user;
	}

	[Fact]
	public void QuarterViewCameraFollowsTheMainPcAndDropsWhenZoomedIn()
	{
		PcInfo pc = Mission("Cam");
		CombatTests.Walk(pc, new Vector3(6f, 0f, 3f), 1f);						// the stick walks the PC out
		GameObject camera = Camera.main.gameObject;
		QuarterViewCamCtrler ctrl = camera.GetComponent<QuarterViewCamCtrler>();
		EngineLoop.Run(1);											// 1 above the PC, along (0, 0.6, -0.8) 6 units out
		Vector3 at = pc.transform.position;
		Assert.True(Vector3.Distance(at + new Vector3(0f, 4.6f, -4.8f), camera.transform.position) < 1e-4f);
		Assert.True(Vector3.Distance(at + Vector3.up, ctrl.lookPos) < 1e-4f);
		Assert.Null(Device.Pinch(new Vector2(900f, 400f), 200f, 250f, 1));	// two fingers on the ground spread by 50 px: zoomed in from 6 to 4 units out, dropped by 6 / 8
		EngineLoop.Run(1);
		Assert.Equal(4f, ctrl.m_camDistance);
		Assert.True(Vector3.Distance(pc.transform.position + new Vector3(0f, 1f + 2.4f - 0.75f, -3.2f), camera.transform.position) < 1e-4f);
	}

	// A hit's flash on a mob, as the attack button lands it, lasts its 0.08 s and goes.
	[Fact]
	public void AHitsFlashLastsItsTimeAndGoes()
	{
		PcInfo pc = Mission("Fx");
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30);				// the stick pushed right: into the pop trigger, the pigs come
		NpcInfo pig = null;
		Assert.True(EngineLoop.RunUntil(() => (pig = System.Array.Find(Object.FindObjectsOfType<NpcInfo>(), n => n.name.StartsWith("Mob_Pig")
			&& Vector3.Distance(n.transform.position, pc.transform.position) < 3f)) != null, 120));
		bool flashed = false;
		for (int i = 0; i < 12 && !flashed; i++)											// the attack button, until a hit flashes the pig
		{
			Assert.Null(Device.Press("UIManager/RightButton"));
			flashed = EngineLoop.RunUntil(() => pig.GetComponent<DamagedFlash>() != null, 10);
		}
		Assert.True(flashed);
		DamagedFlash flash = pig.GetComponent<DamagedFlash>();
		Assert.Same(flash, pig.reactor.gameEffectManager.FindContent(typeof(DamagedFlash)));
		EngineLoop.Run(1);
		Assert.True(flash != null);
		Assert.True(EngineLoop.RunUntil(() => flash == null, 3));
	}
}
