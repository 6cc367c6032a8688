/*
 * Dead state whose entry hook is empty, which skips DeadState's entry work.
 */
using UnityEngine;

public class NoAnimatedDeadState : DeadState
{
	public NoAnimatedDeadState( ActorFSMAgent ownerAgent )
		: base( ownerAgent )	{
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void DoBeforeEntering( ActorTransition trans )
	{
	}
}
