/*
 * At start this attack turns off auto-rotation in the attack state, stuns the current target,
 * attaches a step walk and registers a callback for each configured frame. Each callback spawns an
 * effect attached to the owner, and each hit stuns its target. On end, the attack state's
 * auto-rotation is restored to the value saved at start.
 */
using UnityEngine;
using System;

public class PsycoCrazy : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField]protected int[]	m_effectStartFrames;
	[SerializeField]private float	m_stunTime = 4f;
	#endregion SerializeField Attribute

	#region Normal Attribute
	/// <summary>
	/// Defaults to true, so if the skill starts outside the attack state, OnSkillEnd switches
	/// auto-rotation on.
	/// </summary>
	private bool m_beforeRotate = true;
	#endregion Normal Attribute

	public override void OnSkillStart()
	{
		ActorFSMState state = m_ownerChar.fsmAgent.GetCurState();
		if(ActorStateID.ATTACK == state.ID)
		{
			m_beforeRotate = ((CombatState)state).autoRotate;
			((CombatState)state).autoRotate = false;
		}

		BaseCombatAgent target = ownerChar.m_combatAgent.target;
		ApplyStun(target, m_stunTime);

		// This is the clip's length, so dividing m_range by it makes the owner cover m_range over
		// the animation; e.g. range 6 over a 2 s clip walks at 3 units per second.
		float aniSpeed = ownerChar.actorCtrler.aniStateController.GetAniLength(this.aniID);
		AttachOwnerStepWalk(m_range / aniSpeed);

		AnimationEventConnector connector = ownerChar.GetComponentInChildren (typeof(AnimationEventConnector)) as AnimationEventConnector;
		foreach(int effectStartFrame in m_effectStartFrames)
		{
			connector.RegistSkillCB(GetInstanceID(), this, this.aniID, effectStartFrame);
		}
	}

	#region Event
	protected override void ApplyHit(BaseCombatAgent target, int damage)
	{
		if(null == target) return;

		base.ApplyHit(target, damage);
		ApplyStun(target, m_stunTime);
	}
	#endregion Event

	#region Connector Event
	public override void RunComlexEffect()
	{
	}

	public override void OnSkillCB()
	{
		Vector3 pos = Vector3.one;
		Quaternion qut = Quaternion.identity;

		// The effect is parented and its local transform reset, so it sits on the owner's origin
		// whatever position it was generated at.
		GameObject effect = ComplexEffect.Generate(pos, qut, m_aniEffectPaths[0], false, false);
		effect.transform.parent = ownerChar.transform;
		effect.transform.localScale = Vector3.one;
		effect.transform.localRotation = Quaternion.identity;
		effect.transform.localPosition = Vector3.zero;
	}
	#endregion Connector Event

	public override void OnSkillEnd()
	{
		ActorFSMState state = m_ownerChar.fsmAgent.fsmSys.GetState(ActorStateID.ATTACK);
		((CombatState)state).autoRotate = m_beforeRotate;

		base.OnSkillEnd();
	}
}
