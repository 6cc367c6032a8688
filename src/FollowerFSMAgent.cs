/*
 * Agent for an NPC that follows the user's character. It builds a five-state machine (idle, move,
 * action-move, combat, dead) and offers FollowMaster, which FollowerIdleState calls to chase the
 * master. During a cinematic the follower gets a move to a preset follower transform or to a point
 * beside the master. Otherwise, when the master is out of target range, the master is inserted as
 * a combat target and an action-state message is sent. The master is fetched lazily, and the
 * follower stays linked as friendly to it until destroyed.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/Animus/AI/FSM/ActorFSM/Follower FSM Agent" )]
public class FollowerFSMAgent : NpcFSMAgent
{
	/// <summary>
	/// Auto attack is on only while player control is enabled, whatever value was stored.
	/// </summary>
	public override bool autoAttack {
		get
		{ return SystemManager.Instance.PcControlEnable && m_autoAttack;}
		set
		{ m_autoAttack = value; }
	}

	/// <summary>
	/// Resolved on first read from the current user; that read also adds this follower to the
	/// master's friendly link list, which OnDestroy removes again.
	/// </summary>
	public PcInfo master {
		get
		{
			if( m_master == null )
			{
				m_master = SystemManager.Instance.userInfo.user;
				m_master.m_combatAgent.AddFriendlyLinkList( m_ownerChar.m_combatAgent );
			}
			return m_master;
		}
	}

	PcInfo			m_master;

	/// <summary>
	/// Distance and angle in degrees of the fallback spot beside the master, used in a cinematic
	/// when no follower transform is set.
	/// </summary>
	[SerializeField]
	private float	m_scenemaFollowDistance = 3.0f;
	[SerializeField]
	private float	m_scenemaFollowAngle = 45.0f;
	
	void OnDestroy()
	{
		if( m_master != null )
			m_master.m_combatAgent.DeleteFriendlyLinkList( m_ownerChar.m_combatAgent );
	}

	protected override void MakeFSM()
	{
		FollowerIdleState idle = new FollowerIdleState( this );
		idle.AddTransition( ActorTransition.OnMove, ActorStateID.Move );
		idle.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		idle.AddTransition( ActorTransition.OnCommand, ActorStateID.Combat );
		idle.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );		

		FollowerMoveState move = new FollowerMoveState( this );		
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

		CombatState combat = new CombatState( this );
		combat.AddTransition( ActorTransition.OnAction, ActorStateID.ActionMove );
		combat.AddTransition( ActorTransition.OnMove, ActorStateID.Move );
		combat.AddTransition( ActorTransition.OnDead, ActorStateID.Dead );
		combat.AddTransition( ActorTransition.OnDamaged, ActorStateID.Idle );
		combat.AddTransition(ActorTransition.OnArrive, ActorStateID.Idle);

		DeadState dead = new DeadState( this );
		dead.AddTransition( ActorTransition.OnRespawn, ActorStateID.Idle );

		fsm = new ActorFSMSystem();
		fsm.AddState( idle );
		fsm.AddState( move );
		fsm.AddState( actionMove );
		fsm.AddState( combat );
		fsm.AddState( dead );
	}

	/// <summary>
	/// マスターに向けて移動するメソッド
	/// </summary>
	public bool FollowMaster()
	{
		if( master == null )
			return false;

		// In a cinematic the follower walks to a fixed spot instead of chasing the master as a
		// target.
		if( SystemManager.Instance.scenemaRunning )
		{
			Vector3 pos = Vector3.zero;
			Transform []t = ((ScenematicTrigger)SystemManager.Instance.activeTrigger).followerTrans;
			int i = 0;
			if( ownerChar.Job == PC_JOB.HUNTER )	// PC ハンターから始まる場合、0番目は空けてある
				i = 1;
			// Falls back to a point near the master when the trigger has no transform for this
			// slot; e.g. a hunter with a one-element array needs index 1, so the fallback is used.
			if( t == null || t.Length < (i+1) || t[i] == null )
			{
				Transform master_t = master.transform;
				float distance = Vector3.Distance( master_t.position, transform.position );
				// Already within the follow distance: no move is issued, and false keeps the idle
				// state checking each step.
				if( distance <= m_scenemaFollowDistance )
					return false;
				m_ownerChar.m_combatAgent.ClearTarget();
				pos = master_t.position;
				Vector3 direction = master_t.forward.normalized;
				// Heading is atan(x/z) in degrees plus the follow angle, turned back into x=cos,
				// z=sin; e.g. master forward (0,0,1) gives 0°, plus 45° gives (0.707, 0, 0.707),
				// times 3 gives an offset of about (2.12, 0, 2.12).
				float master_angle = Mathf.Atan( direction.x / direction.z ) * Mathf.Rad2Deg;
				float angle = (master_angle + m_scenemaFollowAngle) * Mathf.Deg2Rad;
				direction.x = Mathf.Cos( angle );
				direction.z = Mathf.Sin( angle );
				direction *= m_scenemaFollowDistance;
				pos = pos + direction;
			}
			else
				pos = t[i].position;
			
			// A true return makes FollowerIdleState set its following flag, which stops its follow
			// and auto-attack checks until the flag is cleared.
			m_ownerChar.m_combatAgent.ClearTarget();

			BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_ACTION );
			msg.m_movePos = pos;
			((CharFSMState)GetCurState()).DoTransition( ActorTransition.OnMove, msg );
			return true;
		}

		//追いつめたと追いついていない場合
		if( !m_ownerChar.IsinTargetRange( master ) )
		{
			BaseCombatAgent combatAgent = master.m_combatAgent;
			CombatData cdata = new CombatData( combatAgent, 1 );
			BaseCombatAgent agent = m_ownerChar.m_combatAgent;
			if( agent != null )
			{
				agent.CheckInsertTarget( cdata );
				agent.SendActionStateMessage();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// followerの停止を解除するメソッド
	/// </summary>
	public void UnFollowMaster()
	{			
		// Removes the master from the follower's targets, undoing what FollowMaster inserted.
		if( master == null )
			return;
		
		BaseCombatAgent followerCombatAgent = m_ownerChar.m_combatAgent;
		BaseCombatAgent masterCombatAgent = master.m_combatAgent;
		followerCombatAgent.DeleteTarget( masterCombatAgent );	
	}
	
	/// <summary>
	/// followerのフラグ解除するメソッド
	/// </summary>
	public void FollowingFlagClear()
	{			
        // Relies on MakeFSM having registered a FollowerIdleState under Idle, as each agent in
        // this set does.
        FollowerIdleState state = (FollowerIdleState)fsm.GetState( ActorStateID.Idle );
		state.ClearFollowingFlag();
	}
}
