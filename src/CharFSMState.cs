/*
 * Base for the actor's message-driven states. It keeps the owning agent and provides DoTransition,
 * which switches state and passes the message on so the new state handles it in the same call.
 */
using System;
using UnityEngine;

[Serializable]
public class CharFSMState : ActorFSMState
{
	protected ActorFSMAgent m_ownerAgent;
	public CharFSMState( ActorFSMAgent ownerAgent )
	{
		m_ownerAgent = ownerAgent;
	}

	protected static float m_speedUpJudgeDistance = 7f;

	////////////////////////////////////////////////////////////////////
	//
	public override void HandleMsg()
	{
	}

	public override void Proc()
	{
	}

	public override void Action()
	{
	}

	public virtual void DoTransition( ActorTransition trans, BaseGameMsg msg )
	{
		if( m_ownerAgent.SetTransition( trans ) )
		{
			if( msg != null )
			{
				// The first state to forward a message stamps it with its own ID. A later forward
				// whose destination equals the stamped state, with a target and not as a lost
				// target, is logged and pauses the editor.
				if( msg.m_recentStateID == ActorStateID.INVALID )
					msg.m_recentStateID = this.stateID;
				else if( msg.m_recentStateID == GetOutputState(trans) && msg.m_target != null && trans != ActorTransition.ON_LOST_TARGET )
				{
					DebugUtil.Log( "Same State in " + m_ownerAgent.name );
					Debug.Break();
				}

				m_ownerAgent.GetCurState().Push( msg );
			}

			// The new current state processes its queue at once, so one message can pass through
			// several states in a single call.
			m_ownerAgent.GetCurState().HandleMsg();
		}
		else
		{
			DebugUtil.Error( "Transition error in " + m_ownerAgent.name );
			Debug.Break();
		}
	}

	protected virtual void ProcTargetLost()
	{
		// The combat agent refreshes its target first; the reaction transition's result is not
		// checked before the new current state handles its queue.
		m_ownerAgent.ownerChar.m_combatAgent.UpdateTarget( true );
		m_ownerAgent.SetTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION );
		m_ownerAgent.GetCurState().HandleMsg();
	}
}
