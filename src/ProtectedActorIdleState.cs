/*
 * Idle state for a protected actor that overrides Action with an empty body, so the state does
 * nothing each action step.
 */
using System;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// Protected actor idle state
//
public class ProtectedActorIdleState : IdleState
{
	/// <summary>
	/// Only passes the owning agent to the IdleState constructor.
	/// </summary>
	public	ProtectedActorIdleState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void Action()
	{

	}
}
