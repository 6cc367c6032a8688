/*
 * Adds states as the base does and keeps the one with the Combat ID in m_mobCombatState; that
 * state must be a MobCombatState, or the cast throws.
 */
using System;
using UnityEngine;

[Serializable]
public class MobFSMSystem : ActorFSMSystem
{
	[SerializeField]
	internal MobCombatState 	m_mobCombatState;

	public override void AddState( ActorFSMState s )
	{
		base.AddState( s );

		switch( s.ID )
		{
		case ActorStateID.Combat:
			m_mobCombatState = (MobCombatState)s;
			break;
		default :
			break;
		}
	}
}
