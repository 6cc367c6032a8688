/*
 * A citizen agent with a reduced FSM of idle and move only: idle can only go to move, and move
 * returns to idle through either StopToIdle or GoIdleState.
 */
using UnityEngine;

// Actor가 갖고 있는 Agent
public class CitizenFSMAgent : ActorFSMAgent
{
	protected override void MakeFSM()
	{
		CitizenIdleState idleState = new CitizenIdleState(this);
		idleState.AddTransition(ActorTransition.GoMoveState,		ActorStateID.MoveState);

		MoveState moveState = new MoveState(this);
		moveState.AddTransition(ActorTransition.StopToIdle,		ActorStateID.IdleState);
		moveState.AddTransition(ActorTransition.GoIdleState,		ActorStateID.IdleState);

		fsm = new ActorFSMSystem();
		
		fsm.AddState(idleState);
		fsm.AddState(moveState);
	}
}
