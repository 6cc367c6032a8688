// Stand-in for UnityEngine.Application: platform, data paths under a temp folder, level loading that swaps the scene's objects.
using System;
using System.IO;
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public static class Application
	{
		// Stand-in only: the folder the player's paths live under, and the scene names by build index.
		public static string rootPath = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static string[] levelNames = new string[0];
		// Stand-in only: creates a loaded level's boot objects (a level without one starts empty).
		public static Action<string> levelLoader;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static bool isEditor { get { return platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.WindowsEditor; } }
		public static bool isPlaying { get { return true; } }

		static string Dir(string sub) { string p = Path.Combine(rootPath, sub); Directory.CreateDirectory(p); return p; }
		public static string dataPath { get { return Dir("Data"); } }
		public static string persistentDataPath { get { return Dir("persistent"); } }

		// No browser here: the address is logged.
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		// Sends OnApplicationQuit and marks the player as quitting (the start program stops its loop).
		public static void Quit() { if (!isQuitting) { isQuitting = true; EngineLoop.Quit(); } }
		public static bool isQuitting { get; private set; }

		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";

		static string s_pending;
		static int s_pendingIndex;
		static AsyncOperation s_pendingOp;

		public static void LoadLevel(int index) { Queue(index, index >= 0 && index < levelNames.Length ? levelNames[index] : index.ToString()); }
		public static void LoadLevel(string name) { Queue(Array.IndexOf(levelNames, name), name); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return s_pendingOp = new AsyncOperation(); }

		static void Queue(int index, string name) { s_pendingIndex = index; s_pending = name; s_pendingOp = null; }

		// Runs a requested load as the next frame begins (the frame that asked for it still shows the level it leaves): objects not kept (DontDestroyOnLoad, HideFlags.DontSave) are destroyed, the new level's objects made.
		internal static void ProcessLevelLoad()
		{
			if (s_pending == null) return;
			string name = s_pending;
			AsyncOperation op = s_pendingOp;
			s_pending = null;
			s_pendingOp = null;
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (go.m_transform.m_parent == null && !go.m_keepOnLoad && (go.hideFlags & HideFlags.DontSave) == 0) EngineLoop.DestroyNow(go);
			loadedLevel = s_pendingIndex;
			loadedLevelName = name;
			if (levelLoader != null) levelLoader(name);
			foreach (GameObject go in EngineLoop.SceneObjects())
				if (!go.m_destroyed) go.SendMessage("OnLevelWasLoaded", s_pendingIndex, SendMessageOptions.DontRequireReceiver);
			if (op != null) op.m_isDone = true;
		}

		internal static void ResetLevel() { isQuitting = false; s_pending = null; s_pendingOp = null; loadedLevel = 0; loadedLevelName = ""; }
	}
}
