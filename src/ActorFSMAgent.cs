/*
 * Drives an actor's finite state machine: Awake builds the states, Init attaches the owning
 * character, and each Update runs the current state's message handling, Proc and Action in that
 * order. Subclasses override MakeFSM to register a different set of states and transitions, and
 * outside code changes state through SetTransition. The FSM exists before Init, so GetCurState
 * works early, but updates run only once the owner exists and reports ready, and the game is
 * neither paused nor loading.
 */
using System;
using UnityEngine;

// Actor가 갖고 있는 Agent
public class ActorFSMAgent : MonoBehaviour
{
	protected BaseCharInfo m_ownerChar;
	public BaseCharInfo ownerChar{ get { return m_ownerChar; } }

	DisappearCallBack m_disappearCB;
	public DisappearCallBack disappearCB{ get { return m_disappearCB; } set { m_disappearCB = value; } }

	[SerializeField] protected ActorFSMSystem fsm;
	public ActorFSMSystem fsmSys { get { return fsm; } }

	[SerializeField] protected bool m_autoAttack = false;
	public virtual bool autoAttack{ get { return m_autoAttack; } set{ m_autoAttack = value; } }

	bool m_ready = false;

	public float m_disappearTimeAfterDeath = 3.0f;

	[SerializeField] protected float m_findRange = 5.0f;
	public float findRange{ get { return m_findRange; } set { m_findRange = value; } }

	void Awake()
	{
		// The FSM is built in Awake rather than Init so it exists before Init is called; the first
		// state added becomes the current one.
		MakeFSM();
	}

    public virtual void Init(BaseCharInfo ownerChar)
    {
		m_ownerChar = ownerChar;

		m_ready = true;
    }

	public void Update()
	{
		if(!enabled && !m_ready) return;
		// Until Init has supplied an owner and that owner reports ready, Update does nothing.
		if(ownerChar == null) return;
		if(!ownerChar.ready) return;

		if(!SystemManager.Instance.pause)
			StateUpdate(); 
	}

	protected virtual void StateUpdate()
    {
		if(SceneController.Instance.loading) return;

		if (fsm.CurrentState != null)
        {
            // CurrentState is read again for each call, so if HandleMsg performs a transition,
            // Proc and Action run on the new state in the same frame.
            fsm.CurrentState.HandleMsg();
            fsm.CurrentState.Proc();
            fsm.CurrentState.Action();
        }
    }

    // FSM 구축
	protected virtual void MakeFSM()
	{
		// IdleState is added first and so becomes the starting state; Dead can only be left
		// through ResurrectToIdle, and Idle has no GoDeadState entry.
		IdleState idleState = new IdleState(this);
		idleState.AddTransition(ActorTransition.GoMoveState,		ActorStateID.MoveState);
		idleState.AddTransition(ActorTransition.GoCombatState,		ActorStateID.CombatState);
		idleState.AddTransition(ActorTransition.GoActionMoveState,	ActorStateID.ActionMoveState);
		idleState.AddTransition(ActorTransition.GoMoveSkillState,	ActorStateID.MoveSkillState);

		MoveState moveState = new MoveState(this);
		moveState.AddTransition(ActorTransition.GoIdleState,		ActorStateID.IdleState);
		moveState.AddTransition(ActorTransition.GoCombatState,		ActorStateID.CombatState);
		moveState.AddTransition(ActorTransition.GoActionMoveState,	ActorStateID.ActionMoveState);
		moveState.AddTransition(ActorTransition.GoMoveSkillState,	ActorStateID.MoveSkillState);
		moveState.AddTransition(ActorTransition.GoDeadState,		ActorStateID.Dead);

		ActionMoveState actionMoveState = new ActionMoveState(this);
		actionMoveState.AddTransition(ActorTransition.GoMoveState,		ActorStateID.MoveState);
		actionMoveState.AddTransition(ActorTransition.GoIdleState,		ActorStateID.IdleState);
		actionMoveState.AddTransition(ActorTransition.GoCombatState,	ActorStateID.CombatState);
		actionMoveState.AddTransition(ActorTransition.GoMoveSkillState,	ActorStateID.MoveSkillState);
		actionMoveState.AddTransition(ActorTransition.GoDeadState,		ActorStateID.Dead);

		CombatState combatState = new CombatState(this);
		combatState.AddTransition(ActorTransition.GoMoveState,		ActorStateID.MoveState);
		combatState.AddTransition(ActorTransition.GoActionMoveState,ActorStateID.ActionMoveState);
		combatState.AddTransition(ActorTransition.GoMoveSkillState,	ActorStateID.MoveSkillState);
		combatState.AddTransition(ActorTransition.GoDeadState,		ActorStateID.Dead);

		DeadState deadState = new DeadState(this);
		deadState.AddTransition(ActorTransition.ResurrectToIdle,	ActorStateID.IdleState);

		fsm = new ActorFSMSystem();
		
		fsm.AddState(idleState);
		fsm.AddState(moveState);
		fsm.AddState(actionMoveState);
		fsm.AddState(combatState);
		fsm.AddState(deadState);
	}
	
    public virtual bool SetTransition(ActorTransition t)
    { 
		// Returns false when the current state has no mapping for t or the mapped state was never
		// added; otherwise the leave and enter hooks run.
		return fsm.PerformTransition(t); 
	}
		
	public ActorFSMState GetCurState()
	{
		return fsm.CurrentState;
	}
}
