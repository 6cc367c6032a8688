using UnityEngine;
using Xunit;

// The start's boot objects set the system up; the intro shows its logo and moves on to login.
public class BootTests
{
	[Fact]
	public void TheIntroShowsItsLogoThenMovesOnToTheLoginsLogoPanel()
	{
		PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  IntroSceneMain/Logo  GUITexture  image Logo  at "), 60), Device.Screen());
		Assert.DoesNotContain("UIManager/LogoPanel", Device.Screen());
		Player.Agrees();
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("UIManager/LogoPanel/TouchBtn"), 300), Device.Screen());
		Assert.Equal("01_LogoAndLogin", Application.loadedLevelName);
	}

	// The start (in package mode, on a device that holds no packs yet) runs the README's session from standard input after the boot frames: the download,
	// the agreement, a guest login, a new character, the tutorial skipped, the town's inventory, printing what the README shows.
	[Fact]
	public void TheStartRunsTheReadmesSession()
	{
		AndroidMessageLayer.DeviceId = "readme-session";											// a device of its own
		string readme = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "../../../../../README.md"));
		string session = readme.Split("```")[1].Trim();
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetIn(new System.IO.StringReader(session));
		System.Console.SetOut(output);
		try { Program.Main(new[] { "150" }); }
		finally { System.Console.SetOut(console); }
		string[] said = System.Array.FindAll(output.ToString().Split('\n'), line => line.StartsWith("> "));
		foreach (string shown in readme.Split("```")[3].Trim().Split('\n'))				// each line the README shows printed, in the order shown
			if (shown != "...")
				said = said[(System.Array.IndexOf(said, shown) is int at && at >= 0 ? at : throw new Xunit.Sdk.XunitException(shown + " not printed"))..];
	}

	// The streaming debug scene: its list read at its button, each kind's loader loads the resources the list names from the bundle the build ships.
	[Fact]
	public void TheStreamScenesLoadersLoadEachResourceItsListNames()
	{
		PlayerBoot.Stream();
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		try { foreach (int button in new[] { 0, 2, 3, 4, 5 }) { Player.Press("SceneInfoLoader/GUI" + button); EngineLoop.Run(30); } }	// each download done before the next
		finally { System.Console.SetOut(console); }
		foreach (string resource in new[] { "Textures/Loading/LoadingBack_1", "Materials/Town_Ground", "Models/Town_Ground", "Prefabs/Char/PC_1" })
			Assert.Contains(resource + " load ok!", output.ToString());
		Player.Press("SceneInfoLoader/GUI1");		// the stream scene's own download: its progress label shows beside each loader's
		Assert.Matches("SceneInfoLoader  GUILayout.Label  \"[0-9]+%\"", Device.Screen());		// under way (or done), then done
		EngineLoop.Run(30);
		Assert.Equal(5, System.Text.RegularExpressions.Regex.Matches(Device.Screen(), "SceneInfoLoader  GUILayout.Label  \"100%\"").Count);
	}
}
