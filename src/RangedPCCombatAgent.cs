/*
 * Ranged player combat. It fires weapon slot 0 and resolves skill bullet hits like the ranged NPC
 * agent, with critical rates taken from PcCombatAgent. There are two differences: the damage flash
 * setting comes from the bullet, and the damage point comes from the target's collider as seen
 * from this character.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangedPcCombatAgent : PcCombatAgent 
{
	public override void DoAttack( Weapon weapon )
	{
		// The user's own character is not turned automatically; other ranged player characters
		// turn to their target first.
		if( SystemManager.Instance.userInfo.user != m_CharInfo )
		{
			RotateToTarget();
		}
		
		m_CharInfo.GetWeapon(0).Fire( this );
	}
	
	public override void AffectSkill( int attackType, Weapon weapon, BaseBullet bullet)
	{		
		BulletSkill skill = ((SkillBullet)bullet).skill;
		HashSet<BaseCombatAgent> targets = bullet.targetList;
			
		if( targets.Count == 0 ) 
		{
			return;
		}
		
		float damage = 0.0f;
		int realDamage = 0;
		
		foreach( BaseCombatAgent t in targets )
		{
			if( t.m_CharInfo.alive == false )
			{
				continue;
			}

			damage = CombatManager.CalcDamage( m_CharInfo.parameter.AttackPointMin, 
			                                  m_CharInfo.parameter.AttackPointMax, 
			                                  t.m_CharInfo.parameter.DefencePoint );

			CombatNotifyInfo info = new CombatNotifyInfo();
			info.isCritical = CombatManager.CalcCritical(ref damage, 
			                                             GetCriticalChanceRate(), 
			                                             GetCriticalDamageDiameter());
			
			// For each target: a damage roll, a critical roll, then the skill's conversion. If the
			// result is below 1, the target is skipped.
			realDamage = skill.CalcDamage(damage);

			// 몬스터 스킬 데미지가 0일 때에 Animation Event가 불릴 때 Crash 방지를 위해
			if (realDamage < 1)
			{
				continue;
			}
			info.notifyType = CombatNotifyType.OnDamage;
			info.effectType = EffectType.Complex;
			info.caller = this;		
			info.damage = realDamage;
			info.sound = weapon.GetSoundClip(info.isCritical);
			info.sndVolume = weapon.soundVolume;		
			info.useDamagedFlash = bullet.useDamagedFlash;
			info.effectType = skill.damageEffectType;
			// A negative skill effect id means the weapon's effect is used instead.
			if( skill.damageEffectID < 0 ) 
			{
				info.effectID = weapon.AttackDamageEffectID;
			}
			else 
			{
				info.effectID = skill.damageEffectID;
			}			
			info.point 
				= t.m_CharInfo.actorCollider.GetDamagePoint( m_CharInfo.transform );
			info.point.y += 1;			
			
			// Skill Damage 나오기전에 Target이 Null이 되면 끝.
			t.OnDamage( info );

			// Dead targets are dropped from the target list, and the skill's on-hit effect still
			// runs for them.
			if( t != null )
			{
				if( !t.m_CharInfo.alive ) 
				{
					DeleteTarget( t );
				}
		
				skill.OnHitAffect( t, realDamage ); 
			}
		}
	}
}
