/*
 * Covers one inventory row with a blocker that is either off, a plain lock, or an unlockable lock
 * with a caramel or leaf price tag. A click reaches the callback only in the unlockable state, and
 * it passes the row, the currency flag and the cost.
 */
using UnityEngine;

public class InventoryLockItem : MonoBehaviour
{
	public delegate void ClickCB(int row, bool caramel, int cost);

	enum State
	{
		Locked,
		Unlockable,
		Unlocked
	}

	[SerializeField] private UIStateToggleBtn	m_blocker;
	[SerializeField] private UIStateToggleBtn	m_costIcon;

	private State	m_state;
	private int		m_cost;
	private bool	m_needCaramel;
	private ClickCB	m_callback;

	private bool	m_init	= false;
	private int		m_row	= -1;
	
	// Use this for initialization
	private void Start ()
	{ }

	public void Setup(int row, ClickCB callback)
	{
		m_row		= row;
		m_callback	= callback;

		m_blocker.scriptWithMethodToInvoke	= this;
		m_blocker.methodToInvoke			= "OnClick";

		// Unlocked is only the first default, so a state set by Block or SetUnlockable before
		// Setup is kept.
		if (!m_init)
		{
			m_init	= true;
			m_state	= State.Unlocked;
		}
	}

	private void EnableBlocker(bool value)
	{
		// The collider follows the renderer, so a hidden blocker takes no clicks.
		renderer.enabled	= value;
		collider.enabled	= value;
	}

	private void EnablePriceTag(bool value)
	{
		var renderers	= m_costIcon.GetComponentsInChildren<Renderer>();

		foreach (var r in renderers)
		{
			r.enabled	= value;
		}
	}

	public void Block(bool value)
	{
		m_init	= true;
		m_state	= value ? State.Locked : State.Unlocked;

		EnableBlocker(value);
		EnablePriceTag(false);
	}

	public void SetUnlockable(bool caramel, int cost)
	{
		m_init			= true;
		m_state			= State.Unlockable;
		m_needCaramel	= caramel;
		m_cost			= cost;

		m_costIcon.SetToggleState(m_needCaramel ? "caramel" : "leaf");
		m_costIcon.Text = m_cost.ToString();

		EnableBlocker(true);
		EnablePriceTag(true);
	}

	private void OnClick()
	{
		if (m_state == State.Unlockable)
		{
			m_callback.Invoke(m_row, m_needCaramel, m_cost);
		}
	}
}
