using UnityEngine;
using Xunit;

// Job 1: the boot objects the start creates hand out the live sub-systems; the intro shows its logo and moves on to login.
public class BootTests
{
	[Fact]
	public void SystemManagerHandsOutItsLiveSubSystemsAndTheIntroMovesOnToLogin()
	{
		SystemManager manager = PlayerBoot.Boot();
		EngineLoop.Run(1);
		Assert.Same(manager, SystemManager.Instance);
		Assert.NotNull(manager.userInfo);
		Assert.Same(manager.gameObject, manager.networkSRMgr.gameObject);
		Assert.NotNull(manager.bundleLoadSystem);
		Assert.NotNull(manager.serviceMgr);
		Assert.Same(SceneController.Instance, manager.GetComponent<SceneController>());
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain, 300));
		Assert.Equal("01_LogoAndLogin", Application.loadedLevelName);
	}
}
