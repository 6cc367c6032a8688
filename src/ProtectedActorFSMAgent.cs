/*
 * Builds a three-state machine for a protected actor. Idle enters combat on finding a target, and
 * combat returns to idle on a reaction or a lost target. Both can die into a plain dead state that
 * has no transition out.
 */
using UnityEngine;

//
[AddComponentMenu("Scripts/Animus/AI/FSM/ActorFSM/Protected Actor FSM Agent")]
public class ProtectedActorFSMAgent : ActorFSMAgent
{
	protected override void	MakeFSM()
	{
		ProtectedActorIdleState idle = new ProtectedActorIdleState( this );
		idle.AddTransition( ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT );
		idle.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );

		ProtectedActorCombatState combatMove = new ProtectedActorCombatState( this );
		combatMove.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );
		combatMove.AddTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE );
		combatMove.AddTransition( ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE );

		DeadState dead = new DeadState( this );

		//////////////////////////////////////
		fsm = new ActorFSMSystem();

		fsm.AddState( idle );
		fsm.AddState( combatMove );
		fsm.AddState( dead );
	}
}
