/*
 * Applies a bullet-carried skill's damage when a player character is the caster, using the same
 * steps as the NPC wizard agent. Each living target gets damage rolled from the caster's attack
 * range against its defence, a critical roll, the skill's own damage calculation, and a new
 * notification. Targets that die go to DeleteTarget, and each target hit gets the skill's on-hit
 * effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class WizardPcCombatAgent : PcCombatAgent
{
    // Bullet 을 통해 스킬이 시전된 경우 해당 스킬 시스템에 대한 데미지 계산을 실시한다.
    public override void AffectSkill(int attackType, Weapon weapon, BaseBullet bullet)
    {
        // Any bullet that is not a SkillBullet yields null here, so reading skill throws.
        BulletSkill skill = (bullet as SkillBullet).skill;
        HashSet<BaseCombatAgent> targetAgents = bullet.targetList;

        // No targets means nothing is damaged and no effect fires.
        if (targetAgents.Count == 0)
        {
            return;
        }

        float affectedSkillDamage = 0;
        int realDamage = 0;
        foreach (BaseCombatAgent targetChar in targetAgents)
        {
            // 타겟의 생존여부를 체크하여 이미 죽었다면 처리하지 않는다.
            if (!(targetChar.m_CharInfo.alive))
                continue;

            // 피해를 입는 각 타겟마다 CombatNotifyInfo를 새로 생성한다.
            // CombatNotifyInfo는 각 타겟별로 크리티컬 여부가 다르기 때문이다.
            CombatNotifyInfo notifyInfo = new CombatNotifyInfo();

            // Kept as a float so the critical roll can scale it by ref before skill.CalcDamage
            // produces the final integer.
            affectedSkillDamage = CombatManager.CalcDamage(m_CharInfo.parameter.AttackPointMin,
                                                            m_CharInfo.parameter.AttackPointMax,
                                                            targetChar.m_CharInfo.parameter.DefencePoint);
            notifyInfo.isCritical = CombatManager.CalcCritical(ref affectedSkillDamage,
                                                            GetCriticalChanceRate(),
                                                            GetCriticalDamageDiameter());

            // 스킬의 속성을 고려하여 추가타를 계산한다.
            realDamage = skill.CalcDamage(affectedSkillDamage);

            // A final damage below 1 skips this target entirely: no notification and no on-hit
            // effect.
            if (realDamage < 1) // 최저 피해량
                continue;

            notifyInfo.notifyType = CombatNotifyType.OnDamage;
            notifyInfo.effectType = EffectType.Complex;
            notifyInfo.caller = this;
            notifyInfo.damage = realDamage;
            notifyInfo.sound = weapon.GetSoundClip(notifyInfo.isCritical);
            notifyInfo.sndVolume = weapon.soundVolume;
            notifyInfo.useDamagedFlash = useDamagedFlash;
            // Overrides the Complex value set a few lines earlier with the skill's damage effect
            // type.
            notifyInfo.effectType = skill.damageEffectType;
            // A negative skill effect ID falls back to the weapon's attack damage effect ID.
            if (skill.damageEffectID < 0)
            {
                notifyInfo.effectID = weapon.AttackDamageEffectID;
            }
            else
            {
                notifyInfo.effectID = skill.damageEffectID;
            }

            //타격 위치 보정
            notifyInfo.point = targetChar.m_CharInfo.actorCollider.GetDamagePoint(m_CharInfo.transform);
						// Lifted one unit above the damage point that the target's collider
						// computes from the caster's transform.
						notifyInfo.point.y++;

            targetChar.OnDamage(notifyInfo);

            if (targetChar != null)
            {
                // Checked after OnDamage, so a target killed by this very hit is passed to
                // DeleteTarget.
                if (!(targetChar.m_CharInfo.alive))
                {
                    DeleteTarget(targetChar);
                }
                skill.OnHitAffect(targetChar, realDamage);
            }
        }
    }
}
