/*
 * An NPC that never flashes when damaged and never turns toward its target.
 */
using UnityEngine;

public class ProtectedActorCombatAgent : NpcCombatAgent
{
	public override bool useDamagedFlash
	{
		get { return false; }
	}

	public override void RotateToTarget()
	{
		return;
	}
}
