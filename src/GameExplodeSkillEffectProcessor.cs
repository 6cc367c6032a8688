/*
 * Processor for an explosion skill. DoExplode gathers the living rule targets within range of the
 * owner, but only when the user can attack the owner's identity. Explode then plays the effect and
 * its sound and deals damage to each living target. The damage comes from the stored attack
 * values, the target's defence, a critical roll and the skill's formula, and any target that dies
 * is removed from the owner's target list.
 */
using UnityEngine;
using System.Collections.Generic;

// 몬스터가 폭발하는 스킬에 대한 이펙트를 실제로 적용하는 클래스 입니다.
public class GameExplodeSkillEffectProcessor : GameSkillEffectProcessor
{
	float m_ragne = 1.0f;
	
	HashSet<BaseCombatAgent> m_bombTargetList = new HashSet<BaseCombatAgent>();
	HashSet<BaseCombatAgent> scanList_target = new HashSet<BaseCombatAgent>();
	
	public GameExplodeSkillEffectProcessor(BaseSkill ownerSkill, float explodeRange)
		: base( ownerSkill )
	{
		m_ragne = explodeRange;
	}
	
	public void DoExplode(Transform ownerTrans)
	{
		if (SystemManager.Instance.userInfo.user.CanAttackable(m_baseCharInfo.charIdentity) == true)
		{
			ScanTargetList(m_baseCharInfo.transform.position, m_ragne, ref m_bombTargetList);
		}
		
		Explode(ownerTrans.name, ownerTrans, m_bombTargetList);
	}
	
	// 폭발 처리입니다.
	// 이펙트 처리관련은 GameSkillEffectProcessor에서 처리합니다.
	public void Explode(string name, Transform ownerTrans, HashSet<BaseCombatAgent> bombTargetList)
	{
		// 폭발 효과를 실행시킨다.
		RunAniEffect(
			name,
			ownerTrans.position, ownerTrans.rotation
		);
		
		// target이 없으면 패스.
		if( bombTargetList.Count == 0 )
			return ;
		
		// 데미지를 설정하고 데미지 이펙트를 실행한다.
		float dmg = 0.0f;
		// The formula result is cast to int, which truncates toward zero, so 12.9 becomes 12.
		int ceiledDmg = 0; // 실제 사용되는 데미지.
		foreach( BaseCombatAgent agent in bombTargetList )
		{
			BaseCharInfo target = agent.m_CharInfo;
			if( !target.alive )
				continue ;
			
			// 이펙트에 사용될 정보를 생성한다.
			CombatNotifyInfo info = new CombatNotifyInfo();

			// 데미지를 계산한다.
			dmg = CombatManager.CalcDamage(m_attackPointMin, m_attackPointMax, target.parameter.DefencePoint);
			// dmg is passed by ref so that a critical result can change it before the formula is
			// applied.
			info.isCritical = CombatManager.CalcCritical(ref dmg, m_criticalChanceRate, m_criticalDamageDiameter);
			// 실제 적용되는 데미지를 계산한다.
			ceiledDmg = (int)m_damageFormula( m_skillLevel, dmg, m_Damage_Param1, m_Damage_Param2 );
			
			info.notifyType = CombatNotifyType.OnDamage;
			info.damage = ceiledDmg;
			info.sndVolume = m_damageSndVolume;
			info.useDamagedFlash = true;
			info.effectType = m_effectType;
			// The damage point is halfway between the owner and the target collider's hit point,
			// raised 1 unit above the owner.
			info.point = GetDamagePoint(ownerTrans.position, target.actorCollider.GetDamagePoint(ownerTrans));

			// 이펙트에 대한 처리를 실행한다.
			agent.OnDamage(info);

			// This runs after OnDamage, so a target the hit has killed is dropped from the owner's
			// targets.
			if (agent != null && agent.m_CharInfo.alive == false && m_baseCharInfo)
			{
				m_baseCharInfo.m_combatAgent.DeleteTarget( agent );
			}
		}
	}
	
	void ScanTargetList(Vector3 pos, float range, ref HashSet<BaseCombatAgent> targetList)
	{
		// Both sets are cleared so results from an earlier scan don't carry over.
		targetList.Clear();
		scanList_target.Clear();
		
		SystemManager.Instance.missionSceneMain.m_RuleMgr.GetRuleTargets(m_baseCharInfo.m_combatAgent, ref scanList_target);
		
		foreach( BaseCombatAgent target in scanList_target )
		{
			ScanTargetSingle(target, pos, range, ref targetList);
		}
	}
	
	void ScanTargetSingle(BaseCombatAgent targetCombatAgent, Vector3 pos, float range, ref HashSet<BaseCombatAgent> targetList)
	{
		if (!targetCombatAgent.m_CharInfo.alive)
			return;
		
		float dist = Vector3.Distance(targetCombatAgent.transform.position, pos);
		
		// The comparison is strict, so a target exactly at the range distance is excluded.
		if (dist < range)
		{
			targetList.Add(targetCombatAgent);
		}
	}
}
