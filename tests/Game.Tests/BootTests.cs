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

	// The start (in package mode, on a device that holds no packs yet) runs the commands standard input gives it after the boot frames: the screen,
	// the download prompt's Yes, a tap on the logo, and one line for an unknown path or command.
	[Fact]
	public void TheStartRunsThePlayersCommands()
	{
		AgreementPanelController.Accepted = true;
		if (System.IO.Directory.Exists(Application.persistentDataPath + "/Animus.app")) System.IO.Directory.Delete(Application.persistentDataPath + "/Animus.app", true);
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetIn(new System.IO.StringReader("screen\npress GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0\nframes 600\n"
			+ "press UIManager/LogoPanel/TouchBtn\nscreen\npress nowhere\njump\nquit\nscreen\n"));
		System.Console.SetOut(output);
		try { Program.Main(new[] { "150" }); }
		finally { System.Console.SetOut(console); }
		string[] said = System.Array.FindAll(output.ToString().Split('\n'), line => line.StartsWith("> "));
		Assert.Equal("> panel GlobalUIManager(Clone)/MessageControllerPanel", said[0]);
		Assert.Contains(">   UIManager/LoginSelectPanel/LoginSelectPanel/m_guestBtn  UIButton", said);
		Assert.Equal(new[] { "> no control on screen at nowhere", "> unknown command: jump (screen, press PATH, type PATH TEXT, touch X Y, drag X1 Y1 X2 Y2 FRAMES, pinch X Y FROM TO FRAMES, wait SECONDS, frames N, quit)" }, said[^2..]);
	}
}
