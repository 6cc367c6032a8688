/*
 * Interval-driven zone. StartAffect enables the zone and records the time. UpdateAffact, each time
 * it is called, fires Affact at most once per m_interval seconds of real time. SearchTarget fills
 * a target set from the bound according to the zone's target type.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ContinuousZone : BaseEffectZone
{
    [SerializeField]
	protected float m_interval;
	[SerializeField]
	protected float m_affectAmount;

	protected BaseCombatAgent m_owner;

	bool m_enableAffact;
	float m_lastAffactTime;

	public BaseCombatAgent owner {
		set {
			m_owner = value;
		}
	}

	public void StartAffect()
	{
		m_lastAffactTime = Time.realtimeSinceStartup;
		m_enableAffact = true;
	}

	public void StopAffact()
	{
		m_enableAffact = false;
	}

    // 큰 틀은 고정. 실제 내부 구조는 타입별로.
    public override void UpdateAffact()
	{
		if (m_enableAffact == false)
			return;
		
		float playTime = Time.realtimeSinceStartup;
		
		// Example: with an interval of 1 and a last tick at 5.0, a call at 5.6 is skipped and a
		// call at 6.1 fires. The next tick is then counted from 6.1, so time past the interval is
		// not carried over.
		if (playTime - m_lastAffactTime < m_interval)
			return;
		
		Affact();
		
		m_lastAffactTime = playTime;
	}

    protected virtual void Affact()
	{

	}
	
	protected void SearchTarget(ref HashSet<BaseCombatAgent> targetList)
	{
		// Only userFriendlyOnly adds targets; every other type leaves the set as the caller passed
		// it.
		switch (targetType)
		{
		case AffectTargetType.userOnly :
			break;
			
		case AffectTargetType.userFriendlyOnly :
			CombatManager.GetTargetListUserFriendly(m_owner, ref targetList, affecfftBound); 
			break;
			
		case AffectTargetType.enumyOne :
			break;
			
		case AffectTargetType.enemyFriendlyOnly:

			break;
			
		case AffectTargetType.all :
			break;
		}
	}
}
