/*
 * Builds the mob state machine: idle, action-move, combat and dead states with their transitions,
 * registered into a MobFSMSystem kept in m_mobFsm, so the combat state is also cached there. Idle
 * maps OnDamaged back to idle itself, and dead uses the plain DeadState.
 */
using UnityEngine;

/// <summary>
/// 待機ボス用のFSM
/// </summary>
[AddComponentMenu( "Scripts/Animus/AI/FSM/ActorFSM/Mob FSM Agent" )]
public class MobFSMAgent : NpcFSMAgent
{
	[SerializeField]
	protected MobFSMSystem	m_mobFsm;
	
	protected override void MakeFSM()
	{
		MobIdleState idle = new MobIdleState( this );
		idle.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		idle.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		idle.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		idle.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		
		ActionMoveState actionMove = new ActionMoveState( this );
		actionMove.AddTransition( ActorTransition.OnArrive, ActorStateID.Idle );
		actionMove.AddTransition( ActorTransition.OnTargetLost, ActorStateID.Combat );
		actionMove.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		actionMove.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		actionMove.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		
		MobCombatState combat = new MobCombatState( this );
		combat.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		combat.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		combat.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		combat.AddTransition( ActorTransition.OnArrive, ActorStateID.Idle );
		
		DeadState dead = new DeadState( this );
		dead.AddTransition( ActorTransition.OnRespawn, ActorStateID.Idle );
		
		// m_mobFsm keeps the MobFSMSystem type so its cached combat state stays reachable; fsm
		// holds the same object.
		m_mobFsm = new MobFSMSystem();
		fsm = m_mobFsm;
		fsm.AddState( idle );
		fsm.AddState( actionMove );
		fsm.AddState( combat );
		fsm.AddState( dead );
	}
}
