/*
 * Skill bullet that stuns. Shot reads the stun duration from a NuclearMissile skill, and ApplyHit
 * stuns each damaged target.
 */
using UnityEngine;
using System.Collections.Generic;

public class NuclearBullet : SkillBullet
{
    float m_stunTime = 4f;

    public override void Shot(BaseCombatAgent caller, BulletSkill bulletSkill
        , HashSet<BaseCombatAgent> targetList)
    {
        m_stunTime = ((NuclearMissile)bulletSkill).stunTime;

        base.Shot(caller, bulletSkill, targetList);
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        if (target)
        {
            base.ApplyHit(target, damage);
            // The stun is skipped when the skill and its living owner exist and
            // CheckAndCancelTargetSkill returns false; it applies when that call returns true or
            // the skill or owner is missing or dead.
            if (skill && skill.ownerChar && skill.ownerChar.alive && !skill.CheckAndCancelTargetSkill(target))
                return;
            target.m_CharInfo.geReceiver.ApplyStun(target, m_stunTime);
        }
    }
}
