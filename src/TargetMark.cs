using UnityEngine;

// Marks the character the player is attacking: follows its target and is hidden without one.
public class TargetMark : MonoBehaviour
{
	private Transform m_targetTrans;

	public Transform targetTrans
	{
		get { return m_targetTrans; }
		set
		{
			m_targetTrans = value;
			SetRenderers(value != null);
			if (value != null)
				transform.position = value.position;
		}
	}

	void Awake()
	{
		SetRenderers(false);
	}

	void LateUpdate()
	{
		if (m_targetTrans == null)
		{
			SetRenderers(false);
			return;
		}
		transform.position = m_targetTrans.position;
	}

	void SetRenderers(bool on)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = on;
	}
}
