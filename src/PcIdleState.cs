/*
 * Player idle state. It routes move and action messages to their states and holds action messages
 * back while an attack animation plays. It also decides when auto attack may look for targets.
 * Auto attack needs a running mission scene, no cinematic, the agent's auto-attack flag and an
 * actor that has not moved since the previous check. Targets come from the NPC manager within the
 * agent's find range.
 */
using System;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// PC idle state
//
public class PcIdleState : IdleState
{
	/// <summary>
	/// Position seen at the previous auto-attack check, used to detect whether the actor is
	/// standing still.
	/// </summary>
	public Vector3 m_lastPos = Vector3.zero;

	public	PcIdleState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){
		// Every player's find range is set from the KEEPER job's attack distance, whatever the
		// player's own job.
		m_ownerAgent.findRange = JobConstant.AttackDistance( PC_JOB.KEEPER );
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void	HandleMsg()
	{
		if( QueCount == 0 ) return;

		BaseGameMsg msg = Pop();
		if( msg == null ) return;

		switch( msg.type )
		{
		   case GameMsgType.ON_MOVE:
				DoTransition( ActorTransition.ON_MOVE, msg );
				break;

		   case GameMsgType.ON_ACTION:
				if( m_ownerAgent.ownerChar.actorCtrler.aniStateController.IsAttacking() == false )
					DoTransition( ActorTransition.ON_ACTION, msg );
				else
					PushCoverWrite( msg );	// 비우기가 아니라 MSG 를 덮어쓰기 함.
				break;

		   case GameMsgType.ON_DMG:
				HandleOnDamage( msg );
				break;

		   case GameMsgType.ON_DYING:
				m_ownerAgent.SetTransition( ActorTransition.ON_DYING );
				break;

		   case GameMsgType.ON_REACTION:
				//none;
				break;

		   default:
				break;
		}
	}

	////////////////////////////////////////////////////////////////////
	//
	protected override bool checkAutoAttack()
	{
		if( SystemManager.Instance.scenemaRunning ) return false;
		if( m_ownerAgent.autoAttack == false ) return false;
		if( SystemManager.Instance.sceneMain == false ) return false;
		if( SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission ) return false;
		// 네비게이션 중지수단.
		if( m_lastPos != m_ownerAgent.transform.position )
		{
			m_lastPos = m_ownerAgent.transform.position;
			return false;
		}

		m_lastPos = m_ownerAgent.transform.position;

		return true;
	}


	////////////////////////////////////////////////////////////////////
	///
	protected override RunTimeLoadable FindTarget()
	{
		// The search uses the agent's find range and skips the entries in m_exceptionList.
		BaseCharInfo npc = npcMgr.GetIntersectListForAttackRange( m_ownerAgent.ownerChar, m_ownerAgent.findRange, m_exceptionList ); 
		if( npc == null ) return null;
		return npc;
	}

	////////////////////////////////////////////////////////////////////
	//
	protected override void UpdateAni()
	{}

	public override void Action()
	{}
}
