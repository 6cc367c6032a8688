using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Something observers watch: notifyObservers hands the argument to every observer that still
/// holds this notifyer.
/// </summary>
public class BaseNotifyer : MonoBehaviour
{
	private List<Observer> m_observers = new List<Observer>();

	public void addObserver(Observer observer)
	{
		if (observer == null)
			return;
		if (!m_observers.Contains(observer))
			m_observers.Add(observer);
		observer.Regist(this);
	}

	public void notifyObservers(object arg)
	{
		// A copy is walked, so observers may unregister or add others while being told.
		Observer[] observers = m_observers.ToArray();
		foreach (Observer observer in observers)
		{
			if (observer == null || !observer.Exist(this))
			{
				m_observers.Remove(observer);
				continue;
			}
			observer.Observe(this, arg);
		}
	}
}
