// Stand-in for the immediate-mode GUI: nothing is drawn here; OnGUI runs when the device looks or taps (EngineLoop.GUIPass), GUILayout's buttons are recorded
// and the one tapped reports its press.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum TextAnchor { MiddleCenter = 4 }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public sealed class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static string TextArea(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		// Stand-in only: the buttons the GUI pass laid out, each with the object whose OnGUI laid it out, and the one tapped in it (by its object and number there).
		public static readonly List<KeyValuePair<GameObject, string>> buttons = new List<KeyValuePair<GameObject, string>>();
		internal static GameObject s_owner, s_tapOwner;
		internal static int s_tap;

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			if (s_owner == null) return false;
			buttons.Add(new KeyValuePair<GameObject, string>(s_owner, text));
			return s_owner == s_tapOwner && buttons.FindAll(b => b.Key == s_owner).Count - 1 == s_tap;
		}
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
	}
}
