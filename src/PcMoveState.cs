/*
 * Player free-movement state. Repeated move messages redirect the path agent without leaving the
 * state. An action message stops the path and switches to chasing, and damage only plays an
 * animation. Lost-target, arrival and reaction messages leave the state.
 */
using UnityEngine;

//=============================================================
// 캐릭터 Wait State 
// 대기 -> 추적 이동상태 ( 단! 추적만 함, 일체 전투 실행 없음 )
//=============================================================
public class PcMoveState : MoveState
{
	public PcMoveState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void	HandleMsg()
	{
		if( this.QueCount == 0 ) return;

		BaseGameMsg msg = Pop();
		if( msg == null ) return;
		IPathAgent pathAgent = null;

		switch( msg.type )
		{
		   case GameMsgType.ON_LOST_TARGET:
				DoTransition( ActorTransition.ON_LOST_TARGET, msg );
				break;

		   case GameMsgType.ON_MOVE:
				// A new move point is followed without a transition, so each move message while
				// moving sets a new path.
				m_movePos = msg.m_movePos;
				
				pathAgent = m_ownerAgent.ownerChar.pathAgent;
				pathAgent.MoveToPoint( m_movePos );
				break;

		   case GameMsgType.ON_ARRIVE:
				HandleArrive( msg );
				break;

		   case GameMsgType.ON_ACTION:
				pathAgent = m_ownerAgent.ownerChar.pathAgent;
				// The path stops before the switch so the chase state starts from a halted actor.
				pathAgent.StopPath();
				DoTransition( ActorTransition.ON_ACTION, msg );
				break;

		   case GameMsgType.ON_DMG:
				if(m_ownerAgent.ownerChar.actorCtrler.aniStateController.CanPlayDamageAni() && this.m_ownerAgent.ownerChar.m_combatAgent.barrierUse == false && msg.m_playDamageAni )
		  			m_ownerAgent.ownerChar.actorCtrler.aniStateController.RunAni( CHAR_ANI_INDEX.DAMAGE );
				break;

		   case GameMsgType.ON_DYING:
				m_ownerAgent.SetTransition( ActorTransition.ON_DYING );
				break;

		   case GameMsgType.ON_REACTION:
				DoTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, msg );
				break;

		   default:
				break;
		}
	}
}
