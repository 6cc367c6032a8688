/*
 * Idle state with an empty entry hook and an empty Action, so idle does no per-update work.
 */
using UnityEngine;

public class NoAnimatedIdleState : IdleState
{
	public NoAnimatedIdleState( ActorFSMAgent ownerAgent )
		: base( ownerAgent )	{
	}

	public override void DoBeforeEntering( ActorTransition trans )
	{
	}

	public override void Action()
	{
	}
}
