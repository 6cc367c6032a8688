/*
 * Chases a target object. An action message stores the target, then either handles arrival at once
 * when the target is already in range or hands the target to the path agent. While a target is
 * held, Action repeats the path request at most every TRACE_INTERVAL seconds so the route follows
 * a moving target. A null target falls back to the target-lost routine. Arrival, damage and
 * lost-target messages end the chase through DoTransition, which forwards the message to the next
 * state.
 */
using UnityEngine;

public class ActionMoveState : CharFSMState
{
	/// <summary>
	/// Minimum game time, in seconds, between two path requests in UpdateTrace.
	/// </summary>
	private static float TRACE_INTERVAL = 0.7f;

	protected RunTimeLoadable m_target;

	protected float m_lastTraceUpdateTime = 0;

	public ActionMoveState( ActorFSMAgent ownerAgent )
		: base( ownerAgent )
	{
		stateID = ActorStateID.ACTION_MOVE;
	}

	public override void HandleMsg()
	{
		if( this.QueCount == 0 ) return;

		BaseGameMsg msg = Pop();
		if( msg == null ) return;

		switch( msg.type )
		{
		   case GameMsgType.ON_MOVE:
				DoTransition( ActorTransition.ON_MOVE, msg );
				break;

 		   case GameMsgType.ON_ACTION:
				HandleAction( msg );
 				break;

		   case GameMsgType.ON_ARRIVE:
				HandleArrive( msg );
				break;

		   case GameMsgType.ON_DMG:
				HandleOnDamage( msg );
				break;

		   case GameMsgType.ON_DYING:
				m_ownerAgent.SetTransition( ActorTransition.ON_DYING );
				break;

		   case GameMsgType.ON_REACTION:
				DoTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, msg );
				break;

		   case GameMsgType.ON_LOST_TARGET:
				DoTransition( ActorTransition.ON_LOST_TARGET, null );
				break;

		   default:
				break;
		}
	}

	protected virtual void HandleAction( BaseGameMsg msg )
	{
		m_target = msg.m_target;

		// A missing or dead target ends the chase through ProcTargetLost rather than a transition
		// that carries this message.
		if( m_target == null || ((BaseCharInfo)msg.m_target).alive == false )
		{
			ProcTargetLost();
			return;
		}

		if( m_ownerAgent.ownerChar.IsinTargetRange( m_target ) )
		{
            // Already in range: a fresh ON_ARRIVE message is built and handled directly, so the
            // arrival checks run in this call instead of waiting in the queue.
            BaseGameMsg ArriveMsg = new BaseGameMsg((GameMsgType.ON_ARRIVE));
            ArriveMsg.m_target = msg.m_target;
            HandleArrive(ArriveMsg);
		}			
		else
		{
			IPathAgent pa = m_ownerAgent.ownerChar.pathAgent;
			pa.ProcessDestObject( m_target );
		}
	}

	protected virtual void HandleArrive( BaseGameMsg msg )
	{
		m_target = msg.m_target;
		if( msg.m_target == null )
        {
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
        }

		BaseCharInfo owner = (BaseCharInfo)msg.m_target;
		if( owner == null ) { DoTransition( ActorTransition.ON_LOST_TARGET, msg ); return; }

		// The target must accept an attack from this actor's identity; otherwise the chase ends as
		// a lost target.
		if( owner.CanAttackable( m_ownerAgent.ownerChar.charIdentity ) )
			DoTransition( ActorTransition.ON_ARRIVE, msg );
		else
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
	}

	protected virtual void HandleOnDamage( BaseGameMsg msg )
	{
		// PC가 살짝만 건드려도 움직이는 것을 방지.
		IPathAgent pa = m_ownerAgent.ownerChar.pathAgent;
		// The path stops before the attacker is examined, so every damage message halts movement
		// whichever transition follows.
		pa.StopPath();

		if( msg.m_target == null )
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
		}
		BaseCharInfo owner = (BaseCharInfo)msg.m_target;
		if( owner == null )
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
		}
		else if( owner.CanAttackable( m_ownerAgent.ownerChar.charIdentity ) )
		{
			DoTransition( ActorTransition.ON_FIND_TARGET, msg );
		}
		else
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
		}
	}

	public override void Proc()
	{
	}

	public override void Action()
	{
		if( m_target == null )
			ProcTargetLost();
		else
			UpdateTrace();
	}

	private void UpdateTrace()
	{
		float currTime = Time.time;
		float delta = currTime - m_lastTraceUpdateTime;
		// With the last update at 10.0, a call at 10.5 gives delta 0.5 and returns; a call at 10.7
		// or later requests a new path and moves the mark.
		if( delta < TRACE_INTERVAL ) return;
		m_lastTraceUpdateTime = currTime;

		IPathAgent pa = m_ownerAgent.ownerChar.pathAgent;
		pa.ProcessDestObject( m_target );
	}
}
