using UnityEngine;
using System.Collections;

/// <summary>
/// Local recharge clock that follows the server: after the first sync it waits out what is left
/// of the interval since the server's last check, then calls OnTimer every interval while
/// TimerCondition holds.
/// </summary>
public class BaseServerSyncTimer : MonoBehaviour
{
	bool m_isRunning = false;
	float m_nextTime = 0f;

	public bool isRunning { get { return m_isRunning; } }

	/// <summary>
	/// Whole seconds to the next OnTimer.
	/// </summary>
	public int TimeLeft
	{
		get
		{
			if (!m_isRunning) return 0;
			return Mathf.Max(0, Mathf.CeilToInt(m_nextTime - Time.realtimeSinceStartup));
		}
	}

	protected virtual bool TimerCondition { get { return false; } }

	public virtual float TimerInterval { get { return 0f; } }

	/// <summary>
	/// Seconds since the server last counted this stat.
	/// </summary>
	public virtual float LastCheckTime { get { return 0f; } }

	protected virtual IEnumerator FirstSync()
	{
		yield break;
	}

	protected virtual void OnTimer()
	{
	}

	/// <summary>
	/// firstSync starts over from the server's data; without it a running timer keeps its count.
	/// </summary>
	public void StartTimer(bool firstSync = true)
	{
		if (!firstSync && m_isRunning)
			return;
		StopAllCoroutines();
		m_isRunning = true;
		StartCoroutine(RunTimer(firstSync));
	}

	public void StopIfConditionIsOver()
	{
		if (!TimerCondition)
			Reset();
	}

	public void Reset()
	{
		StopAllCoroutines();
		m_isRunning = false;
	}

	IEnumerator RunTimer(bool firstSync)
	{
		float interval = TimerInterval;
		m_nextTime = Time.realtimeSinceStartup + interval;

		if (firstSync)
		{
			yield return StartCoroutine(FirstSync());
			float remain = interval - LastCheckTime;
			m_nextTime = Time.realtimeSinceStartup + Mathf.Clamp(remain, 0f, interval);
		}

		while (TimerCondition)
		{
			while (Time.realtimeSinceStartup < m_nextTime)
				yield return null;
			OnTimer();
			m_nextTime += interval;
		}
		m_isRunning = false;
	}
}
