using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Watches notifyers; a notifyer added with addObserver stays watched until UnRegist.
/// </summary>
public class Observer : MonoBehaviour
{
	private List<BaseNotifyer> m_notifyers = new List<BaseNotifyer>();

	protected int registCount { get { return m_notifyers.Count; } }

	void Start()
	{
		Connect();
	}

	/// <summary>
	/// Runs once at start, for subclasses to find what they report to.
	/// </summary>
	protected virtual void Connect()
	{
	}

	public virtual void Observe(BaseNotifyer notifyer, object arg)
	{
	}

	public virtual bool Regist(BaseNotifyer notifyer)
	{
		if (notifyer == null || m_notifyers.Contains(notifyer))
			return false;
		m_notifyers.Add(notifyer);
		return true;
	}

	public virtual bool UnRegist(BaseNotifyer notifyer)
	{
		return m_notifyers.Remove(notifyer);
	}

	public bool Exist(BaseNotifyer notifyer)
	{
		return m_notifyers.Contains(notifyer);
	}
}
