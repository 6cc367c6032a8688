/*
 * Measures game time from GameStart, leaving out every paused span, and ends the game when
 * m_endTime seconds have passed. Each frame while running, it fires the due TimerEvents from
 * m_eventQue through callbacks that AddEventCB registered by event type index. Only the head of
 * the queue is checked, so events must be queued in ascending m_time order. Due events wait while
 * the NPC count is at the mission's screen cap. Start needs the current scene to be a
 * MissionSceneMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// m_time is the passed-time second at which the event fires. m_eventType_Index selects the
/// callback registered with AddEventCB.
/// </summary>
[System.Serializable]
public class TimerEvent
{
	public float m_time;
	public int m_id;
	public int m_eventType_Index;
}


public class GameTimer : MonoBehaviour
{
	[SerializeField]
	private bool m_running;
	private bool m_pause;
	public float m_endTime = 60;
	private float m_startTime;
	private float m_pauseStart;
	private float m_pausedTime;
	public Queue<TimerEvent> m_eventQue = new Queue<TimerEvent>();
	private Dictionary<int, TimerEventCallBack> m_eventCbDict = new Dictionary<int, TimerEventCallBack>();
	private TimerEndDelegate m_timerEndCB;
	private MissionSceneMain m_missionSceneMain;
	private NpcManager m_npcMgr;
	
	
	public bool IsRunning
	{
		get { return m_running;}
	}
	
	private bool pause
	{
		get { return m_pause; }
	}

	/// <summary>
	/// While the timer is stopped, the pause still in progress is added, so passedTime stays
	/// frozen. For example, with start at 10, pause at 30 and now 40, pausedTime is 10 and
	/// passedTime is 40 - 10 - 10 = 20.
	/// </summary>
	public float pausedTime
	{
		get { 
			if(m_running == true)
				return m_pausedTime;
			return m_pausedTime + (curTime-m_pauseStart);
		}
	}

	public float passedTime
	{
		get { return curTime - m_startTime - pausedTime; }
	}

	public float remainTime
	{
		get { return m_endTime - passedTime; }
	}

	private float curTime
	{
		get { return Time.time; }
	}

	public TimerEndDelegate timerEndCB
	{
		set { m_timerEndCB = value; }
	}

	void Start()
	{
		m_missionSceneMain = SystemManager.Instance.sceneMain as MissionSceneMain;
		m_npcMgr = m_missionSceneMain.npcMgr;
	}
	
	
	void Update () 
	{
		if(m_running == true)
		{
			GameUpdate();
		}
	}
	
	public void GameStart () 
	{
		m_running = true;
		m_startTime = curTime;
		m_pauseStart = 0;
		m_pausedTime = 0;
	}

	/// <summary>
	/// Toggles on m_running alone and returns the new running state, which is true after a resume.
	/// </summary>
	public bool GamePause()
	{
		if(m_running)
		{
			m_running = false;
			m_pause = true;
			m_pauseStart = curTime;
		}
		else
		{
			m_running = true;
			m_pause = false;
			// Adds the length of the pause that just ended to the running total.
			m_pausedTime += curTime-m_pauseStart;
		}
		return m_running;
	}
	
	public void GameEnd()
	{
		// Freezes passedTime at this moment. When the timer is already paused, the pause start is
		// kept instead.
		if(m_running) m_pauseStart = curTime;
		m_running = false;
		if(m_timerEndCB != null)
			m_timerEndCB(passedTime);
	}
	
	void GameUpdate()
	{
		float passedTime = this.passedTime;
		
		
		// The game ends on the first frame whose passed time exceeds m_endTime, and the end
		// callback receives that passed time.
		if(passedTime > m_endTime)
		{
			GameEnd();
			return;
		}
		if(m_eventQue.Count == 0)
			return;
		if(passedTime < m_eventQue.Peek().m_time)
			return;
		
		// At or over the cap, due events stay queued for a later frame. The cap is checked once
		// per frame, so the loop below can still fire several events in one frame.
		if(m_npcMgr.GetCount() >= m_missionSceneMain.screenMobMax)
			return;
		// Fires every event whose time has come, in queue order.
		while(passedTime >= m_eventQue.Peek().m_time)
		{
			TimerEvent currEvent = m_eventQue.Dequeue();
			// Throws KeyNotFoundException if no callback was registered for this event type index.
			m_eventCbDict[currEvent.m_eventType_Index](currEvent);
			
			if(m_eventQue.Count == 0)
				return;
		}
	}
	
	/// <summary>
	/// Rejects null callbacks and ids already in use, logging an error, so the first registration
	/// for an id wins.
	/// </summary>
	public void AddEventCB(int eventID, TimerEventCallBack cb)
	{
		if(cb == null)
		{
			DebugUtil.Error("AddEventCB failed cb is invalid");
			return;
		}
		
		if(m_eventCbDict.ContainsKey(eventID) == true)
		{
			DebugUtil.Error("AddEventCB failed id is overlaped");
			return;
		}
		
		m_eventCbDict.Add(eventID, cb);
	}
}
