/*
 * Follows taps on the UI button. The button calls OnTap by name, OnTap only raises a flag, and
 * Update turns that flag into one state per frame. Turning ControlActivated off disables the
 * button and drops any pending tap and state.
 */
using UnityEngine;

// The on-screen action button: follows its UI button's taps as a down / press / up / none state.
public class Button2D : MonoBehaviour
{
	[SerializeField]
	private AutoSpriteControlBase m_btn;

	private BtnState m_state = BtnState.none;
	private bool m_tapped = false;
	private bool m_controlActivated = true;

	public AutoSpriteControlBase btn
	{
		get { return m_btn; }
	}

	public BtnState state
	{
		get { return m_state; }
	}

	public bool ControlActivated
	{
		get { return m_controlActivated; }
		set
		{
			m_controlActivated = value;
			if (m_btn != null)
				m_btn.controlIsEnabled = value;
			if (value == false)
			{
				m_tapped = false;
				m_state = BtnState.none;
			}
		}
	}

	void Awake()
	{
		if (m_btn == null)
			m_btn = GetComponent<AutoSpriteControlBase>();
		if (m_btn != null)
		{
			m_btn.scriptWithMethodToInvoke = this;
			m_btn.methodToInvoke = "OnTap";
		}
	}

	// Shows the button face of the chosen job (0-based).
	public void SetButton(int characterType)
	{
		// A button that is not a toggle leaves SetButton doing nothing.
		UIStateToggleBtn toggle = m_btn as UIStateToggleBtn;
		if (toggle != null)
			toggle.SetToggleState(characterType);
	}

	void OnTap()
	{
		if (m_controlActivated)
			m_tapped = true;
	}

	void Update()
	{
		if (m_tapped)
		{
			// Taps on frames 1 and 2 and none after them give down, press, up, none on frames 1 to
			// 4.
			m_state = (m_state == BtnState.down || m_state == BtnState.press) ? BtnState.press : BtnState.down;
			m_tapped = false;
		}
		else
		{
			m_state = (m_state == BtnState.down || m_state == BtnState.press) ? BtnState.up : BtnState.none;
		}
	}
}
