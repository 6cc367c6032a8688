/*
 * A charging chop: at start it knocks back the current target, attaches a step walk at
 * m_moveSpeed, registers an effect callback for each configured frame and enables the barrier of
 * its box bound, which OnSkillEnd disables again. The damage zone is a prefab loaded from the
 * bundle in package mode or from a file otherwise. It is attached to the given transform and sized
 * as a box reaching m_range beyond the owner's radius. Hits knock back by their damage.
 */
using UnityEngine;
using System;

public class SteamPsychoChop : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField] private float		m_moveSpeed = 2.0f;
	[SerializeField] private float		m_boundWidth = 2.2f;
	[SerializeField] protected int[]	m_effectStartFrames;
	#endregion SerializeField Attribute

	public override void OnSkillStart()
	{
		BaseCombatAgent target = ownerChar.m_combatAgent.target;
		ApplyKnockback(target, 4, true);

		AttachOwnerStepWalk(m_moveSpeed);

		AnimationEventConnector connector = ownerChar.GetComponentInChildren (typeof(AnimationEventConnector)) as AnimationEventConnector;
		int skillID = GetInstanceID();

		foreach(int effectStartFrame in m_effectStartFrames)
		{
			connector.RegistSkillCB(skillID, this, this.aniID, effectStartFrame);
		}

		// The cast requires the bound to be a BarrierBoxBound; AttactchDamageZone stores the
		// prefab's BoxBoundCheck here, so that component has to be one.
		BarrierBoxBound boxBound = (BarrierBoxBound)m_skillBound;
		boxBound.barrier.enabled = true;
	}

	#region Event
	protected override void ApplyHit(BaseCombatAgent target, int damage)
	{
		if(null == target) return;

		base.ApplyHit(target, damage);

		// 타격 대상을 넉백시킨다.
		ApplyKnockback(target, damage, true);
	}
	#endregion

	protected override void AttactchDamageZone(Transform parentTrans)
	{
		if(string.IsNullOrEmpty(m_damageZonePath)) return;

		GameObject damageZone = null;

		string path = m_damageZonePath;
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
		if(bundleLoadSystem.packageMode)
		{
			FileSystemUtil.MakeBundleGameObjPath(ref path);
			damageZone = bundleLoadSystem.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path );
		}
		else
			damageZone = (GameObject)FileSystemUtil.Load(m_damageZonePath);

		// The instance is named after this skill and, as a child of parentTrans, follows that
		// transform.
		m_damageZoneInstance = (GameObject)GameObject.Instantiate(damageZone);
		m_damageZoneInstance.name = this.name + "'s " + m_damageZoneInstance.name;
		m_damageZoneInstance.transform.position = parentTrans.position;
		m_damageZoneInstance.transform.rotation = parentTrans.rotation;
		m_damageZoneInstance.transform.parent = parentTrans;

		BoxBoundCheck boxBoundChk = m_damageZoneInstance.GetComponent<BoxBoundCheck>();
		// The length reaches from the owner's centre to m_range beyond its edge; e.g. range 3 and
		// radius 0.5 give 3.5, with width m_boundWidth.
		boxBoundChk.m_range = m_range + ownerChar.actorCollider.GetRadius(null);
		boxBoundChk.m_width = m_boundWidth;
		boxBoundChk.AdjustVolume();

		m_skillBound = boxBoundChk;

		damageZone = null;
	}

	#region Connector Event
	public override void OnSkillCB()
	{
		Vector3 pos = Vector3.one;
		Quaternion qut = Quaternion.identity;

		// The effect is reparented and its local transform reset, so it sits on the owner's
		// origin.
		GameObject effect = ComplexEffect.Generate(pos, qut, m_aniEffectPaths[0], false, false);
		effect.transform.parent = this.ownerChar.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localPosition = Vector3.zero;
	}
	#endregion Connector Event

	public override void OnSkillEnd()
	{
		base.OnSkillEnd();

		BarrierBoxBound boxBound = (BarrierBoxBound)m_skillBound;
		boxBound.barrier.enabled = false;
	}
}
