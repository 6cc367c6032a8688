// The device's part of the start: the screen a player reads, and the taps, typed text and touches a player gives.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Device
{
	// Frames run after each command, so that its answer shows.
	public const int FramesBetween = 30;

	// One command line; returns what it prints, null for quit.
	public static string Command(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "", rest = words.Length > 1 ? words[1].Trim() : "";
		string said;
		float[] n = Numbers(rest);
		if (verb == "quit") return null;
		else if (verb == "screen") return Screen();
		else if (verb == "frames" && n != null && n.Length == 1) { EngineLoop.Run((int)n[0]); return "ran " + (int)n[0] + " frames"; }
		else if (verb == "press") said = Press(rest);
		else if (verb == "type" && rest.Contains(" ")) said = Type(rest.Substring(0, rest.IndexOf(' ')), rest.Substring(rest.IndexOf(' ') + 1));
		else if (verb == "touch" && n != null && n.Length == 2) said = Drag(new Vector2(n[0], n[1]), new Vector2(n[0], n[1]), 0);
		else if (verb == "drag" && n != null && n.Length == 5) said = Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), (int)n[4]);
		else return "unknown command: " + line.Trim() + " (screen, press PATH, type PATH TEXT, touch X Y, drag X1 Y1 X2 Y2 FRAMES, frames N, quit)";
		if (said == null) EngineLoop.Run(FramesBetween);
		return said ?? "ok";
	}

	static float[] Numbers(string text)
	{
		string[] parts = text.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		float[] n = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out n[i])) return null;
		return n;
	}

	// Taps a control on screen (a button calls what the scene wired to it, a toggle toggles, a list item selects); null when done, else why not.
	public static string Press(string path)
	{
		Component control = Find(path);
		if (control == null) return "no control on screen at " + path;
		if (control is AutoSpriteControlBase) ((AutoSpriteControlBase)control).Press();
		else if (control is UIListItemContainer) ((UIListItemContainer)control).Press();
		else return path + " is a label, not a control";
		return null;
	}

	// Enters text in a text field as the keyboard does, through the field's own checks.
	public static string Type(string path, string text)
	{
		UITextField field = Find(path) as UITextField;
		if (field == null) return "no text field on screen at " + path;
		field.Type(text);
		return null;
	}

	// A finger down at one point, moving to the other over the frames given, then up.
	public static string Drag(Vector2 from, Vector2 to, int frames)
	{
		Finger(TouchPhase.Began, from, Vector2.zero);
		Vector2 last = from;
		for (int i = 1; i <= frames; i++)
		{
			Vector2 at = from + (to - from) * ((float)i / frames);
			Finger(TouchPhase.Moved, at, at - last);
			last = at;
		}
		Finger(TouchPhase.Ended, to, to - last);
		Input.touches = new Touch[0];
		return null;
	}

	static void Finger(TouchPhase phase, Vector2 at, Vector2 delta)
	{
		Touch touch = new Touch();
		touch.phase = phase;
		touch.position = at;
		touch.deltaPosition = delta;
		touch.tapCount = 1;
		Input.touches = new Touch[] { touch };
		EngineLoop.Frame();
	}

	// What a player sees: each panel shown with its visible controls and labels (path, kind, text).
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		List<KeyValuePair<string, Component>> shown = Shown();
		foreach (UIPanelBase panel in Object.FindObjectsOfType<UIPanelBase>())
			if (Visible(panel)) shown.Add(new KeyValuePair<string, Component>(null, panel));
		string group = null;
		foreach (KeyValuePair<string, Component> one in System.Linq.Enumerable.OrderBy(shown, s => Group(s.Value) + (s.Key == null ? "" : "/"), System.StringComparer.Ordinal))
		{
			if (one.Key == null) { text.AppendLine(group = "panel " + Group(one.Value)); continue; }
			if (group == null) text.AppendLine(group = "outside panels");
			SpriteText label = one.Value as SpriteText ?? one.Value.GetComponentInChildren<SpriteText>();
			AutoSpriteControlBase control = one.Value as AutoSpriteControlBase;
			string state = control is UIStateToggleBtn ? " state " + ((UIStateToggleBtn)control).StateNum : control is UIRadioBtn ? " " + ((UIRadioBtn)control).Value : "";
			text.AppendLine("  " + one.Key + "  " + one.Value.GetType().Name + state + (control != null && !control.controlIsEnabled ? " (disabled)" : "")
				+ (label != null && label.Text != "" ? "  \"" + label.Text.Replace("\n", "\\n") + "\"" : ""));
		}
		return text.Length > 0 ? text.ToString().TrimEnd() : "nothing on screen";
	}

	static Component Find(string path)
	{
		foreach (KeyValuePair<string, Component> shown in Shown())
			if (shown.Key == path) return shown.Value;
		return null;
	}

	// The controls, list items and labels a player sees, by path (a second one at the same path gets "#2" and so on), grouped by panel.
	static List<KeyValuePair<string, Component>> Shown()
	{
		List<KeyValuePair<string, Component>> shown = new List<KeyValuePair<string, Component>>();
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			Component c = t.GetComponent<AutoSpriteControlBase>() ?? (Component)t.GetComponent<UIListItemContainer>() ?? t.GetComponent<SpriteText>();
			if (c == null || !Visible(c)) continue;
			if (c is SpriteText && (((SpriteText)c).Text == "" || Control(t.parent) != null)) continue;	// a control's label shows with its control
			string path = Path(t);
			int count;
			seen[path] = count = seen.TryGetValue(path, out count) ? count + 1 : 1;
			shown.Add(new KeyValuePair<string, Component>(count > 1 ? path + "#" + count : path, c));
		}
		return shown;
	}

	static string Group(Component c)
	{
		UIPanelBase panel = Panel(c.transform);
		return panel != null ? Path(panel.transform) : "";
	}

	static bool Visible(Component c)
	{
		if ((c is Behaviour && !((Behaviour)c).enabled) || (c.collider != null && !c.collider.enabled)) return false;
		for (Transform t = c.transform; t != null; t = t.parent)
		{
			UIPanelBase panel = t.GetComponent<UIPanelBase>();
			BasePanelController ctrl = t.GetComponent<BasePanelController>();
			if ((panel != null && !panel.Shown) || (ctrl != null && !ctrl.PanelActivated)) return false;
		}
		return true;
	}

	static UIPanelBase Panel(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<UIPanelBase>() != null) return t.GetComponent<UIPanelBase>();
		return null;
	}

	static Component Control(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<AutoSpriteControlBase>() != null || t.GetComponent<UIListItemContainer>() != null) return t;
		return null;
	}

	// Names from the root down; the second child of a parent with the same name is "name#2", and so on.
	static string Path(Transform t)
	{
		if (t.parent == null) return t.name;
		int same = 0;
		foreach (Transform sibling in t.parent)
			if (sibling == t) break;
			else if (sibling.name == t.name) same++;
		return Path(t.parent) + "/" + t.name + (same > 0 ? "#" + (same + 1) : "");
	}
}
