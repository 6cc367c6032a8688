/*
 * A jump attack that carries the owner from its start point to the effect point and, on landing,
 * damages and pushes away each living PcCombatAgent nearby. OnSkillStart records the takeoff
 * point, creates the JumpTracer once and picks the destination. The affect start launches the
 * jump, and the tracer calls DoAffect when the flight ends. DoAffect computes damage per target
 * itself, fills a combat notice, knocks the target back away from the takeoff point and drops
 * killed targets from the owner's target list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SteamJumpSkill : TargetEffectedSkill
{
	#region SerializeField Attribute
	[SerializeField]private int	m_firstFrame = 41;
	[SerializeField]private int	m_lastFrame = 47;
	#endregion SerializeField Attribute

	#region Normal Attribute
	private JumpTracer m_jumpTracer;
	private Vector3 m_originPoint;
	private Vector3 m_destPos;
	#endregion Normal Attribute
	
	public override void OnSkillStart()
	{
		// 시작 점을 저장.
		m_originPoint = m_ownerChar.transform.position; 

		if(null == m_jumpTracer)
		{
			m_jumpTracer = ((Component)m_ownerChar).gameObject.AddComponent<JumpTracer>();
			m_jumpTracer.charInfo = ownerChar;
			m_jumpTracer.sub = ((Component)ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle).gameObject;
			m_jumpTracer.startFrame = m_firstFrame;
			m_jumpTracer.endFrame = m_lastFrame;
			m_jumpTracer.endFlyCB = DoAffect;
		}

		// 기본 세팅.
		m_destPos = GetEffectPoint();
	}

	protected override Vector3 OnAffectStartVisualEffect()
	{
		m_jumpTracer.StartFly(m_destPos);

		return m_destPos;
	}

	public override void DoAffect()
	{
		#region Ani Effect
		RunAniEffect();
		#endregion Ani Effect

		// 범위 안의 사람들이 대미지 입음.
		List<PcCombatAgent> targetList = new List<PcCombatAgent>();

		// targetList 가져온다.
		ScanTargetList(ownerChar.transform.position, effactableRange, targetList);

		Weapon weapon = ownerChar.GetWeapon(0);
		if(0 == targetList.Count)
			return;

		float stdDamage = 0;
		int curDamage = 0;
		foreach(PcCombatAgent onTarget in targetList)
		{
			if(false == onTarget.m_CharInfo.alive) continue;

			CombatNotifyInfo newInfo = new CombatNotifyInfo();
			// Base damage comes from the owner's attack range against the target's defence, may
			// then be raised by a critical roll, and is finally adjusted by the skill's own
			// CalcDamage.
			stdDamage = CombatManager.CalcDamage(ownerChar.parameter.AttackPointMin, ownerChar.parameter.AttackPointMax, onTarget.m_CharInfo.parameter.DefencePoint);
			newInfo.isCritical = CombatManager.CalcCritical(ref stdDamage,  ownerChar.m_combatAgent.GetCriticalChanceRate(), ownerChar.m_combatAgent.GetCriticalDamageDiameter());
			curDamage = CalcDamage(stdDamage);
			newInfo.notifyType = CombatNotifyType.OnDamage;
			newInfo.caller = ownerChar.m_combatAgent;
			newInfo.damage = curDamage;
			newInfo.sound = weapon.GetSoundClip(newInfo.isCritical);
			newInfo.sndVolume = weapon.soundVolume;
			newInfo.useDamagedFlash = ownerChar.m_combatAgent.useDamagedFlash;
			newInfo.effectType = this.damageEffectType;

			// EffectID가 지정되어있지 않으면...
			if(damageEffectID < 0)
				newInfo.effectID = weapon.AttackDamageEffectID;
			else
				// 있으면 것을 쓴다.
				newInfo.effectID = damageEffectID;

			newInfo.point = GetDamagePoint(onTarget.m_CharInfo.actorCollider.GetDamagePoint(ownerChar.transform));

			onTarget.OnDamage(newInfo);

			// 몬스터를 넉백 시킨다.
			float forceValue = curDamage;
			// Push strength is the damage clamped to 2..4: damage 1 pushes 2, damage 3 pushes 3
			// and damage 7 pushes 4.
			if(forceValue < 2) forceValue = 2;
			else if(4 < forceValue) forceValue = 4;

			knockback newForce = onTarget.gameObject.AddComponent<knockback>();

			// The direction is measured from the takeoff point, not the landing point; a target
			// exactly at the takeoff point gets a zero vector and no push.
			Vector3 force = onTarget.transform.position - m_originPoint;
			force = force.normalized * forceValue;
		
			newForce.AttachForce(onTarget.m_CharInfo, force, 0.8f, 0.5f);

			// 타겟이 죽을 경우, 타겟리스트에서 지움.
			if(null == onTarget || true == onTarget.m_CharInfo.alive) continue;

			ownerChar.m_combatAgent.DeleteTarget(onTarget);			
		}
	}

	private void ScanTargetList(Vector3 pos, float range, List<PcCombatAgent> targetList)
	{
		// Looks at every PcCombatAgent under the SystemManager object; only living ones strictly
		// closer than range are added.
		PcCombatAgent[] agentObjs = SystemManager.Instance.gameObject.GetComponentsInChildren<PcCombatAgent>();

		float betwDist = 0;
		foreach(PcCombatAgent agentObj in agentObjs)
		{
			if(false == agentObj.m_CharInfo.alive) continue;

			betwDist = Vector3.Distance(agentObj.transform.position, pos);
			if(betwDist < range)
			{
				targetList.Add(agentObj);
			}
		}
	}
}
