/*
 * Idle state for mobs. Auto attack needs the agent's flag and an active Mission scene, and targets
 * come from the mission rule manager rather than an area search.
 */
using UnityEngine;

public class MobIdleState : IdleState
{
	public MobIdleState( ActorFSMAgent ownerAgent ) : base( ownerAgent ){}

	/// <summary>
	/// Autoattackの判定
	/// </summary>
	/// シーンがMissionではないと抜ける
	/// <returns>The autoattack.</returns>
	protected override bool checkAutoAttack()
	{
		//前段としてオートアタックが許可されているか
		if( ! m_ownerAgent.autoAttack )
			return false;
		//シーンが取得できない場合は不許可
		if( ! SystemManager.Instance.sceneMain )
			return false;
		
		//メインシーンでなければ不許可
		if( SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission )
			return false;
		
		return true;
	}
	
	/// <summary>
	/// 攻撃対象を見つける
	/// </summary>
	/// <returns>The target.</returns>
	protected override RunTimeLoadable FindTarget()
	{
		// シネマティック中は探さない
		if( SystemManager.Instance.activeTrigger != null )
			return null;
		
		// ターゲットを持っていないか？
		MissionRuleManager ruleMng			= SystemManager.Instance.sceneMain.GetComponent<MissionRuleManager>();
		BaseCombatAgent agent	= ruleMng.GetRuleTarget( m_ownerAgent.ownerChar.m_combatAgent, m_ownerAgent.findRange );
		if( agent == null )
			return null;
		
		// Once a target is found, the find range is widened to 10000 for every later search.
		m_ownerAgent.findRange = 10000.0f;
		return agent.m_CharInfo;

	}

}
