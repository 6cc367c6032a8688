/*
 * A heavy strike that shows a casting effect at the owner when the skill starts, then stuns and
 * knocks back each target that survives a hit. Cancelling the skill destroys the casting effect.
 */
using UnityEngine;
using System;

public class PowerSmash : MobBaseSkill
{
	#region SerializeField Attribute
	[SerializeField]float m_stunTime = 4f;
	#endregion SerializeField Attribute

	#region Normal Attribute
	private GameObject m_effect = null;
	#endregion Normal Attribute

	public override void OnSkillStart()
	{
		// 캐스팅 이펙트 생성.
		Vector3 pos = this.ownerChar.transform.position;
		Quaternion rotate = this.ownerChar.transform.rotation;
		// Uses the first entry of m_aniEffectPaths, so at least one path must be configured.
		m_effect = ComplexEffect.Generate(pos,rotate,m_aniEffectPaths[0],false,false);

		// 현재 보스몹의 스케일을 이펙트에 적용시킨다.
		Vector3 scale = this.ownerChar.transform.localScale;
		m_effect.transform.localScale = scale;
	}

	#region Event
	// 타격시 스턴에 빠지게 한다.
	protected override void ApplyHit(BaseCombatAgent target, int damage)
	{
		if(null == target) return;

		base.ApplyHit(target, damage);

		// Targets killed by the hit get neither stun nor knockback.
		if(false == target.m_CharInfo.alive) return;

		// 타격 대상을 넉백시킨다.
		ApplyStun(target, m_stunTime);
		ApplyKnockback(target, damage, true);
	}
	#endregion

	// 캔슬 스킬..
	public override bool CancelSkill(bool skillPop = true)
	{
		if(false == base.CancelSkill(skillPop)) return false;

		GameObject.DestroyObject ( m_effect );
		m_effect = null;

		return true;
	}
}
