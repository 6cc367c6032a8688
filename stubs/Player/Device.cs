// The device's part of the start: the screen a player reads, and the taps, typed text, touches and idle time a player gives.
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Device
{
	// Frames run after each command, so that its answer shows (`pace` sets it).
	public static int FramesBetween = 30;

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
		else if (verb == "pace" && n != null && n.Length == 1 && n[0] >= 0) { FramesBetween = (int)n[0]; return "runs " + FramesBetween + " frames after each command"; }
		else if (verb == "press") said = Press(rest);
		else if (verb == "type" && rest.Contains(" ")) said = Type(rest.Substring(0, rest.IndexOf(' ')), rest.Substring(rest.IndexOf(' ') + 1));
		else if (verb == "touch" && n != null && n.Length == 2) said = Drag(new Vector2(n[0], n[1]), new Vector2(n[0], n[1]), 0);
		else if (verb == "drag" && n != null && n.Length == 5) said = Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), (int)n[4]);
		else if (verb == "pinch" && n != null && n.Length == 5) said = Pinch(new Vector2(n[0], n[1]), n[2], n[3], (int)n[4]);
		else if (verb == "wait" && n != null && n.Length == 1 && n[0] >= 0) { Time.Pass(n[0]); said = null; }
		else return "unknown command: " + line.Trim() + " (screen, press PATH, type PATH TEXT, touch X Y, drag X1 Y1 X2 Y2 FRAMES, pinch X Y FROM TO FRAMES, wait SECONDS, frames N, pace N, quit)";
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

	// Taps a control on screen at its place (a button calls what the scene wired to it, a toggle toggles, a list item selects); null when done, else why not.
	// An exception in what the tap calls is logged, as the frame loop logs one, and the device goes on.
	public static string Press(string path)
	{
		Component control = Find(path);
		if (control == null)
		{
			List<KeyValuePair<string, GameObject>> gui = GUIButtons();
			int button = gui.FindIndex(b => b.Key == path);
			if (button < 0) return "no control on screen at " + path;
			EngineLoop.GUIPass(gui[button].Value, gui.FindAll(b => b.Value == gui[button].Value).IndexOf(gui[button]));	// an OnGUI button reports its press
			return null;
		}
		if (!(control is AutoSpriteControlBase) && !(control is UIListItemContainer)) return path + " is a label, not a control";
		return Tap(path, control, () => { if (control is AutoSpriteControlBase) ((AutoSpriteControlBase)control).Press(); else ((UIListItemContainer)control).Press(); });
	}

	// Enters text in a text field as the keyboard does, through the field's own checks.
	public static string Type(string path, string text)
	{
		UITextField field = Find(path) as UITextField;
		if (field == null) return "no text field on screen at " + path;
		return Tap(path, field, () => field.Type(text));
	}

	// The UI's hit test at the control's place: the nearest collider shown there takes the tap (nearer is a lower z); null when the control is that one.
	static string Tap(string path, Component control, System.Action act)
	{
		Vector3 at = Area(control).center;
		KeyValuePair<string, Component> front = new KeyValuePair<string, Component>(path, control);
		float z = Area(control).min.z;
		foreach (KeyValuePair<string, Component> one in Shown())
		{
			Bounds b = Area(one.Value);
			if (!(one.Value is SpriteText) && one.Value.collider != null && b.min.z < z && at.x >= b.min.x && at.x <= b.max.x && at.y >= b.min.y && at.y <= b.max.y)
			{
				front = one;
				z = b.min.z;
			}
		}
		if (front.Value != control) return path + " is under " + front.Key + ": the tap does not reach it";
		if (control is AutoSpriteControlBase && !((AutoSpriteControlBase)control).controlIsEnabled) return path + " is disabled: the tap does nothing";
		try { act(); }
		catch (System.Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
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

	// Two fingers about a point, apart by one distance, moving to the other over the frames given (along x), then up.
	public static string Pinch(Vector2 at, float from, float to, int frames)
	{
		Fingers(TouchPhase.Began, at, from, 0f);
		float last = from;
		for (int i = 1; i <= frames; i++)
		{
			float apart = from + (to - from) * i / frames;
			Fingers(TouchPhase.Moved, at, apart, apart - last);
			last = apart;
		}
		Fingers(TouchPhase.Ended, at, to, 0f);
		Input.touches = new Touch[0];
		return null;
	}

	static void Fingers(TouchPhase phase, Vector2 at, float apart, float moved)
	{
		Vector2 half = new Vector2(apart / 2f, 0f), step = new Vector2(moved / 2f, 0f);
		Input.touches = new Touch[] { Touch(1, phase, at - half, Vector2.zero - step), Touch(2, phase, at + half, step) };
		EngineLoop.Frame();
	}

	static void Finger(TouchPhase phase, Vector2 at, Vector2 delta)
	{
		Input.touches = new Touch[] { Touch(0, phase, at, delta) };
		EngineLoop.Frame();
	}

	static Touch Touch(int finger, TouchPhase phase, Vector2 at, Vector2 delta)
	{
		Touch touch = new Touch();
		touch.fingerId = finger;
		touch.phase = phase;
		touch.position = at;
		touch.deltaPosition = delta;
		touch.tapCount = 1;
		return touch;
	}

	// What a player sees: each panel shown with its visible controls, labels and images (path, kind, state or value, texts, image names); the OnGUI buttons, labels
	// and windows and the GUI textures; the characters (with the effects on them), field items, what the levels' triggers move, the treasure panel's box and
	// effects in view with their screen places (a link the scene left blank, the base class itself, is none); the sounds heard (each source's clip and the one-shots it plays, at a volume above 0).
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
			AutoSpriteControlBase control = one.Value as AutoSpriteControlBase;
			string state = control is UIStateToggleBtn ? " state " + ((UIStateToggleBtn)control).StateNum : control is UIRadioBtn ? " " + ((UIRadioBtn)control).Value
				: control is UIProgressBar ? " value " + ((UIProgressBar)control).Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : "";
			text.AppendLine("  " + one.Key + "  " + one.Value.GetType().Name + state + (control != null && !control.controlIsEnabled ? " (disabled)" : "") + Labels(one.Value));
		}
		List<string> gui = new List<string>();
		List<KeyValuePair<string, GameObject>> buttons = GUIButtons();
		int button = 0;
		foreach ((GameObject owner, string kind, string said) part in GUI.laidOut)
			gui.Add("  " + (part.kind.EndsWith("Button") ? buttons[button++].Key : Path(part.owner.transform)) + "  " + part.kind + "  \"" + part.said.Replace("\n", "\\n") + "\"");
		foreach (GUITexture one in Object.FindObjectsOfType<GUITexture>())
			if (one.enabled && one.texture != null && one.color.a > 0f && one.gameObject.layer != Invisible)
				gui.Add("  " + Path(one.transform) + "  GUITexture  image " + one.texture.name + "  at " + Mathf.RoundToInt(one.transform.position.x * UnityEngine.Screen.width + one.pixelInset.x + one.pixelInset.width / 2f)
					+ " " + Mathf.RoundToInt(one.transform.position.y * UnityEngine.Screen.height + one.pixelInset.y + one.pixelInset.height / 2f));
		if (gui.Count > 0) text.AppendLine("GUI\n" + string.Join("\n", gui));
		Camera view = Camera.main;
		List<string> seen = new List<string>();
		foreach (Component one in view != null ? Object.FindObjectsOfType<Component>() : new Component[0])
		{
			BaseCharInfo character = one as BaseCharInfo;
			string what = character != null && character.GetType() != typeof(BaseCharInfo) ? Character(character)
				: one is FieldItemTrigger || one is DropItemTrigger || one is DropCoinTrigger || one is MysteryBoxTrigger || one is MissionArriveTrigger ? one.GetType().Name
				: one is FreeFaller || one is EnemyDropship || one is TreasureBoxAnimation ? one.GetType().Name
				: one is Animation && Obstacle((Animation)one) ? "Animation" + Playing((Animation)one)
				: one is Transform && (Effect(one.transform) || (one.transform.parent != null && one.transform.parent.GetComponent<TreasureBoxAnimation>() != null && one.name.EndsWith("(Clone)"))) ? "effect" + Labels(one) : null;
			bool ui = what != null && InPanel(one.transform);	// a model shown on a panel (the treasure box) has its place in the UI's space
			Vector3 at = what == null ? Vector3.zero : ui ? one.transform.position + new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 1f) : view.WorldToScreenPoint(one.transform.position);
			if (what == null || (ui && !Visible(one)) || one.gameObject.layer == Invisible || at.z <= 0f || at.x < 0f || at.y < 0f || at.x > UnityEngine.Screen.width || at.y > UnityEngine.Screen.height) continue;
			seen.Add("  " + Path(one.transform) + "  " + what + "  at " + Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y));
		}
		seen.Sort(System.StringComparer.Ordinal);
		if (seen.Count > 0) text.AppendLine("in view\n" + string.Join("\n", seen));
		List<string> sound = new List<string>();
		foreach (AudioSource one in Object.FindObjectsOfType<AudioSource>())
		{
			List<KeyValuePair<AudioClip, float>> heard = one.oneShots;
			if (one.isPlaying) heard.Add(new KeyValuePair<AudioClip, float>(one.clip, one.volume));
			foreach (KeyValuePair<AudioClip, float> clip in heard)
				if (one.enabled && clip.Value > 0f)	// a sound at volume 0 (muted in the options) is not heard
					sound.Add("  " + Path(one.transform) + "  \"" + (clip.Key != null ? clip.Key.name : "") + "\"  volume " + clip.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
		}
		sound.Sort(System.StringComparer.Ordinal);
		if (sound.Count > 0) text.AppendLine("sound\n" + string.Join("\n", sound));
		return text.Length > 0 ? text.ToString().TrimEnd() : "nothing on screen";
	}

	// The layer the code moves a part to to hide it (TagLayerID.Invisible).
	const int Invisible = 31;

	// A character's line: its kind and name, its menu card, its labels, and the game effects on it (stun, burn, slow, buffs ...).
	static string Character(BaseCharInfo one)
	{
		Manuable menu = one.GetComponent<Manuable>();
		string effects = "";
		foreach (BaseGameEffect effect in one.GetComponentsInChildren<BaseGameEffect>())
			if (effect.enabled) effects += " " + effect.GetType().Name;
		return one.GetType().Name + "  \"" + one.charName + "\"" + (menu != null && menu.menuIcon != MenuNPCNameCard.Icon.None ? " card " + menu.menuIcon : "") + Labels(one)
			+ (effects != "" ? "  effects" + effects : "");
	}

	// An effect the scene's effect hub made: a part kept under it or under one of its managers, not a manager itself, and drawn (not all its renderers off).
	static bool Effect(Transform t)
	{
		if (t.parent == null || !Manager(t.parent) || Manager(t)) return false;
		Renderer[] drawn = t.GetComponentsInChildren<Renderer>();
		if (drawn.Length > 0 && System.Array.TrueForAll(drawn, r => !r.enabled)) return false;
		for (; t != null; t = t.parent)
			if (t.GetComponent<EffectManager>() != null) return true;
		return false;
	}

	// An obstacle a level's trigger animates (a gate that shuts), its trigger on or spent.
	static bool Obstacle(Animation one)
	{
		FieldInfo moved = typeof(ObstacleAniTrapTrigger).GetField("m_animatedObstacle", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (ObstacleAniTrapTrigger trigger in one.transform.root.GetComponentsInChildren<ObstacleAniTrapTrigger>(true))
			if (System.Array.IndexOf((Animation[])moved.GetValue(trigger), one) >= 0) return true;
		return false;
	}

	// The clips an animation plays.
	static string Playing(Animation one)
	{
		string playing = "";
		foreach (AnimationState state in one)
			if (one.IsPlaying(state.name)) playing += " " + state.name;
		return playing;
	}

	static bool InPanel(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<UIPanelBase>() != null || t.GetComponent<BasePanelController>() != null) return true;
		return false;
	}

	static bool Manager(Transform t)
	{
		foreach (MonoBehaviour one in t.GetComponents<MonoBehaviour>())
			if (one.GetType().Name.EndsWith("Manager")) return true;
		return false;
	}

	// The texts shown on a label, or under a control, list row or character (a control under it shows its own).
	static string Labels(Component one)
	{
		string said = "";
		foreach (SpriteText label in one.GetComponentsInChildren<SpriteText>())
			if (label.Text != "" && Visible(label) && (label == one || (!(one is SpriteText) && Control(label.transform) == Control(one.transform))))
				said += "  \"" + label.Text.Replace("\n", "\\n") + "\"";
		foreach (SpriteRoot image in one.GetComponentsInChildren<SpriteRoot>())
			if (image.image != null && Visible(image) && (image == one || (!(one is SpriteText) && Control(image.transform) == Control(one.transform))))
				said += "  image " + image.image.name;
		return said;
	}

	// The buttons the behaviours' OnGUI lays out (GUI.Button, GUILayout.Button), by their object's path and number there ("/GUI0", "/GUI1" ...).
	static List<KeyValuePair<string, GameObject>> GUIButtons()
	{
		EngineLoop.GUIPass(null, 0);
		List<KeyValuePair<string, GameObject>> found = new List<KeyValuePair<string, GameObject>>();
		foreach ((GameObject owner, string kind, string text) b in GUI.laidOut)
			if (b.kind.EndsWith("Button")) found.Add(new KeyValuePair<string, GameObject>(Path(b.owner.transform) + "/GUI" + found.FindAll(f => f.Value == b.owner).Count, b.owner));
		return found;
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
			Component c = t.GetComponent<AutoSpriteControlBase>() ?? (Component)t.GetComponent<UIListItemContainer>() ?? t.GetComponent<SpriteText>() ?? (Component)t.GetComponent<SpriteRoot>();
			if (c == null || !Visible(c) || !OnScreen(Area(c))) continue;
			if (c is SpriteText && (((SpriteText)c).Text == "" || Control(t) != null || Character(t))) continue;	// a control's or character's label shows with it
			if (!(c is AutoSpriteControlBase) && c is SpriteRoot && (((SpriteRoot)c).image == null || Control(t) != null || Character(t))) continue;	// and its image
			string path = Path(t);
			int count;
			seen[path] = count = seen.TryGetValue(path, out count) ? count + 1 : 1;
			shown.Add(new KeyValuePair<string, Component>(count > 1 ? path + "#" + count : path, c));
		}
		return shown;
	}

	// Where a part shows in the UI's space (the screen's centre at 0, 0; a pixel a unit): its collider's box, or a unit's box at its place (a list's row where its
	// list lays it out).
	static Bounds Area(Component c)
	{
		return c.collider != null ? c.collider.bounds : new Bounds(c.transform.position, Vector3.one);
	}

	// A part moved beyond the screen's edges is not seen.
	static bool OnScreen(Bounds b)
	{
		float w = UnityEngine.Screen.width / 2f, h = UnityEngine.Screen.height / 2f;
		return b.max.x >= -w && b.min.x <= w && b.max.y >= -h && b.min.y <= h;
	}

	static string Group(Component c)
	{
		UIPanelBase panel = Panel(c.transform);
		return panel != null ? Path(panel.transform) : "";
	}

	// A control hidden by its renderer alone, its collider on, still takes taps where a sprite it holds is drawn (the anvil under the item put on it).
	static bool Visible(Component c)
	{
		if ((c is Behaviour && !((Behaviour)c).enabled) || (c.collider != null && !c.collider.enabled) || c.gameObject.layer == Invisible) return false;
		if (c.renderer != null && !c.renderer.enabled && !(c is AutoSpriteControlBase && c.collider != null
			&& System.Array.Exists(c.GetComponentsInChildren<SpriteRoot>(), s => s != c && s.image != null && Visible(s)))) return false;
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

	static bool Character(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<BaseCharInfo>() != null) return true;
		return false;
	}

	static Transform Control(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<AutoSpriteControlBase>() != null || t.GetComponent<UIListItemContainer>() != null) return t;
		return null;
	}

	// Names from the root down; the second child of a parent with the same name is "name#2", and so on.
	public static string Path(Transform t)
	{
		if (t.parent == null) return t.name;
		int same = 0;
		foreach (Transform sibling in t.parent)
			if (sibling == t) break;
			else if (sibling.name == t.name) same++;
		return Path(t.parent) + "/" + t.name + (same > 0 ? "#" + (same + 1) : "");
	}
}
