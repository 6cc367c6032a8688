// Starts the game as the Unity player would (in package mode, as shipped) and runs its frame loop for the frames given (default 300), or until the game quits;
// then, while standard input gives lines, runs each as a device command (Device.Command) with frames between them.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		PlayerBoot.Boot(true);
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
