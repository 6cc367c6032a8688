/*
 * Summons an object at a random spot near the owner's current target, found by a raycast against
 * the navigation layers for the owner's job. The owner has to have a target.
 */
using UnityEngine;

public class DobermanSummon : MobSummonSkill {

	public override Vector3 GetEffectPoint()
    {
		Vector3 targetPos = ownerChar.m_combatAgent.target.transform.position;
		float radius = ownerChar.m_combatAgent.target.m_CharInfo.actorCollider.GetRadius() ;

        int mask = SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job);
		Vector3 summonPos = SystemUtil.GetRandomIntersectForMove(targetPos,
                                                                    radius,
                                                                    0, m_range,
		                                                         	Physics_CastType.RayCast,
                                                                    mask);
		
		return summonPos;
	}
	
	protected override void InitSummonObject(GameObject go)
	{
		// Links the explosion back to this skill.
		Explosion bomb = go.GetComponent<Explosion>();
		bomb.ownSkill = this;
	}
}
