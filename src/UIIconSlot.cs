using UnityEngine;

// A slot that holds one icon: attaches and detaches it, and keeps the slot untappable during a
// cool time, for a while after another slot is used, or while it is shown see-through.
public class UIIconSlot : AutoSpriteControlBase
{
	const float c_transparentAlpha = 0.5f;

	[SerializeField]
	private UIStateToggleBtn m_leftTopMark;

	private UIIcon m_icon;
	private GameObject m_iconObject;

	private float m_coolEndTime = 0.0f;
	private float m_disableEndTime = 0.0f;
	private bool m_transparentDisabled = false;

	public UIIcon icon
	{
		get { return m_icon; }
	}

	public GameObject iconObject
	{
		get { return m_iconObject; }
	}

	public UIStateToggleBtn leftTopMark
	{
		get { return m_leftTopMark; }
	}

	public bool coolRunning
	{
		get { return Time.time < m_coolEndTime; }
	}

	// Puts a copy of the icon prefab in the slot, in place of the icon it had.
	public GameObject AttachIcon(GameObject iconPrefab)
	{
		if (iconPrefab == null)
			return null;
		GameObject instance = (GameObject)Object.Instantiate(iconPrefab);
		SimpleAttachIcon(instance);
		return instance;
	}

	// Puts the given icon object itself in the slot, in place of the icon it had.
	public void SimpleAttachIcon(GameObject iconObj)
	{
		AutoDetach();
		m_iconObject = iconObj;
		m_icon = iconObj.GetComponent<UIIcon>();
		Transform t = iconObj.transform;
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		ApplyTransparent();
	}

	// Takes the icon out of the slot and hands it back; an object without a UIIcon is destroyed.
	public UIIcon DetachIcon()
	{
		UIIcon detached = m_icon;
		if (m_iconObject != null)
		{
			m_iconObject.transform.parent = null;
			if (detached == null)
				Destroy(m_iconObject);
		}
		m_icon = null;
		m_iconObject = null;
		return detached;
	}

	// Empties the slot, destroying its icon.
	public void AutoDetach()
	{
		UIIcon detached = DetachIcon();
		if (detached != null)
			Destroy(detached.gameObject);
	}

	public void Clear()
	{
		AutoDetach();
		Text = string.Empty;
		Data = null;
		m_coolEndTime = 0.0f;
		m_disableEndTime = 0.0f;
		UpdateEnabled();
	}

	public void RunCool(float coolTime)
	{
		m_coolEndTime = Time.time + coolTime;
		UpdateEnabled();
	}

	public void AutoDisable(float time)
	{
		m_disableEndTime = Mathf.Max(m_disableEndTime, Time.time + time);
		UpdateEnabled();
	}

	public void SetTransparentDisable(bool enable)
	{
		m_transparentDisabled = !enable;
		ApplyTransparent();
		UpdateEnabled();
	}

	void ApplyTransparent()
	{
		if (m_icon == null)
			return;
		Color c = m_icon.Color;
		c.a = m_transparentDisabled ? c_transparentAlpha : 1.0f;
		m_icon.Color = c;
	}

	void UpdateEnabled()
	{
		controlIsEnabled = !coolRunning && Time.time >= m_disableEndTime && !m_transparentDisabled;
	}

	void Update()
	{
		UpdateEnabled();
	}
}
