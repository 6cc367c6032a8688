/*
 * Makes a monster leap to a destination and affect what is around its landing point. On each skill
 * callback a JumpTracer on the owner is created once and reused, then launched toward the
 * destination. Its endFlyCB is DoAffect, so the affect runs when the flight ends. The destination
 * comes from targets in the skill bound, while the affected targets come from a range search using
 * m_damageRange.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MobJumpSkill : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField]protected float m_stunTime = 3f;
	[SerializeField]protected int	m_firstFrame = 25;
	[SerializeField]protected int	m_lastFrame = 30;
	[SerializeField]protected float m_jumpHeight = 1.0f;
	[SerializeField]protected float m_damageRange = 3f;
	#endregion SerializeField Attribute

	#region Normal Attribute
	protected JumpTracer m_jumpTracer = null;
	protected Vector3 m_destPos;
	HashSet<BaseCombatAgent> targetList_destPoint = new HashSet<BaseCombatAgent>();
	#endregion Normal Attribute
	
	public override void OnSkillCB()
	{
		if(null == m_jumpTracer)
		{
			m_jumpTracer = ((Component)m_ownerChar).gameObject.AddComponent<JumpTracer>();
			m_jumpTracer.charInfo = ownerChar;
			m_jumpTracer.sub = ((Component)ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle).gameObject;
			m_jumpTracer.startFrame = m_firstFrame;
			m_jumpTracer.endFrame = m_lastFrame;
			m_jumpTracer.endFlyCB = DoAffect;
			m_jumpTracer.lobHeightValue = m_jumpHeight;
		}

		m_destPos = GetDestPoint();

		// 기본 세팅.
		m_jumpTracer.StartFly(m_destPos);
	}

	private Vector3 GetDestPoint()
	{
		// The set is a reused field, so it is cleared before each search.
		targetList_destPoint.Clear();
		CombatManager.GetTargetListUserFriendly(ownerChar.m_combatAgent, ref targetList_destPoint, m_skillBound);

		Vector3 destPos = Vector3.zero;

		// With no target inside the skill bound, the leap goes forward up to m_range, cut short by
		// a raycast against the owner's navigation layer using the owner's radius.
		if(0 == targetList_destPoint.Count)
		{
			float radius = ownerChar.actorCollider.GetRadius(null);
			int charLayer = SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job);

			destPos = SystemUtil.IntersectForMove(m_ownerChar.transform.position, m_ownerChar.transform.forward, m_range, radius, Physics_CastType.RayCast, true, charLayer);
		}
		else
		{
			// Otherwise the owner lands on whichever target the set enumerates first; HashSet
			// order is not defined, so with several targets the choice is arbitrary.
			HashSet<BaseCombatAgent>.Enumerator itemator = targetList_destPoint.GetEnumerator();
			itemator.MoveNext();
			BaseCombatAgent target = itemator.Current;
			destPos = target.transform.position;
		}

		return destPos;
	}

	public override void GetAffectTarget(BaseCombatAgent skillOwner, ref HashSet<BaseCombatAgent> targetList)
	{
		CombatManager.GetTargetListUserFriendlyByRange(skillOwner, ref targetList, m_damageRange);
	}
}
