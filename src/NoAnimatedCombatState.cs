/*
 * Mob combat state with empty Action and damage handling, so neither does anything.
 */
using UnityEngine;

public class NoAnimatedCombatState : MobCombatState
{
	public NoAnimatedCombatState( ActorFSMAgent ownerAgent )
		: base( ownerAgent )	{
	}

	public override void Action()
	{
	}

	protected override void HandleOnDamage(BaseGameMsg msg)
	{
	}
}
