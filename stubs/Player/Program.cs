// Starts the game as the Unity player would and runs its frame loop for the frames given (default 300), or until the game quits.
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
		PlayerBoot.Boot();
		for (int i = 0; i < frames && !Application.isQuitting; i++)
			EngineLoop.Frame();
		return 0;
	}
}
