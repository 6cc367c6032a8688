/*
 * Zone that runs on each interval tick from ContinuousZone. On each tick it collects targets
 * inside its bound. If an owner is set, it hits each target with the owner's melee skill;
 * otherwise it applies a fixed trap damage to each through OnDamage. The target set is a field
 * that is cleared each tick and reused.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ContinuousDamageZone : ContinuousZone
{
	BaseSkill m_ownSkill;
	public BaseSkill ownSkill {
		set {
			m_ownSkill = value;
		}
	}

    public int m_damage = 1;
	HashSet<BaseCombatAgent> targetList_affect = new HashSet<BaseCombatAgent>();
	
	// 주기가 되었을 때 Affact를 실행한다.
	protected override void Affact()
	{
		targetList_affect.Clear();
		SearchTarget( ref targetList_affect ); // 근방 에이전트 색적.

        // 근방 적에게 이펙트 효과를 준다.
		if( m_owner )                            // 소유자 기반; owner base.
			OnOwnerAffect( ref targetList_affect );
		else                                     // 트랩 기반.
			OnTrapStyleAffect( ref targetList_affect );
	}

    void OnOwnerAffect(ref HashSet<BaseCombatAgent> targetList)
    {
        Weapon weapon = m_owner.m_CharInfo.GetWeapon(0);
        
		// The flag is passed by ref to every call in the loop, so all targets in one tick share a
		// single flag.
		bool sndPlay = false;
        foreach( BaseCombatAgent agent in targetList )
        {
            m_owner.OnMeleeSkillOne(agent, weapon, m_ownSkill, ref sndPlay);
        }
    }

    void OnTrapStyleAffect(ref HashSet<BaseCombatAgent> targetList)
    {
        foreach( BaseCombatAgent agent in targetList )
        {
            DoTrapAttack(m_damage, agent);
        }
    }

    public virtual void DoTrapAttack(int nDamage, BaseCombatAgent target)
    {
        // A damage of zero or less sends no damage notification at all.
        if( nDamage < 1 )
          return ;

        CombatNotifyInfo info = new CombatNotifyInfo();
        info.notifyType = CombatNotifyType.OnDamage;
        info.damage = nDamage;
        info.effectType = EffectType.Complex;
        // No caller is attached, so the hit arrives without an attacking agent.
        info.caller = null;
        info.useDamagedFlash  = true;
        info.effectID = 0;
        info.point = target.transform.position;
        target.OnDamage(info);
    }
}
