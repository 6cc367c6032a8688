/*
 * Area skill that targets every attackable character within a radius of the owner.
 */
using UnityEngine;
using System.Collections.Generic;

public class CylinderAreaSkill : BaseSkill
{
	[SerializeField]
    protected float m_range;
	
	////////////////////////////////////////////////////
	
	public override void GetTarget (BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
	{
		CombatManager.GetAttackableListByRange(ownerChar, m_range, targetList);
		// Only logs a warning for characters the owner cannot attack. They stay in the target
		// list.
		foreach (BaseCombatAgent attackableTarget in targetList)
		{
			if (!ownerChar.CanAttackable(attackableTarget.m_CharInfo.charIdentity))
			{
				DebugUtil.Warning(ownerChar.name + " attack " + attackableTarget.name);
			}
		}
	}
}
