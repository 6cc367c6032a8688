/*
 * A ranged skill that collects targets around one point: the owner's current target if it has one,
 * otherwise the effect point. NPCs within m_effactableRange are scanned into the caller's set.
 * Shot only starts the affect phase, and GetDamagePoint raises a point by one unit on y.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetEffectedSkill : RangedSkill
{
	[SerializeField]
	protected float m_effactableRange = 3f;
	public virtual float effactableRange {
		get { return m_effactableRange; }
	}
	
	public override void GetTarget (BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList) {
		// 타겟 위치를 얻은 후 시전자와 NPC 와의 거리를 이용하여 NPC가 스킬 효과 범위내에 있는지 검사
		Vector3 targetPos = Vector3.zero;
		if(skillOwner.target) {
			targetPos = skillOwner.target.transform.position;
		} else {
			targetPos = GetEffectPoint();
		}

		// The scan adds into targetList, which this method does not clear, so the caller decides
		// what the set holds beforehand.
		SystemManager.Instance.characterSceneMain.npcMgr.ScanInRange(targetPos, m_effactableRange, targetList);

		//// 공격 대상 검사
		foreach (BaseCombatAgent nextAgent in targetList) {
			if (!ownerChar.CanAttackable(nextAgent.m_CharInfo.charIdentity)){
				DebugUtil.Log(ownerChar.name+" attack "+nextAgent.name);
			}
		}
	}

	public override void Shot (BaseCombatAgent caller, int attackType) {
		OnAffectStart();
	}

	/// <summary>
	/// Example: (2, 0, 5) becomes (2, 1, 5).
	/// </summary>
	public virtual Vector3 GetDamagePoint(Vector3 targetPoint){
		Vector3 notifyPoint = targetPoint;
		notifyPoint.y += 1.0f;

		return notifyPoint;
	}
}
