/*
 * Sets up a ranged mob. Two inspector values control moving away, and MakeFSM wires idle, chase,
 * ranged combat, free move and death states into a MobFSMSystem. Combat can leave for chasing or
 * moving. Chasing enters combat on arrival or on finding a target, and death returns to idle
 * through enable.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////
//
public class RangedMobFSMAgent : MobFSMAgent
{
	/// <summary>
	/// 멀어지기 기준 거리 비율, 마지막지점이 왼쪽, 오른쪽 방향 Search 에 intersect 되면 멀어지기, findrange * this
	/// </summary>
	[SerializeField]
	private float m_awayRange = 2f;

	/// <summary>
	/// 멀어지기 확률 (0 ~ 100, 100 이면 100%)
	/// </summary>
	[SerializeField]
	private int m_awayRate = 50;

	////////////////////////////////////////////////////////////////////
	public float awayRange		{ get { return m_awayRange; } }
	public int awayRate			{ get { return m_awayRate; } }

	/// <summary>
	/// 상태및 상태전환조건.
	/// </summary>
	override protected void MakeFSM()
	{
		IdleState idle = new MobIdleState(this);
		idle.AddTransition(ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE);
		idle.AddTransition(ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT);
		idle.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);
		// Idle accepts the reaction transition as a loop to itself, so a reaction forwarded while
		// idle succeeds and stays in idle.
		idle.AddTransition(ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE);

		ActionMoveState actionMove = new ActionMoveState(this);
		actionMove.AddTransition(ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE);
		actionMove.AddTransition(ActorTransition.ON_ARRIVE, ActorStateID.COMBAT);
		// Chasing also enters combat on finding a target, which the base HandleOnDamage requests
		// when an attackable attacker hits.
		actionMove.AddTransition(ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT);
		actionMove.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);
		actionMove.AddTransition(ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE);

		MobCombatState combatMove = new RangedMobCombatState(this);
		combatMove.AddTransition(ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE);
		combatMove.AddTransition(ActorTransition.ON_MOVE, ActorStateID.MOVE);
		combatMove.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);
		combatMove.AddTransition(ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE);
		combatMove.AddTransition(ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE);

		MoveState move = new MoveState(this);
		move.AddTransition(ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE);
		move.AddTransition(ActorTransition.ON_ARRIVE, ActorStateID.IDLE);
		move.AddTransition(ActorTransition.ON_ACTION, ActorStateID.ACTION_MOVE);
		move.AddTransition(ActorTransition.ON_DYING, ActorStateID.DEAD);
		move.AddTransition(ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE);

		DeadState dead = new DeadState(this);
		dead.AddTransition(ActorTransition.ON_ENABLE, ActorStateID.IDLE);

		////////////////////////////////////////////////////////////////
		m_mobFsm = new MobFSMSystem();
		// The same MobFSMSystem instance is kept in both m_mobFsm and fsm, so states added through
		// fsm are in m_mobFsm too.
		this.fsm = m_mobFsm;

		fsm.AddState(idle);
		fsm.AddState(actionMove);
		fsm.AddState(combatMove);
		fsm.AddState(move);
		fsm.AddState(dead);
	}
}
