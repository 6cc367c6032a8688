/*
 * Ruin-style actor with inspector arrays of objects to hide and to show at death. Init hides the
 * show-at-death set. MakeFSM builds the protected-actor idle and combat states with RuinDeadState,
 * which swaps the two sets once the death animation reports dead.
 */
using UnityEngine;

public class RuinActorFSMAgent : ActorFSMAgent
{
	[SerializeField]
	private	GameObject [] 		m_deadTimeInvisibleObjs;

	[SerializeField]
	private GameObject []		m_deadTimeVisibleObjs;

	/// <summary>
	/// Read by RuinDeadState when it swaps object visibility at death.
	/// </summary>
	public GameObject[]	deadTimeInvisibleObjs	{ get { return m_deadTimeInvisibleObjs; }}
	public GameObject[]	deadTimeVisibleObjs		{ get { return m_deadTimeVisibleObjs; }}

	////////////////////////////////////////////////////////////////////
	//
	public override void Init( BaseCharInfo ownerChar )
	{
		// Base initialisation runs first, and then the show-at-death objects start hidden.
		base.Init( ownerChar );

		foreach( GameObject o in m_deadTimeVisibleObjs )
		{
			o.SetActive( false );
		}
	}

	protected override void	MakeFSM()
	{
		// Same wiring as the protected actor, apart from the dead state.
		ProtectedActorIdleState idle = new ProtectedActorIdleState( this );
		idle.AddTransition( ActorTransition.ON_FIND_TARGET, ActorStateID.COMBAT );
		idle.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );

		ProtectedActorCombatState combatMove = new ProtectedActorCombatState( this );
		combatMove.AddTransition( ActorTransition.ON_DYING, ActorStateID.DEAD );
		combatMove.AddTransition( ActorTransition.ON_NONTARGET_ACTIONREACTION, ActorStateID.IDLE );
		combatMove.AddTransition( ActorTransition.ON_LOST_TARGET, ActorStateID.IDLE );

		RuinDeadState dead = new RuinDeadState( this );

		//////////////////////////////////////
		fsm = new ActorFSMSystem();

		fsm.AddState( idle );
		fsm.AddState( combatMove );
		fsm.AddState( dead );
	}
}
