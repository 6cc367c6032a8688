/*
 * Idle state for followers. Each Action either starts an attack on a found target or asks the
 * agent to follow the master. m_following records that FollowMaster succeeded and blocks further
 * checks until damage, a new action, re-entry to the state or ClearFollowingFlag resets it. A
 * Prisoner component, if present, holds the follower still until its prison break starts.
 */
using UnityEngine;

/// <summary>
/// 追従モードのIdle状態
/// 勝手に追従する動作を含む
/// </summary>
public class FollowerIdleState : IdleState
{
	Prisoner m_prisoner = null;
	bool							m_following = false;
	public FollowerIdleState( ActorFSMAgent ownerAgent ) : base( ownerAgent )
	{
		// Looked up once; when the object has no Prisoner this stays null and the escape check is
		// skipped.
		m_prisoner = ((FollowerFSMAgent)m_ownerAgent).GetComponent<Prisoner>();
		// The follower itself is left out of area target searches.
		m_exceptionList.Add( m_ownerAgent.gameObject );
	}

	protected override void HandleOnDamage(BaseGameMsg msg)
	{
		base.HandleOnDamage(msg);
		((FollowerFSMAgent)m_ownerAgent).UnFollowMaster();
		m_following = false;
	}
	
	/// <summary>
	/// Overridden with no work.
	/// </summary>
	public override void Proc()
	{
	}

	protected override void HandleAction( BaseGameMsg msg )
	{
		m_following = false;
		DoTransition(ActorTransition.OnAction, msg);
	}

	public override void DoBeforeEntering(ActorTransition trans)
	{
		base.DoBeforeEntering(trans);

		m_following = false;
	}

	public override void Action ()
	{
		if( ! m_ownerAgent.ownerChar.actorCtrler )
		{
			return;
		}

		// 脱走開始まで追わない
		if( m_prisoner && !m_prisoner.IsPrisonBreak )
		{ 
			return;
		}

		//先回りしている場合追わない
		if( m_following ) return;
		
		// An attack target takes priority; the master is followed only when auto attack is off or
		// no live target is found.
		if( checkAutoAttack() )
		{
			RunTimeLoadable target = FindTarget();
			if( target )
			{
				BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_MOVE );
				msg.m_target = target;
				DoTransition( ActorTransition.OnAction, msg );
				return;
			}
		}
		m_following = ( (FollowerFSMAgent)m_ownerAgent ).FollowMaster();
	}	

	protected override bool checkAutoAttack()
	{
		//先回りしている場合は速攻で終了
		if( m_following )
		{
			return false;
		}

		//前段としてオートアタックが許可されているか
		if( ! m_ownerAgent.autoAttack )
			return false;

		//シーンが取得できない場合は不許可
		if( ! SystemManager.Instance.sceneMain )
			return false;

		//メインシーンでなければ不許可
		if( SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission )
			return false;

		//マスターが死んでいる場合は追いかけない
		if( !((FollowerFSMAgent)m_ownerAgent).master.alive )
		{ 
			return false;
		}
        
		MissionRuleManager mrm = ((MissionSceneMain)SystemManager.Instance.sceneMain).m_RuleMgr;
		if( mrm.isMissionEnd() || mrm.isMissionPause() ) return false;

		return true;
	}

	protected override RunTimeLoadable FindTarget()
	{
		BaseCharInfo target		= null;
		BaseCombatAgent agent	= m_ownerAgent.ownerChar.m_combatAgent;
		if( 0 != agent.targetCount &&
			agent.target != null )
		{
			// The master can be in the target list after FollowMaster inserted it; it is removed
			// and the list refreshed so the master is not chosen as an enemy.
			if( agent.target.m_CharInfo == ((FollowerFSMAgent)m_ownerAgent).master )
			{
				agent.DeleteTarget( agent.target );
				agent.UpdateTarget( true );
			}
			if( 0 != agent.targetCount )
			{
				target = agent.target.m_CharInfo;
			}
		}

		//ターゲットを持っていない場合、経路探索し find rangeの中で最も近い Runtimeloadable を設定してくれる。
		if( target == null )
			target		= npcMgr.GetIntersectListForAttackRange( m_ownerAgent.ownerChar, m_ownerAgent.findRange, m_exceptionList );


		if( target == null )
			return null;

		// A dead target yields null, so Action falls through to FollowMaster.
		if( ! target.alive )
			return null;

		return target;
		
	}
	
	/// <summary>
	/// followingフラグを初期化
	/// </summary>
	public void ClearFollowingFlag()
	{		
		m_following = false;
	}
}
