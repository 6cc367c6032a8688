/*
 * Timed effect that deals periodic damage. StartAffect stores the skill and the target and enables
 * ticking. UpdateEffect, which runs only while the base duration lasts, calls Affact once per
 * interval of real time. ReleaseEffect stops ticking before the component is destroyed.
 */
using UnityEngine;

public class DOT : BaseGameEffect
{
	[SerializeField]
	protected float m_interval;
	
	bool m_enableAffact;
	float m_lastAffactTime;

	BaseSkill m_ownSkill;
	protected BaseCombatAgent m_target;
	
	int m_DOT_Percent;

	public float interval {
		set {
			m_interval = value;
		}
	}
	
	public int DOT_Percent {
		set {
			m_DOT_Percent = value;
		}
	}

	public override void Init(GameEffectManager gameEffectManager)
	{
		base.Init(gameEffectManager);
		
		types.Add(GameEffectType.DOT);
	}

	public virtual void StartAffect(BaseSkill ownSkill, BaseCombatAgent target)
	{
		m_ownSkill = ownSkill;
		m_target = target;
		
		// The first tick comes one full interval after the start, not immediately.
		m_lastAffactTime = Time.realtimeSinceStartup;
		m_enableAffact = true;
	}
	
	public virtual void StopAffact()
	{
		m_enableAffact = false;
	}
	
	protected override void UpdateEffect()
	{
		if (m_enableAffact == false)
			return;
		
		float playTime = Time.realtimeSinceStartup;
		
		if (playTime - m_lastAffactTime < m_interval)
			return;
		
		Affact();
		
		m_lastAffactTime = playTime;
	}
	
	public override void ReleaseEffect()
	{
		StopAffact();
		
		base.ReleaseEffect();
	}
	
	protected virtual void Affact()
	{
		bool sndplay = false;
		// The target works out the tick's damage from the skill and the DOT percent.
		m_target.OnDOT_Damage(m_ownSkill, m_DOT_Percent, ref sndplay);
	}
}
