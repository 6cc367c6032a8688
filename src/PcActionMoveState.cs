/*
 * Player version of the chase state. It only moves to the target and handles clicks on it, passing
 * combat to the combat state on arrival. It adds handling for menu requests and clicked levers and
 * plays damage animations without leaving the state. Arrival reaches combat only while player
 * control is enabled.
 */
using UnityEngine;

//=============================================================
// 캐릭터 Wait State 
// 대기 -> 추적 이동상태 ( 단! 추적만 함, 일체 전투 실행 없음 )
//=============================================================
public class PcActionMoveState : ActionMoveState
{
	public PcActionMoveState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void	HandleMsg()
	{
		if( this.QueCount == 0 ) return;

		BaseGameMsg msg = Pop();
		if( msg == null ) return;

		switch( msg.type )
		{
		   case GameMsgType.ON_LOST_TARGET:
				DoTransition( ActorTransition.ON_LOST_TARGET, msg );
				break;

		   case GameMsgType.ON_MOVE:
				DoTransition( ActorTransition.ON_MOVE, msg );
				break;

		   case GameMsgType.ON_ACTION:
				// Unlike the base class, no alive check is made. In range, the original message is
				// handled as an arrival; otherwise the path agent starts toward the target.
				m_target = msg.m_target;
				if( m_ownerAgent.ownerChar.IsinTargetRange( m_target ) )
					HandleArrive(msg);
				else
				{
					IPathAgent pa = m_ownerAgent.ownerChar.pathAgent;
					if( pa.ProcessDestObject( m_target ) ){;}
				}
				break;

		   case GameMsgType.ON_ARRIVE:
				HandleArrive( msg );
				break;

		   case GameMsgType.ON_DMG:
				// Damage never changes state here. The damage animation plays only when allowed,
				// when no barrier is active and when the message asks for it.
				if(m_ownerAgent.ownerChar.actorCtrler.aniStateController.CanPlayDamageAni() && this.m_ownerAgent.ownerChar.m_combatAgent.barrierUse == false && msg.m_playDamageAni )
 					m_ownerAgent.ownerChar.actorCtrler.aniStateController.RunAni( CHAR_ANI_INDEX.DAMAGE );
				break;

		   case GameMsgType.ON_DYING:
				m_ownerAgent.SetTransition( ActorTransition.ON_DYING );
				break;

		   case GameMsgType.ON_REACTION:
				DoTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, msg );
				break;

		   case GameMsgType.REQUEST_ACTION:
				BaseCharInfo bci = (BaseCharInfo)msg.m_target;
				// The target is cast to BaseCharInfo; its menu is requested before the actor
				// returns to idle.
				bci.RequestMenu();
				DoTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, msg );
				break;

		   case GameMsgType.ON_CLICKMOUSE:
				// A clicked object with a Lever component flips to the opposite of its current
				// onOff value; other objects are only logged.
				Lever l = msg.m_target.GetComponent<Lever>();
				if( l != null )
				{
					l.Run( !l.onOff );
					DoTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, msg );
				}
				else
				{
					DebugUtil.Log( msg.type + "RequestAction is Not processed!!" );
				}
				break;

		   default:
				DebugUtil.Log(msg.type + " is Not processed!!");
				break;
		}
	}

	////////////////////////////////////////////////////////////////////
	//
	protected override void HandleArrive( BaseGameMsg msg )
	{
		if( msg.m_target == null )
        {
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
        }
		// The target is looked up by component, so a target without BaseCharInfo counts as lost.
		BaseCharInfo owner = msg.m_target.GetComponent<BaseCharInfo>();
		if( owner == null )
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
		}

		if( owner.CanAttackable( m_ownerAgent.ownerChar.charIdentity ) )
        {
			// While player control is disabled, an attackable target still ends as lost, so the
			// actor goes idle instead of fighting.
			if( SystemManager.Instance.PcControlEnable )
				DoTransition( ActorTransition.ON_ARRIVE, msg );
			else
				DoTransition( ActorTransition.ON_LOST_TARGET, msg ); // 듀얼시 적을죽일수없다
        }
		else
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
	}
}
