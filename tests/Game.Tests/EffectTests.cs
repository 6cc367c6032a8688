using UnityEngine;
using Xunit;

// Effects and camera — the quarter-view camera's place computed from the main PC, a game effect's life on a mob hit.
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

	// A level's art as its scene held it: the sky turns, the ground takes the colour of the light probe it lies by, the camera's post pass takes each
	// frame's image, the props and torches beyond the cells about the PC are hidden; in town the pond's water flows and the windmill's blades turn.
	[Fact]
	public void ALevelsArtMovesAndIsLit()
	{
		MissionTests.Play("art-level", 101);
		Transform sky = GameObject.Find("Sky").transform;
		Quaternion turned = sky.rotation;
		EngineLoop.Run(30);
		Assert.NotEqual(turned, sky.rotation);
		Color lit = GameObject.Find("Ground").renderer.material.GetColor("_PLightColor");	// the first probe's (0.8, 0.7, 0.5) by the start
		Assert.Equal((0.8f, 0.7f, 0.5f), ((float)System.Math.Round(lit.r, 3), (float)System.Math.Round(lit.g, 3), (float)System.Math.Round(lit.b, 3)));
		Assert.NotNull(Camera.main.GetComponent<AMO_PostProcess_Base>().postMaterial.GetTexture("_MainTex"));
		Assert.Equal((true, false), (GameObject.Find("Tree2").renderer.enabled, GameObject.Find("Tree3").renderer.enabled));
		Assert.Equal((true, false), (GameObject.Find("Torch2").GetComponent<ParticleSystem>().isPlaying, GameObject.Find("Torch3").GetComponent<ParticleSystem>().isPlaying));
		TownTests.InTown("art-town", "Artie", 1);
		Material water = GameObject.Find("Pond").renderer.material;
		Vector2 flow = water.GetTextureOffset("_MainTex");
		float blades = GameObject.Find("Blades").transform.localEulerAngles.z;
		EngineLoop.Run(10);
		Assert.NotEqual(flow, water.GetTextureOffset("_MainTex"));
		Assert.NotEqual(blades, GameObject.Find("Blades").transform.localEulerAngles.z);
	}
}
