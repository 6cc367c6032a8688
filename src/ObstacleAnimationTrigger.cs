/*
 * Blocks a path with animated obstacles on entry and registers its clear targets with the
 * observer. When a Lever exists under the same parent, release waits for it: ReleaseTrigger
 * activates the lever, and the lever calls Release when its animation ends.
 */
using UnityEngine;

public class ObstacleAnimationTrigger : ObstacleTrigger {
	
	[SerializeField] UnityEngine.Animation[] m_AnimatedObstacle;
	[SerializeField] BaseCharInfo[] m_TargetListForClear;
	
	[SerializeField] Lever m_lever;
	private MissionEndScenemaTrigger m_ScenemaTrigger;
	
	
	public override void Initialize()
	{
		base.Initialize();
		
		m_lever = transform.parent.gameObject.GetComponentInChildren<Lever>();
		m_ScenemaTrigger = transform.parent.GetComponent<MissionEndScenemaTrigger>();
		
		// A lever with targets to clear starts inactive until ReleaseTrigger activates it.
		if(m_lever && 0 != m_TargetListForClear.Length)
			m_lever.DoInactivate();
	}
	
	protected override void Enter(Collider other)
	{
		SystemManager.Instance.navAgentMgr.NavMeshLayerOnOff(NavLayerID.Door, false);
		 
		foreach(Animation clip in m_AnimatedObstacle)
		{
			clip.Play("running");
		}
		
		if(null != observer)
		{
			foreach(BaseCharInfo charInfo in m_TargetListForClear)
				charInfo.addObserver(observer);
		}
		
		if(m_ScenemaTrigger)
			m_ScenemaTrigger.FireTrigger();
		
		gameObject.SetActive(false);
	}
	
	public override void ReleaseTrigger()
	{
		if(m_lever)
		{
			m_lever.DoActivate();
			return;
		}
			
		
		Release();
	}
	
	public void Release()
	{
		SystemManager.Instance.navAgentMgr.NavMeshLayerOnOff(NavLayerID.Door, true);
		
		foreach(Animation clip in m_AnimatedObstacle)
		{
			clip.Play("releasing");
		}
	}
}
