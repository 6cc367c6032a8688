/*
 * Builds the state machine for a boss mob: idle, action-move, combat and dead states, each wired
 * with the transitions it accepts, then registered into a MobFSMSystem that is also kept in
 * m_mobFsm. Unlike MobFSMAgent, death uses BossMobDeadState, and the idle state has no OnDamaged
 * transition.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/Animus/AI/FSM/ActorFSM/Boss/BossMob FSM Agent" )]
public class BossMobFSMAgent : NpcFSMAgent
{
	//MobFSMAgent でも使う形該当分が消えるまでprotected
	[SerializeField]
	protected MobFSMSystem	m_mobFsm;

	protected override void MakeFSM()
	{
		MobIdleState idle = new MobIdleState( this );
		idle.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		idle.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		idle.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );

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

		//ここから先はBossMob独自
		BossMobDeadState dead = new BossMobDeadState( this );
		// The dead state accepts only OnRespawn, which leads back to idle.
		dead.AddTransition( ActorTransition.OnRespawn, ActorStateID.Idle );


		// AddState is overridden in MobFSMSystem, so each call through fsm also records the combat
		// state in m_mobCombatState; fsm and m_mobFsm hold the same object.
		m_mobFsm = new MobFSMSystem();
		fsm = m_mobFsm;
		fsm.AddState( idle );
		fsm.AddState( actionMove );
		fsm.AddState( combat );
		fsm.AddState( dead );

	}


}
