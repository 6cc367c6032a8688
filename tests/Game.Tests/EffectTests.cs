using UnityEngine;
using Xunit;

// Job 25: effects and camera — the quarter-view camera's place computed from the main PC, a game effect's life through a pause.
public class EffectTests
{
	// A scene holding only its main: the boot's intro scene is taken away so no level load follows.
	static MissionSceneMain Scene()
	{
		PlayerBoot.Boot();
		Object.DestroyImmediate(GameObject.Find("IntroSceneMain"));
		EngineLoop.Run(1);
		return new GameObject("MissionSceneMain").AddComponent<MissionSceneMain>();
	}

	[Fact]
	public void QuarterViewCameraFollowsTheMainPcAndDropsWhenZoomedIn()
	{
		MissionSceneMain scene = Scene();
		PcInfo pc = new GameObject("PC").AddComponent<PcInfo>();
		pc.transform.position = new Vector3(10f, 0f, 5f);
		PlayerBoot.Set(scene, "m_MainPcInfo", pc);
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		QuarterViewCamCtrler ctrl = camera.AddComponent<QuarterViewCamCtrler>();
		ctrl.m_viewHeight = 1f;
		ctrl.m_camRayDirection = new Vector3(0f, 3f, -4f);		// normalized (0, 0.6, -0.8), 6 units out
		EngineLoop.Run(1);
		Assert.True(Vector3.Distance(new Vector3(10f, 4.6f, 0.2f), camera.transform.position) < 1e-4f);
		Assert.True(Vector3.Distance(new Vector3(10f, 1f, 5f), ctrl.lookPos) < 1e-4f);
		ctrl.m_camDistance = 4f;									// zoomed in from 6: 4 units out, dropped by 6 / 8
		EngineLoop.Run(1);
		Assert.True(Vector3.Distance(new Vector3(10f, 1f + 2.4f - 0.75f, 5f - 3.2f), camera.transform.position) < 1e-4f);
	}

	[Fact]
	public void AGameEffectLastsItsTimePlusThePausedTime()
	{
		Scene();
		GameEffectManager effects = new GameEffectManager();
		BaseGameEffect effect = new GameObject("Effect").AddComponent<BaseGameEffect>();
		effect.Init(effects);										// 3 s by default
		EngineLoop.Run(30);
		effect.GamePause();
		EngineLoop.Run(60);										// 2 s paused do not count
		effect.GamePause();
		EngineLoop.Run(45);										// 2.5 s of its 3 s have run
		effects.UpdateGameEffect();
		Assert.Same(effect, effects.FindContent(typeof(BaseGameEffect)));
		EngineLoop.Run(30);
		effects.UpdateGameEffect();
		Assert.Null(effects.FindContent(typeof(BaseGameEffect)));
		EngineLoop.Run(1);
		Assert.True(effect == null);
	}
}
