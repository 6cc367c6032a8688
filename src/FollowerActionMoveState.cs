/*
 * An action-move state for followers that scales path speed by distance from the master, resets
 * the speed on arrival, and stops the path and switches to combat when damaged.
 */
using UnityEngine;

public class FollowerActionMoveState : ActionMoveState
{
	public FollowerActionMoveState(ActorFSMAgent ownerAgent)
	: base(ownerAgent)
	{
		stateID = ActorStateID.ActionMoveState;
	}

	protected override void HandleArrive(BaseGameMsg msg)
	{
		base.HandleArrive(msg);

		m_ownerAgent.ownerChar.pathAgent.speedFactor = 1.0f;
	}

	protected override void HandleOnDamage(BaseGameMsg msg)
	{
		var pa = m_ownerAgent.ownerChar.pathAgent;
		pa.StopPath();
		DoTransition(ActorTransition.GoCombatState, msg);
	}

	public override void Proc()
	{
		float dist = Vector3.Distance(m_ownerAgent.transform.position,
			((FollowerFSMAgent)m_ownerAgent).master.transform.position);

		if (dist > CharFSMState.m_speedUpJudgeDistance)
		{
			var pa = m_ownerAgent.ownerChar.pathAgent;
			// The factor rises by 0.25 for each whole unit beyond the judge distance; the int cast
			// truncates, so being 2.7 past it gives 1 + 2 * 0.25 = 1.5.
			float newFactor = 1.0f + ((int)(dist - CharFSMState.m_speedUpJudgeDistance) * 0.25F);

			if(pa.speedFactor != newFactor)
			{
				// This runs only when the factor changes: any target other than the master's
				// combat agent is dropped.
				if(m_ownerAgent.ownerChar.m_combatAgent.target != 
					((FollowerFSMAgent)m_ownerAgent).master.m_combatAgent)
				{
					m_ownerAgent.ownerChar.m_combatAgent.ClearTarget();
				}

				m_ownerAgent.ownerChar.pathAgent.speedFactor = newFactor;
			}
		}
		else
		{
			m_ownerAgent.ownerChar.pathAgent.speedFactor = 1.0f;
		}
	}
}
