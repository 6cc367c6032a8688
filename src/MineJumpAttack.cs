/*
 * A mob jump attack that registers an OnSkillCB at m_firstFrame of its animation and stuns each
 * hit target for m_stunTime after the base damage.
 */
using UnityEngine;

public class MineJumpAttack : MobJumpSkill
{
    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        AnimationEventConnector eventConnector = owner.GetComponentInChildren<AnimationEventConnector>();

        int skillInstanceId = GetInstanceID();
        eventConnector.RegistSkillCB(skillInstanceId, this, aniID, m_firstFrame);
    }

	protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
		// Only a target that converts to true is damaged and then stunned.
		if (target)
		{
            base.ApplyHit(target, damage);
            ApplyStun(target, m_stunTime);
		}
    }
}
