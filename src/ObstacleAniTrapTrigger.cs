/*
 * Trap trigger. On entry it turns off the Door navmesh layer, plays each obstacle's running
 * animation, spawns the listed NPCs and deactivates itself so it fires only once. Release turns
 * the layer back on and plays the releasing animation.
 */
using UnityEngine;


public class ObstacleAniTrapTrigger : ObstacleTrigger {
	
	[SerializeField] UnityEngine.Animation[] m_animatedObstacle;
	
	[SerializeField] NpcPopInfo[] m_popInfomations;

	public override void Initialize()
	{
		base.Initialize();
	}
	
	protected override void Enter(Collider other)
	{
		SystemManager.Instance.navAgentMgr.NavMeshLayerOnOff(NavLayerID.Door, false);
		 
		foreach(Animation clip in m_animatedObstacle)
		{
			clip.Play("running");
		}
		
		OnEnterLoad();
		
		gameObject.SetActive(false);
	}
	
	public override void ReleaseTrigger()
	{
		Release();
	}
	
	public void Release()
	{
		SystemManager.Instance.navAgentMgr.NavMeshLayerOnOff(NavLayerID.Door, true);
		
		foreach(Animation clip in m_animatedObstacle)
		{
			clip.Play("releasing");
		}
	}
	
	void OnEnterLoad()
	{
		
		// One callback serves every spawn: each NPC created by the generator's CreateNpc coroutine
		// is given the player as a target and, if there is one, this trigger's observer.
		AfterCreateCallBack cbFunc = new AfterCreateCallBack(LoadCompleteCB);
			
		foreach(NpcPopInfo popInfo in m_popInfomations)
		{	
			NpcLoadParameter param = new NpcLoadParameter();
			
			param.NpcTypeID = popInfo.m_npcID;
			param.pos = popInfo.m_popTransform.position;
			param.rot = popInfo.m_popTransform.rotation;
			param.paramID = popInfo.m_paramID;
			
			param.cbFunc = cbFunc;
			
			SystemManager.Instance.characterSceneMain.npcMgr.m_Generator.StartCoroutine("CreateNpc", param);
		}
	}
	
	public void LoadCompleteCB(GameObject obj, object boxingObj)
	{
		NpcCombatAgent combatAgent = obj.GetComponent<NpcCombatAgent>();
		
		BaseCombatAgent player = SystemManager.Instance.userInfo.user.m_combatAgent;
		
		CombatData data = new CombatData(player, 1);
		
		combatAgent.CheckInsertTarget(data);
		
		if(null != observer)
			combatAgent.m_CharInfo.addObserver(observer);
	}
}
