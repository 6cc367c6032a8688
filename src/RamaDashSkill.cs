/*
 * A dash that hits several times at evenly spaced frames, knocking back and stunning. Connect
 * registers m_hitCount callbacks across the move window. Each callback advances m_curHitCount,
 * which ApplyHit uses to choose what a hit does. RunSkill resets the effect counter, so at most
 * m_effectPlayCount complex effects play per run.
 */
using UnityEngine;
using System;

public class RamaDashSkill : MobDashSkill
{
	#region SerializeField Attribute
	[SerializeField]private float	m_stunTime = 3f;
	[SerializeField]private float	m_forceValue = 1.2f;
	[SerializeField]private float	m_forceTime = 0.2f;

	[SerializeField]private int		m_effectPlayCount = 1;
	#endregion SerializeField Attribute

	#region Normal Attribute
	private int m_curEffectPlay = 0;
	#endregion Normal Attribute
	
	public override void Connect(BaseCharInfo owner)
	{
		base.Connect(owner);

		AnimationEventConnector connector = owner.GetComponentInChildren ( typeof(AnimationEventConnector) ) as AnimationEventConnector;
		int nowFrame = 0;
		// Spreads the hits over the window, each one frame early: start 10, end 30 and three hits
		// give a step of 10 and frames 9, 19 and 29.
		int frameAdder = (int)(moveFrameCount / (m_hitCount - 1));

		for(int i = 0; i < m_hitCount; ++i)
		{
			nowFrame = m_moveStartFrame +  frameAdder * i - 1; // 한프레임 전에 호출하는 개념으로...
			connector.RegistSkillCB(GetInstanceID(), this, aniID, nowFrame);
		}
	}

	public override float RunSkill()
	{
		m_curEffectPlay = 0;
		return base.RunSkill ();
	}

	#region Event
	protected override void ApplyHit(BaseCombatAgent target, int damage)
	{
		if(null == target) return;

		base.ApplyHit(target, damage);

		// 타격 대상을 넉백시킨다.
		if(1 == m_curHitCount)
		{
			ApplyKnockback(target, m_forceValue, m_forceTime);
			ApplyStun(target, m_stunTime);
		}
		else if(m_curHitCount < m_hitCount - 1)
		{
			ApplyKnockback(target, m_forceValue, m_forceTime);
		}
		else
		{
			ownerChar.Look(target.transform.position);
			ApplyStun(target, m_stunTime);
			ApplyKnockback(target, m_forceValue, m_forceTime);
		}
	}
	#endregion Event

	#region Connector Event
	public override void OnSkillCB()
	{
		// 공격 드라던트...
		m_curHitCount++;
		// The count wraps to 0 only after it passes m_hitCount.
		if(m_curHitCount > m_hitCount)
		{
			m_curHitCount = 0;
		}
	}

	public override void RunComlexEffect()
	{
		if(m_curEffectPlay >= m_effectPlayCount) return;

		Vector3 pos = GetEffectPoint();
		Quaternion rot = GetEffectRotate();
		GameObject effect = ComplexEffect.Generate(pos, rot, m_aniEffectPaths[0], false ,false);
		effect.transform.parent = ownerChar.transform;
		m_curEffectPlay++;
	}
	#endregion Connector Event
}
