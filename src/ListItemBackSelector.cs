using UnityEngine;

/// <summary>
/// Switches a UIStateToggleBtn between a normal and a selected state label.
/// </summary>
public class ListItemBackSelector : MonoBehaviour {
	[SerializeField] UIStateToggleBtn m_toggleBtn;
	private string m_normalState = null;
	private string m_selectState = null;
	private bool m_init = false;
	public string normalState
	{
		get
		{
			return m_normalState;
		}
		set
		{
			m_normalState = value;
		}
	}
	public string selectState
	{
		get
		{
			return m_selectState;
		}
		set
		{
			m_selectState = value;
		}
	}

	// Use this for initialization
	void Start () {
		// When no state was assigned, both fall back to label 0. Select or UnSelect sets m_init,
		// so a selection made before Start is not overwritten by the UnSelect here.
		if(m_init == false)
		{
			string defaultState = m_toggleBtn.GetStateLabel(0);
			if(m_normalState == null)
				m_normalState = defaultState;
			if(m_selectState == null)
				m_selectState = defaultState;
			UnSelect();
			m_init = true;
		}
	}

	public void UnSelect()
	{
		m_init = true;
		m_toggleBtn.SetToggleState(m_normalState);
	}

	public void Select()
	{
		m_init = true;
		m_toggleBtn.SetToggleState(m_selectState);
    }

	public void Select(bool value)
	{ 
		if(value == true)
			Select();
		else
			UnSelect();
	}
}
