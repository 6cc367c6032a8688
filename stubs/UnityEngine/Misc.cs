// Stand-in for small engine types: Screen, SystemInfo, LayerMask, HideFlags, SendMessageOptions, Handheld, PlayerPrefs (kept in a file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[Flags]
	public enum HideFlags { DontSave = 4, HideAndDontSave = 13 }

	public static class Screen
	{
		/// <summary>
		/// The size here starts at 1280 by 720 and changes only through these setters. In Unity,
		/// Screen.width and Screen.height are read-only and report the actual display or window.
		/// </summary>
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These values are fixed here. Unity reports the running device's model and its memory
		/// sizes.
		/// </summary>
		public static string deviceModel { get { return "StandIn Device"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
	}

	// Layers 0-7 are the engine's own; other names get the next free layer the first time they are asked for.
	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = s_names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			// Here an unknown name is added as a new layer, up to 32 in all. Unity returns -1 for
			// any name that is not defined in the project's layer settings.
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Count ? s_names[layer] : ""; }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2 }
	public enum FullScreenMovieScalingMode { AspectFill = 2 }

	public static class Handheld
	{
		// No movie player here: the movie ends at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
	}

	// Kept in a file under persistentDataPath (read again when that folder moves: another device), written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string s_file;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (s_values != null && s_file == FilePath) return s_values;
			s_file = FilePath;
			s_values = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) s_values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			return s_values;
		}
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values()) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath, lines);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return Values().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}
		/// <summary>
		/// Unity keeps prefs changes in memory until Save or quit. Here every Set call rewrites the
		/// whole file at once.
		/// </summary>
		public static void SetInt(string key, int value) { Values()[key] = value.ToString(); Save(); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			float f;
			return Values().TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}
		public static void SetFloat(string key, float value) { Values()[key] = value.ToString("R", CultureInfo.InvariantCulture); Save(); }
		public static string GetString(string key, string defaultValue) { string v; return Values().TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values()[key] = value ?? ""; Save(); }
	}
}
