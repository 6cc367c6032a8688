/*
 * Skill bullet that slows what it hits. Shot reads colour, duration and slow rate from an IceAcorn
 * skill, and each damaged target gets an ice slowdown after the base hit. Its OnHit gathers the
 * skill's targets, adds the struck target to them, and hands them to the caller's AffectSkill.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceAcornBullet : SkillBullet
{
    Color m_color = Color.blue;
    float m_effectTime = 3f;
    float m_slowdownRate = .5f;

    public override void Shot(BaseCombatAgent caller, BulletSkill bulletSkill
        , HashSet<BaseCombatAgent> targetList)
    {
        // bulletSkill must be an IceAcorn, or this cast throws.
        m_color = ((IceAcorn)bulletSkill).color;
        m_effectTime = ((IceAcorn)bulletSkill).effectTime;
        m_slowdownRate = ((IceAcorn)bulletSkill).slowdownRate;

        base.Shot(caller, bulletSkill, targetList);
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        if (target)
        {
            base.ApplyHit(target, damage);
            target.m_CharInfo.geReceiver.ApplyIceSlowDown(target, m_effectTime, m_slowdownRate, m_color);
        }
    }

    protected override void OnHit()
    {
        // With no target or no contact, only the hit effect and sound play at the bullet's own
        // position, and ApplyHit with null does nothing.
        if (m_target == null)
        {
            OnHitAffectVisualEffect(null, 0, false);
            OnHitAffectSoundEffect(null, 0);
            ApplyHit(null, 0);
            return;
        }
        // Unlike SkillBullet.OnHit, an immediate hit does not skip this contact test.
        if (!CheckIntersect())
        {
            OnHitAffectVisualEffect(null, 0, false);
            OnHitAffectSoundEffect(null, 0);
            ApplyHit(null, 0);
            return;
        }

        // vib effect
        PcInfo _user = SystemManager.Instance.userInfo.user;
        if (_user.alive && _user == m_caller.m_CharInfo)
        {
            SystemManager.Instance.characterSceneMain.CamVib.DoVib();
        }

        // m_targetList is the set passed to Shot, so targets added here also appear in the
        // caller's set.
        skill.GetTarget(skill.ownerChar.m_combatAgent, m_targetList);
        if (m_targetList.Contains(m_target) == false)
        {
            m_targetList.Add(m_target);
        }

        m_caller.AffectSkill(m_attackType, m_caller.m_CharInfo.GetWeapon(0), this);
    }
}
