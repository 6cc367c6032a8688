/*
 * An idle state whose per-frame Action step does nothing.
 */
using System;
using UnityEngine;

public class CitizenIdleState : IdleState
{
	public CitizenIdleState(ActorFSMAgent ownerAgent)
        : base(ownerAgent)
    {
	}

	public override void Action()
	{
	}
}
