/*
 * Mob combat state whose Action is empty, so it does no per-update combat work.
 */
using UnityEngine;

public class ProtectedActorCombatState : MobCombatState
{
	public ProtectedActorCombatState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ) {}

	////////////////////////////////////////////////////////////////////
	//
	public override void Action()
	{
	}
}
