/*
 * Lever that, while active, plays its animation once. When the clip ends it fires the mission end
 * trigger on the same object, releases the obstacle trigger found under its parent at Start, and
 * deactivates itself.
 */
using UnityEngine;

public class Lever : BasicTargetable 
{
	private bool m_onOff;
	
	private ObstacleAnimationTrigger m_obstacleTrigger;
	
	private bool m_Activate = true;
	
	private bool m_Running;
	
	public bool onOff
	{
		get {return m_onOff;}
	}
	
	void Start()
	{
		m_obstacleTrigger = transform.parent.GetComponentInChildren<ObstacleAnimationTrigger>();
	}
	
	public void DoActivate()
	{
		m_Activate = true;
	}
	
	
	public void DoInactivate()
	{
		m_Activate = false;
	}
	
	public void Run(bool onOff)
	{
		if(false == m_Activate || m_Running)
			return;
		
		m_Running = true;
		
		m_onOff = onOff;
		
		// The event is added to the clip asset itself, so any object playing that clip receives
		// it; OnAniEnd01 ignores ids other than this lever's.
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "OnAniEnd01";
		evt.time = animation.clip.length;
		evt.intParameter = GetInstanceID();
		animation.clip.AddEvent(evt);
		animation.Play("Take 001");
	}
	
	protected void OnAniEnd01(int nParameter)
	{
		if(nParameter != GetInstanceID()) 
			return;
		
		m_Running = false;
		
		MissionEndScenemaTrigger CheckEnd = GetComponent<MissionEndScenemaTrigger>();
		
		CheckEnd.FireTrigger();
		
		m_obstacleTrigger.Release();
		
		DoInactivate();
	}
	
	
}
