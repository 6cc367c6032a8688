// Stand-in for UnityEngine.Input: the console player has no touch screen, keys, mouse or tilt; nothing is pressed.
using System;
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
		public static int touchCount { get { return 0; } }
		public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index", "Index out of bounds."); }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}
}
