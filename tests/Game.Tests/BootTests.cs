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

	// The start (in package mode, on a device that holds no packs yet) runs the README's session from standard input after the boot frames: the download,
	// the agreement, a guest login, a new character, the tutorial skipped, the town's inventory; an unknown path or command answers in one line.
	[Fact]
	public void TheStartRunsTheReadmesSession()
	{
		AndroidMessageLayer.DeviceId = "readme-session";											// a device of its own, not yet agreed
		AgreementPanelController.Accepted = false;
		if (System.IO.Directory.Exists(Application.persistentDataPath + "/Animus.app")) System.IO.Directory.Delete(Application.persistentDataPath + "/Animus.app", true);
		string readme = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "../../../../../README.md"));
		string session = readme.Split("```")[1].Trim();
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetIn(new System.IO.StringReader(session.Replace("\nquit", "\npress nowhere\njump\nquit") + "\nscreen\n"));
		System.Console.SetOut(output);
		try { Program.Main(new[] { "150" }); }
		finally { System.Console.SetOut(console); }
		string[] said = System.Array.FindAll(output.ToString().Split('\n'), line => line.StartsWith("> "));
		Assert.Equal("> panel GlobalUIManager(Clone)/MessageControllerPanel", said[0]);
		Assert.Contains(">   GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_msgText  SpriteText  \"Play the tutorial now?\"", said);
		Assert.Contains(">   UIManager/InventoryPanel/InventoryCtrler/CloseBtn  UIButton", said);
		Assert.Contains(said, line => line.StartsWith(">   TownSceneMain/NpcManager/MissionListNpc  NpcInfo  \"MissionListNpc\" card Mission  at "));	// the town's NPCs in view
		Assert.Equal(new[] { "> no control on screen at nowhere", "> unknown command: jump (screen, press PATH, type PATH TEXT, touch X Y, drag X1 Y1 X2 Y2 FRAMES, pinch X Y FROM TO FRAMES, wait SECONDS, frames N, quit)" }, said[^2..]);
	}
}
