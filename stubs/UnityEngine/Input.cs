// Stand-in for UnityEngine.Input: the touches, keys and mouse the device (the start, a test) delivers; no tilt, no axes.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27, BackQuote = 96, A = 97, D = 100, S = 115, W = 119,
		Keypad1 = 257, Keypad2 = 258, Keypad3 = 259,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightControl = 305, LeftControl = 306
	}

	public static class Input
	{
		// stand-in entry points: what the device holds down for the coming frames, until it changes them
		public static Touch[] touches = new Touch[0];
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly HashSet<string> buttons = new HashSet<string>();
		public static readonly bool[] mouseButtons = new bool[3];
		public static Vector3 mousePosition;
		static readonly HashSet<KeyCode> s_lastKeys = new HashSet<KeyCode>();
		static readonly bool[] s_lastMouse = new bool[3];

		// as a frame ends, what is held becomes the last frame's state (for the ...Down / ...Up answers)
		internal static void EndFrame()
		{
			s_lastKeys.Clear();
			s_lastKeys.UnionWith(keys);
			mouseButtons.CopyTo(s_lastMouse, 0);
		}

		internal static void Reset()
		{
			touches = new Touch[0];
			keys.Clear();
			buttons.Clear();
			Array.Clear(mouseButtons, 0, 3);
			EndFrame();
		}

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touches.Length) throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
			return touches[index];
		}
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !s_lastKeys.Contains(key); }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseButtons[button] && !s_lastMouse[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseButtons[button] && s_lastMouse[button]; }
	}
}
