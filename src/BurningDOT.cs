/*
 * A DOT that also spawns a burning visual on the target's backbone bone when it starts. When it
 * stops, it detaches and destroys that visual, while the base class deals the periodic damage.
 */
using UnityEngine;

// 불타는 DOT 이펙트
public class BurningDOT : DOT
{
	string m_burningEffectPath = null;
	GameObject m_burningEffectGO; // 인스턴스화 된 불타는 이펙트

	public string burningEffectPath {
		set {
			m_burningEffectPath = value;
		}
	}

	public override void Init(GameEffectManager gameEffectManager)
	{
		base.Init(gameEffectManager);
	}

	public override void StartAffect(BaseSkill ownSkill, BaseCombatAgent target)
	{
		base.StartAffect(ownSkill, target);
		// 불타는 이펙트 객체 생성
		Animation targetAnimation = target.m_CharInfo.actorCtrler.aniStateController.aniHandler.aniHandle;
		// The bone is found by name under the animation's transform; the visual takes its position
		// from this bone and is parented to it, so it follows the bone's motion.
		Transform boneTransform = targetAnimation.transform.Find(Find_char_bone_names.Bone_String[(int)Find_char_bone_names.Bone_Names.BACKBONE]);
		Vector3 pos = boneTransform.position;
		Quaternion quat = target.m_CharInfo.transform.rotation;
		
		// The visual is created at most once per component, so a repeat StartAffect only reparents
		// the existing instance.
		if( m_burningEffectGO == null )
			m_burningEffectGO = ComplexEffect.Generate(pos, quat, m_burningEffectPath);
		m_burningEffectGO.transform.parent = boneTransform;
	}


	public override void StopAffact()
	{
		// 본에서 이펙트를 떼어냅니다.
		m_burningEffectGO.transform.parent = null;
		// 이펙트를 파괴합니다.
		Destroy(m_burningEffectGO);
		base.StopAffact();
	}
}
