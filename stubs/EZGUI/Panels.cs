// Stand-in for the sprite UI plug-in (EZ GUI style): panel transitions, the panel manager and the UI manager.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// a panel transition: "plays" for one frame and shows nothing
public class EZTransition
{
	public bool running;
}

public class UIPanelBase : MonoBehaviour, IUIObject
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	public int index = -1;

	EZTransition m_transition;
	TransitionCompleteDelegate m_tempDelegates;

	public bool IsTransitioning { get { return m_transition != null && m_transition.running; } }

	// stand-in entry point: true from a bring-in until the next dismissal (what the start's screen shows)
	public bool Shown { get; private set; }

	// called once when the current (or next) transition ends, then forgotten
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del) { m_tempDelegates += del; }

	public virtual void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (m_transition != null && m_transition.running) EndTransition();
		bool show = mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack;
		if (show) gameObject.SetActive(true);
		Shown = show;
		m_transition = new EZTransition { running = true };
		if (mode == UIPanelManager.SHOW_MODE.INSTANTLY_NOT_PLING || !gameObject.activeInHierarchy) EndTransition();
	}

	public virtual void BringIn() { StartTransition(UIPanelManager.SHOW_MODE.BringInForward); }
	public virtual void Dismiss() { StartTransition(UIPanelManager.SHOW_MODE.DismissForward); }

	protected virtual void Update()
	{
		if (m_transition != null && m_transition.running) EndTransition();
	}

	// stand-in entry point: finishes the running transition now and calls the temp delegates
	public void EndTransition()
	{
		if (m_transition == null || !m_transition.running) return;
		m_transition.running = false;
		TransitionCompleteDelegate dels = m_tempDelegates;
		m_tempDelegates = null;
		if (dels != null) dels(this, m_transition);
		foreach (UIPanelBase child in GetComponentsInChildren<UIPanelBase>())	// a popup panel within comes and goes with its panel
			if (child != this && !child.IsTransitioning && child.m_tempDelegates != null) { dels = child.m_tempDelegates; child.m_tempDelegates = null; dels(child, m_transition); }
	}
}

public class UIPanel : UIPanelBase { }

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE
	{
		BringInForward,
		BringInBack,
		DismissForward,
		DismissBack,
		INSTANTLY_NOT_PLING,
	}

	static UIPanelManager s_instance;
	readonly List<UIPanelBase> m_panels = new List<UIPanelBase>();
	readonly List<UIPanelBase> m_history = new List<UIPanelBase>();
	UIPanelBase m_current;

	public static UIPanelManager instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType(typeof(UIPanelManager)) as UIPanelManager;
			return s_instance;
		}
	}

	protected virtual void Awake() { if (s_instance == null) s_instance = this; }
	protected virtual void OnDestroy() { if (s_instance == this) s_instance = null; }

	public UIPanelBase CurrentPanel { get { return m_current; } }

	// the panels under this manager (child order), plus those given by AddChild
	public UIPanelBase[] GetPanels()
	{
		foreach (UIPanelBase p in GetComponentsInChildren<UIPanelBase>(true)) Register(p);
		m_panels.RemoveAll(p => p == null);
		return m_panels.ToArray();
	}

	// a panel without an index gets the next free one
	void Register(UIPanelBase p)
	{
		if (p == null || m_panels.Contains(p)) return;
		if (p.index < 0) p.index = m_panels.Count == 0 ? 0 : m_panels.Max(q => q.index) + 1;
		m_panels.Add(p);
	}

	public void AddChild(GameObject go)
	{
		go.transform.parent = transform;
		Register(go.GetComponent<UIPanelBase>());
	}

	UIPanelBase Find(string panelName)
	{
		foreach (UIPanelBase p in GetPanels()) if (p.name == panelName) return p;
		return null;
	}

	UIPanelBase Find(int index)
	{
		foreach (UIPanelBase p in GetPanels()) if (p.index == index) return p;
		return null;
	}

	void Show(UIPanelBase panel, bool forward, bool immediate, bool keepHistory)
	{
		if (panel == null) return;
		if (m_current != null && m_current != panel)
		{
			if (keepHistory) m_history.Add(m_current);
			m_current.StartTransition(forward ? SHOW_MODE.DismissForward : SHOW_MODE.DismissBack);
			if (immediate) m_current.EndTransition();
		}
		m_current = panel;
		panel.StartTransition(forward ? SHOW_MODE.BringInForward : SHOW_MODE.BringInBack);
		if (immediate) panel.EndTransition();
	}

	public void BringIn(UIPanelBase panel) { Show(panel, true, false, true); }
	public void BringIn(string panelName) { Show(Find(panelName), true, false, true); }
	public void BringIn(int index) { Show(Find(index), true, false, true); }
	public void BringInImmediate(UIPanelBase panel) { Show(panel, true, true, true); }
	public void BringInImmediate(int index) { Show(Find(index), true, true, true); }

	public void Dismiss() { Dismiss(false); }
	public void DismissImmediate() { Dismiss(true); }

	void Dismiss(bool immediate)
	{
		if (m_current == null) return;
		m_current.StartTransition(SHOW_MODE.DismissForward);
		if (immediate) m_current.EndTransition();
		m_current = null;
	}

	// back to the panel shown before the current one; false when there is none, the current one dismissed
	public bool MoveBack()
	{
		if (m_history.Count == 0) { Dismiss(false); return false; }
		UIPanelBase prev = m_history[m_history.Count - 1];
		m_history.RemoveAt(m_history.Count - 1);
		Show(prev, false, false, false);
		return true;
	}

	// on to the next panel in order; false at the last
	public bool MoveForward()
	{
		UIPanelBase next = Find(m_current == null ? 0 : System.Array.IndexOf(GetPanels(), m_current) + 1);
		if (next == null) return false;
		Show(next, true, false, true);
		return true;
	}
}

public class EZCameraSettings
{
	public Camera camera;
}

public class UIManager : MonoBehaviour
{
	static UIManager s_instance;
	public static IUITextBank textBankGlobal;

	public Camera rayCamera;
	public EZCameraSettings[] uiCameras = new EZCameraSettings[] { new EZCameraSettings() };
	public bool blockInput;
	public TextAsset defaultFont;
	public Material defaultFontMaterial;
	public Material defaultGlowFontMaterial;
	public Vector2 TargetResolution = new Vector2(960f, 640f);

	public static UIManager instance
	{
		get
		{
			if (s_instance == null) s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
			return s_instance;
		}
	}

	protected virtual void Awake()
	{
		if (s_instance == null) s_instance = this;
		if (uiCameras[0].camera == null) uiCameras[0].camera = rayCamera != null ? rayCamera : Camera.main;
		if (rayCamera == null) rayCamera = uiCameras[0].camera;
	}

	protected virtual void OnDestroy() { if (s_instance == this) s_instance = null; }

	// each frame a finger is down the plug-in hands the pointer to its listeners (a touch here hits no control: a control is pressed through its own Press)
	public delegate void PointerInfoDelegate(POINTER_INFO ptr);
	PointerInfoDelegate m_pointerListeners;

	public void AddMouseTouchPtrListener(PointerInfoDelegate del) { m_pointerListeners += del; }

	protected virtual void Update()
	{
		if (Input.touchCount > 0 && m_pointerListeners != null) m_pointerListeners(new POINTER_INFO());
	}
}
