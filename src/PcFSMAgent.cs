/*
 * Builds the player character's five-state machine: idle, free move, chase to a target, combat and
 * death. Move and action messages lead from the living states into moving and chasing. Chasing
 * leads to combat on arrival. Every living state except idle returns to idle on a lost target or a
 * reaction. Death leaves only through an enable transition back to idle. ResetState forces the
 * machine to idle.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////
//
/// <summary>
/// PC FSM Agent
/// </summary>
[AddComponentMenu("Scripts/Animus/AI/FSM/ActorFSM/PC FSM Agent")]
public class PcFSMAgent : ActorFSMAgent
{
	////////////////////////////////////////////////////////////////////
	//
	override public bool	autoAttack
	{
		// Auto attack reads true only while player control is enabled and the stored flag is set.
		// The setter stores the flag unconditionally, so a read can differ from the value just
		// written.
		get { return SystemManager.Instance.PcControlEnable && m_autoAttack; }
		set { m_autoAttack = value; }
	}

	/// <summary>
	/// Pc Method: 상태및 상태전환조건.
	/// </summary>
	override protected void	MakeFSM()
	{
		PcIdleState idle = new PcIdleState( this );
		idle.AddTransition( ActorTransition.ON_MOVE, ActorStateID.MOVE );
		idle.AddTransition( ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE );
		idle.AddTransition( ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT );
		idle.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );

		PcMoveState move = new PcMoveState( this );
		// Moving reaches idle both on arrival and on losing its target.
		move.AddTransition( ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE );
		move.AddTransition( ActorTransition.ON_ARRIVE, ActorStateID.IDLE );
		move.AddTransition( ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE );
		move.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );
		move.AddTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE ); 

		PcActionMoveState actionMove = new PcActionMoveState( this );
		actionMove.AddTransition( ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE );
		actionMove.AddTransition( ActorTransition.ON_MOVE, ActorStateID.MOVE );
		// Arrival from chasing is the only way into combat besides idle's find-target transition.
		actionMove.AddTransition( ActorTransition.ON_ARRIVE, ActorStateID.COMBAT );
		actionMove.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );
		actionMove.AddTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE );

		PcCombatState combat = new PcCombatState( this );
		combat.AddTransition( ActorTransition.ON_MOVE, ActorStateID.MOVE );
		combat.AddTransition( ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE );
		combat.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );
		combat.AddTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE );
		combat.AddTransition( ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE );

		DeadState dead = new DeadState( this );
		dead.AddTransition( ActorTransition.ON_ENABLE, ActorStateID.IDLE );

		/////////////////////////////////////////////////////////////////
		//
		fsm = new ActorFSMSystem();

		fsm.AddState( idle );
		fsm.AddState( move );
		fsm.AddState( actionMove );
		fsm.AddState( combat );
		fsm.AddState( dead );
	}

	// Auto attack 일 경우 특정 위치로 이동 할 때 해당 위치로 이동하게 하기
	public void ResetState()
	{
		// Moves straight to idle through the state system, without a transition, so no transition
		// entry is needed.
		fsm.PerformActorState( ActorStateID.IDLE );
	}
}
