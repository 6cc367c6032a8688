/*
 * Builds a three-state machine for actors without animation. Idle enters combat on finding a
 * target, and combat returns to idle on a reaction or a lost target. Both can die into a dead
 * state that has no transition out.
 */
using UnityEngine;

/// <summary>
/// NoAnimated Actor FSM Agent
/// </summary>
[AddComponentMenu("Scripts/Animus/AI/FSM/ActorFSM/NoAnimated Actor FSM Agent")]
public class NoAnimatedActorFSMAgent : ActorFSMAgent
{
	protected override void MakeFSM()
	{
		NoAnimatedIdleState idle = new NoAnimatedIdleState(this);
		idle.AddTransition(ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT);
		idle.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);

		NoAnimatedCombatState combatMove = new NoAnimatedCombatState(this);
		combatMove.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);
		combatMove.AddTransition(ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE);
		combatMove.AddTransition(ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE);

		NoAnimatedDeadState dead = new NoAnimatedDeadState(this);

		//////////////////////////////////////
		fsm = new ActorFSMSystem();

		fsm.AddState(idle);
		fsm.AddState(combatMove);
		fsm.AddState(dead);
	}
}
