// Stand-in for the immediate-mode GUI: nothing is drawn here; OnGUI runs when the device looks or taps (EngineLoop.GUIPass), its buttons, labels and windows are
// recorded and the button tapped reports its press.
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
		// Stand-in only: what the GUI pass laid out, in order: the object whose OnGUI laid it out, the kind (GUI.Button, GUILayout.Label ...) and the text.
		public static readonly List<(GameObject owner, string kind, string text)> laidOut = new List<(GameObject, string, string)>();
		internal static GameObject s_owner, s_tapOwner;
		internal static int s_tap;

		// Records a part laid out; a button is true when it is the one tapped (by its object and number among that object's buttons).
		internal static bool Lay(string kind, string text)
		{
			if (s_owner == null) return false;
			laidOut.Add((s_owner, kind, text ?? ""));
			return kind.EndsWith("Button") && s_owner == s_tapOwner && laidOut.FindAll(b => b.owner == s_owner && b.kind.EndsWith("Button")).Count - 1 == s_tap;
		}

		public static void Label(Rect position, string text) { Lay("GUI.Label", text); }
		public static void Label(Rect position, string text, GUIStyle style) { Lay("GUI.Label", text); }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return Lay("GUI.Button", text); }
		public static string TextArea(Rect position, string text) { return text; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
		{
			Lay("GUI.ModalWindow", text);
			func(id);
			return clientRect;
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Lay("GUILayout.Label", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Lay("GUILayout.Button", text); }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
	}
}
