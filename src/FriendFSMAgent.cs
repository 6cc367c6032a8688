/*
 * Builds the friend NPC's state machine. It keeps FollowerFSMAgent's master following but uses a
 * plain MoveState, without the distance speed-up, and FriendCombatState. Combat also accepts
 * OnCommand into itself, and OnDamaged from move, action-move and combat returns to idle.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/Animus/AI/FSM/ActorFSM/Friend FSM Agent" )]
public class FriendFSMAgent : FollowerFSMAgent
{
	protected override void MakeFSM()
	{
		FollowerIdleState idle = new FollowerIdleState( this );
		idle.AddTransition( ActorTransition.OnMove, ActorStateID.Move );
		idle.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		idle.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		idle.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );		
		
		// Plain MoveState, so moves issued by FollowMaster do not get FollowerMoveState's
		// distance-based speed-up.
		MoveState move = new MoveState( this );		
		move.AddTransition( ActorTransition.OnArrive, ActorStateID.Idle );
		move.AddTransition( ActorTransition.OnTargetLost, ActorStateID.Idle );
		move.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		move.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		move.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		
		FollowerActionMoveState actionMove = new FollowerActionMoveState( this );
		actionMove.AddTransition( ActorTransition.OnArrive, ActorStateID.Idle );
		actionMove.AddTransition( ActorTransition.OnMove, ActorStateID.Move );
		actionMove.AddTransition( ActorTransition.OnTargetLost, ActorStateID.Combat );
		actionMove.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		actionMove.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		actionMove.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		
		FriendCombatState combat = new FriendCombatState( this );
		combat.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		combat.AddTransition( ActorTransition.OnMove, ActorStateID.Move );
		combat.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		combat.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		combat.AddTransition( ActorTransition.OnArrive, ActorStateID.Idle );
		// A command while in combat maps back to combat itself.
		combat.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		
		DeadState dead = new DeadState( this );
		dead.AddTransition( ActorTransition.OnRespawn, ActorStateID.Idle );
		
		// A plain ActorFSMSystem, unlike the mob agents, so no combat state is cached separately.
		fsm = new ActorFSMSystem();
		fsm.AddState( idle );
		fsm.AddState( move );
		fsm.AddState( actionMove );
		fsm.AddState( combat );
		fsm.AddState( dead );
	}
}
