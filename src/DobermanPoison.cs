/*
 * Summons a poison area at the owner's target, or at most m_range toward it, and links the area's
 * damage zone to this skill and its owner.
 */
using UnityEngine;

public class DobermanPoison : MobSummonSkill {

	protected override void StartGenerationSubFunc()
	{
	}

	public override Vector3 GetEffectPoint()
    {
		Vector3 ownerPos = ownerChar.transform.position;
		Vector3 targetPos = ownerChar.m_combatAgent.target.transform.position;
		float dist = Vector3.Distance(ownerPos, targetPos);
		// A target 8 away with a range of 5 gets the area 5 units along the line toward it. Closer
		// targets get it right on their position. The owner has to have a target.
		if(dist < m_range)
		{
			return targetPos;
		}
		
		return new Ray(ownerPos, targetPos - ownerPos).GetPoint(m_range);
    }
	
	protected override void StopGenerationSubFunc()
	{
	}
	
	protected override void InitSummonObject(GameObject go)
	{
		DobermanPoisonArea area = go.GetComponent<DobermanPoisonArea>();
		// Damage from the area is credited to this owner and skill.
		area.m_damageZone.owner = ownerChar.m_combatAgent;
		area.m_damageZone.ownSkill = this;
	}
}
