// Starts the game as the Unity player would (in package mode, as shipped) and runs its frame loop for the frames given (default 300), or until the game quits;
// then, while standard input gives lines, runs each as a device command (Device.Command) with frames between them.
// "editor" on the command line runs it as the editor's play mode (Application.isEditor), "stream" opens the streaming debug scene first instead of the game.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = 300;
		foreach (string arg in args) if (char.IsDigit(arg[0])) frames = int.Parse(arg);
		Application.platform = System.Array.IndexOf(args, "editor") >= 0 ? RuntimePlatform.WindowsEditor : RuntimePlatform.Android;
		Random.seed = 1;	// the same session file gives the same run
		if (System.Array.IndexOf(args, "stream") >= 0) PlayerBoot.Stream();
		else PlayerBoot.Boot(true);
		for (int i = 0; i < frames && !Application.isQuitting; i++)
			EngineLoop.Frame();
		for (string line; !Application.isQuitting && (line = System.Console.ReadLine()) != null; )
		{
			if (line.Trim() == "") continue;
			string said = Device.Command(line);
			if (said == null) break;
			System.Console.WriteLine("> " + said.Replace("\n", "\n> "));
		}
		return 0;
	}
}
