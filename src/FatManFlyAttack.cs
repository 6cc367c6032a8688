/*
 * Jump attack whose effect point is the owner's left foot snapped to the navmesh. Hits stun and
 * knock back targets that survive. A callback is registered at the first frame, and cancelling is
 * refused while a jump tween is running.
 */
using UnityEngine;

public class FatManFlyAttack : MobJumpSkill
{
	Transform m_effectTransform;
	
	public override void Connect(BaseCharInfo owner) 
	{
		// The foot bone is looked up before base.Connect and is used as the effect point.
		m_effectTransform = owner.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[(int)Find_char_bone.leftfoot]);
		base.Connect (owner);
		AnimationEventConnector aniEventConnector = owner.GetComponentInChildren<AnimationEventConnector>();
        aniEventConnector.RegistSkillCB(GetInstanceID(), this, aniID, m_firstFrame);
	}
	
	
	protected override void ApplyHit (BaseCombatAgent target, int damage)
	{
		if(target)
		{
			base.ApplyHit(target, damage);
			// Stun and knockback are added only to targets still alive after the base hit.
			if(target.m_CharInfo.alive)
			{
				ApplyStun(target, m_stunTime);
				ApplyKnockback(target, damage, true);
			}
		}
	}
	
	public override Vector3 GetEffectPoint()
    {
		Vector3 targetPos = m_effectTransform.position;
		NavMeshHit hit = new NavMeshHit();
		// Searches up to 1000 units across all navmesh areas (-1). If nothing is found, the raw
		// foot position is used.
		if(NavMesh.SamplePosition(targetPos, out hit, 1000f, -1))
		{
			targetPos = hit.position;
		}

		return targetPos;
    }
	public override bool CancelSkill(bool skillPop = true)
    {
        //한번 쓰면 캔슬되지 않는다.
		//스킬쪽이 완전히 끝나지 않아서 스킬상태의 비정상 연결을 끊기 위한 우회로.
        iTween isJumping = gameObject.GetComponent<iTween>();
        if(isJumping)
        {
            return false;
        }
        
        // Also checks children, because the tween may sit on a child object.
        isJumping = gameObject.GetComponentInChildren<iTween>();
        if(isJumping)
        {
            return false;
        }

        return base.CancelSkill(skillPop);
    }
}
