// Stand-in for the sprite UI plug-in (EZ GUI style): buttons, toggles, radio buttons, bars, sliders, text fields.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class AutoSpriteControlBase : AutoSprite, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public object Data;
	bool m_controlIsEnabled = true;
	SpriteText m_spriteText;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	// the label: a SpriteText on a child, made when the control has none
	public SpriteText spriteText
	{
		get
		{
			if (m_spriteText == null) m_spriteText = GetComponentInChildren<SpriteText>();
			if (m_spriteText == null)
			{
				GameObject go = new GameObject(name + " text");
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				m_spriteText = go.AddComponent<SpriteText>();
			}
			return m_spriteText;
		}
	}

	public virtual string Text
	{
		get { return spriteText.Text; }
		set { spriteText.Text = value; }
	}

	// as the plug-in does: a control without a collider gets one when it starts
	protected virtual void Start() { if (collider == null) gameObject.AddComponent<Collider>(); }

	// true when a press would reach the control: enabled, shown and active
	protected bool Pressable
	{
		get { return controlIsEnabled && gameObject.activeInHierarchy; }
	}

	// calls scriptWithMethodToInvoke.methodToInvoke (no argument, or this control) by reflection
	protected void InvokeMethod(MonoBehaviour script, string method)
	{
		if (script == null || string.IsNullOrEmpty(method)) return;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (System.Type t = script.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
			{
				if (m.Name != method) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { m.Invoke(script, null); return; }
				if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(this)) { m.Invoke(script, new object[] { this }); return; }
			}
		}
		Debug.LogError("methodToInvoke not found: " + script.GetType().Name + "." + method);
	}

	// stand-in entry point: a tap on the control (does nothing while disabled or inactive)
	public virtual void Press()
	{
		if (!Pressable) return;
		OnPressed();
		InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
	}

	protected virtual void OnPressed() { }
}

public class UIButton : AutoSpriteControlBase { }

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = new string[0];
	public bool m_forcedUpdate;
	int m_stateNum;

	public int StateNum { get { return m_stateNum; } }

	public string StateName { get { return GetStateLabel(m_stateNum); } }

	public string GetStateLabel(int index)
	{
		return index >= 0 && index < states.Length ? states[index] : index.ToString();
	}

	public void SetToggleState(int s) { SetToggleState(s, false); }

	public void SetToggleState(int s, bool suppressTransition)
	{
		if (s < 0 || (states.Length > 0 && s >= states.Length)) return;
		m_stateNum = s;
	}

	// by label; a label the button doesn't hold yet is added (placeholder buttons carry no states)
	public void SetToggleState(string stateName)
	{
		int i = System.Array.IndexOf(states, stateName);
		if (i < 0)
		{
			i = states.Length;
			System.Array.Resize(ref states, i + 1);
			states[i] = stateName;
		}
		m_stateNum = i;
	}

	public void SetState(int s) { SetToggleState(s); }

	// moves to the next state, back to the first after the last
	public int ToggleState()
	{
		int count = Mathf.Max(states.Length, 2);
		m_stateNum = (m_stateNum + 1) % count;
		return m_stateNum;
	}

	protected override void OnPressed() { ToggleState(); }
}

public class UIRadioBtn : AutoSpriteControlBase
{
	static readonly List<UIRadioBtn> s_all = new List<UIRadioBtn>();
	public int radioGroup;
	bool m_value;

	protected virtual void Awake() { if (!s_all.Contains(this)) s_all.Add(this); }
	protected virtual void OnDestroy() { s_all.Remove(this); }

	// setting one true sets every other of its group false
	public bool Value
	{
		get { return m_value; }
		set
		{
			if (!s_all.Contains(this)) s_all.Add(this);
			m_value = value;
			if (!value) return;
			foreach (UIRadioBtn other in s_all)
				if (other != this && other.radioGroup == radioGroup) other.m_value = false;
		}
	}

	protected override void OnPressed() { Value = true; }
}

// a tab: a press brings in its panel in its panel manager
public class UIPanelTab : UIRadioBtn
{
	public UIPanelManager panelManager;
	public UIPanelBase panel;

	protected override void OnPressed()
	{
		base.OnPressed();
		if (panelManager != null) panelManager.BringIn(panel);
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class UIScrollKnob : AutoSprite { }

public class UISlider : AutoSpriteControlBase
{
	float m_value;
	UIScrollKnob m_knob;

	// clamped 0..1; a change calls methodToInvoke
	public float Value
	{
		get { return m_value; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == m_value) return;
			m_value = v;
			InvokeMethod(scriptWithMethodToInvoke, methodToInvoke);
		}
	}

	public UIScrollKnob GetKnob()
	{
		if (m_knob == null) m_knob = GetComponentInChildren<UIScrollKnob>();
		if (m_knob == null)
		{
			GameObject go = new GameObject(name + " knob");
			go.transform.parent = transform;
			m_knob = go.AddComponent<UIScrollKnob>();
		}
		return m_knob;
	}

	public override void Press() { }
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public delegate void FocusDelegate(UITextField field);
	public delegate string ValidationDelegate(UITextField field, string text, ref int insertionPoint);
	public delegate void CommitDelegate(IKeyFocusable control);

	public string text { get { return Text; } set { Text = value; } }
	FocusDelegate m_focus;
	ValidationDelegate m_validation;
	CommitDelegate m_commit;

	public void SetFocusDelegate(FocusDelegate del) { m_focus = del; }
	public void AddFocusDelegate(FocusDelegate del) { m_focus += del; }
	public void SetValidationDelegate(ValidationDelegate del) { m_validation = del; }
	public void AddValidationDelegate(ValidationDelegate del) { m_validation += del; }
	public void AddCommitDelegate(CommitDelegate del) { m_commit += del; }

	// stand-in entry point: the keyboard focusing the field
	public void Focus()
	{
		if (Pressable && m_focus != null) m_focus(this);
	}

	public override void Press() { Focus(); }

	// stand-in entry point: the keyboard replacing the field's text, a character at a time through the validation delegate, then committing it
	public void Type(string typed)
	{
		if (!Pressable) return;
		Focus();
		string value = "";
		int insert = 0;
		foreach (char ch in typed)
		{
			value = value.Insert(insert++, ch.ToString());
			if (m_validation != null) value = m_validation(this, value, ref insert);
			insert = Mathf.Clamp(insert, 0, value.Length);
			Text = value;
		}
		if (m_commit != null) m_commit(this);
	}
}
