/*
 * Bullet driven by a skill. Shot copies damage-formula inputs, hit-effect data and sound from a
 * BulletSkill, fires through BaseBullet.Shot, then adopts the caller's target set. The look target
 * and the bound used by CheckHoleInside both come from the skill's bound. On a hit, OnHit shakes
 * the camera for the local user and calls the caller's AffectSkill with this bullet. AffectSkill
 * here damages each living target with the skill formula and then plays effects and calls ApplyHit
 * for each target; subclasses extend ApplyHit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillBullet : BaseBullet
{
    /// <summary>
    /// Pitch variation passed to SoundManager for the hit sound.
    /// </summary>
    const float c_soundRandomPitchRange = 0.1f;

    protected BulletSkill m_skill;
    public BulletSkill skill { get { return m_skill; } }
    protected SkillDamageFormula m_damageFormula;
    protected string m_aniEffectPath;
    protected AudioClip m_soundFx;
    protected float m_damageSndVolume;
    protected int m_skillLevel = 1;
    /// <summary>
    /// Two extra inputs given to the damage formula along with the skill level.
    /// </summary>
    protected float m_Damage_Param1 = 1;
    protected float m_Damage_Param2 = 1;
    // effect
    protected Vector3 m_efPoint = Vector3.zero;
    protected EffectType m_effectType = EffectType.None;
    protected Quaternion m_effectrot = Quaternion.identity;

    public virtual void Shot(BaseCombatAgent caller, BulletSkill bulletSkill
        , HashSet<BaseCombatAgent> targetLists)
    {
        m_skill = bulletSkill;
        m_damageFormula = bulletSkill.damageFormula;
        m_skillLevel = bulletSkill.level;
        m_Damage_Param1 = bulletSkill.Damage_Param1;
        m_Damage_Param2 = bulletSkill.Damage_Param2;

        m_efPoint = bulletSkill.GetEffectPoint();
        m_effectType = bulletSkill.damageEffectType;
        m_aniEffectPath = bulletSkill.GetHitEffectPath();
        m_effectrot = bulletSkill.GetEffectRotate();

        m_soundFx = bulletSkill.soundFx;
        m_damageSndVolume = bulletSkill.ownerChar.GetWeapon(0).soundVolume;

        // Base Shot runs after skill data is copied, because GetLookTarget and GetBound, which it
        // reaches, read skill.
        Shot(caller);
        // The old set is cleared and then replaced by targetLists itself, so the bullet and its
        // caller share one set.
        m_targetList.Clear();
        m_targetList = targetLists;
    }

    protected override BaseCombatAgent GetLookTarget()
    {
        return SystemManager.Instance.characterSceneMain.npcMgr.GetIntersectListForAttackOne(m_caller.m_CharInfo.charIdentity, skill.skillBound);
    }

    public void DoHit(BaseCombatAgent target)
    {
        // An existing target is kept; the given one is used only when none was chosen.
        if (m_target == null && target != null)
        {
            m_target = target;
        }
		
		// Marks the hit as confirmed so OnHit skips the contact test.
		m_immediateHit = true;
		
		DoHit();
    }

    protected override void OnHit()
    {
        if (m_target == null)
        {
            OnHitAffectVisualEffect(null, 0, false);
            OnHitAffectSoundEffect(null, 0);
            ApplyHit(null, 0);
            return;
        }

        // Without a confirmed hit or contact nothing happens, not even an effect.
        if(m_immediateHit == false && !CheckIntersect())
        {
            return;
        }
        
        // vib effect
        PcInfo _user = SystemManager.Instance.userInfo.user;
        if (_user.alive && _user == m_caller.m_CharInfo)
        {
            SystemManager.Instance.characterSceneMain.CamVib.DoVib();
        }

        // Damage is left to the caller's AffectSkill, which receives this bullet.
        m_caller.AffectSkill(m_attackType, m_caller.m_CharInfo.GetWeapon(0), this);
    }

    public override BoundCheck GetBound()
    {
        return skill.skillBound;
    }

    public virtual void OnHitAffectVisualEffect(BaseCombatAgent target, int damage, bool intersect = true)
    {
        // effect pos, rotate 설정하기
        if (target && intersect)
        {
            m_efPoint = target.m_CharInfo.actorCollider.GetDamagePoint(transform);
            m_effectrot = target.transform.rotation;
        }
        else
        {
            m_effectrot = transform.rotation;
            m_efPoint = transform.position;
        }

        ComplexEffect.Generate(m_efPoint, m_effectrot, m_aniEffectPath, false, false);
    }

    protected virtual void OnHitAffectSoundEffect(BaseCombatAgent target, int damage)
    {
        if (m_soundFx)
        {
            AudioSource m_hitSound = SoundManager.Instance.PlayAudioClip(m_soundFx, transform.position, 1f, 0f, c_soundRandomPitchRange);
            // The sound is parented under SoundManager and named after this bullet.
            m_hitSound.transform.parent = SoundManager.Instance.transform;
            m_hitSound.name = name + "'s Sound";
        }
    }

    /// <summary>
    /// Per-target hook for subclasses; does nothing here.
    /// </summary>
    protected virtual void ApplyHit(BaseCombatAgent target, int damage)
    {

    }

    public virtual void AffectSkill(int attackType, Weapon weapon)
    {
        // Reads the property, which returns the set this bullet holds.
        HashSet<BaseCombatAgent> m_targetList = targetList;
        if (m_targetList.Count == 0) return;

        float damage = 0;
        int finalDamage = 0;

        foreach (BaseCombatAgent target in m_targetList)
        {
            if (!target.m_CharInfo.alive) continue;
            CombatNotifyInfo cni = new CombatNotifyInfo();

            damage = CombatManager.CalcDamage(m_attackPointMin, m_attackPointMax, target.m_CharInfo.parameter.DefencePoint);
            cni.isCritical = CombatManager.CalcCritical(ref damage, m_criticalChanceRate, m_criticalDamageDiameter);
            // The formula gets the skill level, the rolled damage and both params, e.g. level 3,
            // damage 40 and params 1 and 1 go in as (3, 40, [1, 1]).
            finalDamage = m_damageFormula(m_skillLevel, damage, new float[] { m_Damage_Param1, m_Damage_Param2 });
            // Results under 1 skip this target, including its effects and ApplyHit.
            if (finalDamage < 1) continue;

            cni.notifyType = CombatNotifyType.OnDamage;
            cni.damage = finalDamage;
            cni.sound = weapon.GetSoundClip(cni.isCritical);
            cni.sndVolume = weapon.soundVolume;
            cni.useDamagedFlash = useDamagedFlash;

            //deterimine Effect Type
            cni.effectType = m_effectType;
            cni.point = target.m_CharInfo.actorCollider.GetDamagePoint(transform);

            // The damage point is raised one unit.
            cni.point.y++;

            if (target != null)
            {
                // A target already dead is dropped from the owner's targets, and its visual, sound
                // and ApplyHit still run.
                if (!target.m_CharInfo.alive && skill)
                {
                    skill.ownerChar.m_combatAgent.DeleteTarget(target);
                }

                OnHitAffectVisualEffect(target, finalDamage, true);
                OnHitAffectSoundEffect(target, finalDamage);
                ApplyHit(target, finalDamage);
            }
        }
    }
}
