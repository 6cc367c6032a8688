/*
 * A mob spinning skill that damages targets inside its bound and centers its effect on the owner.
 * RunSkill clears the owner's skill queue and then queues this skill once per animation event on
 * its animation, with at most 100 entries. It then plays the animation, runs the transform and
 * sound hooks, and returns the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class LizardPinWheel : MobBaseSkill
{
    public override void GetAffectTarget(BaseCombatAgent skillOwner, ref HashSet<BaseCombatAgent> targetList)
    {
        // Target selection is delegated to CombatManager, using this skill's bound.
        CombatManager.GetTargetListUserFriendly(skillOwner, ref targetList, m_skillBound);
    }
    
    /// <summary>
    /// 무조건 오너 위치
    /// </summary>
    public override Vector3 GetEffectPoint()
    {
        Vector3 effectPoint = m_ownerChar.m_SelfTransform.position;

        return effectPoint;
    }

    public override float RunSkill()
    {
        m_running = true;

        // The queue is cleared first, so entries left by an earlier skill do not mix with this
        // one's.
        m_ownerChar.m_combatAgent.ClearSkillQue();
        int appendCount = m_aniEventConnector.GetSkillAniEventCount(this.aniID);
        if (appendCount > 0)
        {
            if (appendCount > 100)
                appendCount = 100;

            while (appendCount-- > 0)
            {
                m_ownerChar.m_combatAgent.PushSkillQue(this);
            }
        }

        m_ownerChar.actorCtrler.aniStateController.RunAni(this.aniID);

        RunTransform();
        RunSoundFx();
        CheckAndSkipAttack();

        // Returns coolTime directly as the delay.
        return coolTime;
    }

    public override void RunComlexEffect()
    {
        Vector3 effectPoint = GetEffectPoint();
        Quaternion effectRot = GetEffectRotate();

        GameObject effectIns = ComplexEffect.Generate(effectPoint, effectRot, m_aniEffectPaths[0]);
        // The effect is parented to the owner, so it follows the owner while spinning.
        effectIns.transform.parent = this.m_ownerChar.transform;
    }
}
