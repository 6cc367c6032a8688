/*
 * Adds skill data to the base processor. The constructor copies the skill's damage formula, level,
 * damage parameters, damage effect type, first animation effect path, effect rotation and sound,
 * plus the volume of the owner's first weapon. RunAniEffect spawns the animation effect at a point
 * and plays the sound there.
 */
using UnityEngine;

// 스킬의 타격 처리 시 일어나는 이펙트 처리 부분을 직접 처리합니다.
// 이펙트는 타격 대미지와 이펙트를 표시하는 처리로 되어 있습니다.

public class GameSkillEffectProcessor : GameEffectProcessor
{
	protected SkillDamageFormula m_damageFormula;
	protected int m_skillLevel = 1;
	protected float m_Damage_Param1 = 1.0f;
	protected float m_Damage_Param2 = 1.0f;
	
	protected string m_effectPath;
	protected EffectType m_effectType = EffectType.None;
	protected Quaternion m_effectrot = Quaternion.identity;
	
	AudioClip m_soundFx;
	protected float m_damageSndVolume;

	public GameSkillEffectProcessor(BaseSkill ownerSkill) : base(ownerSkill.ownerChar)
	{
		m_damageFormula = ownerSkill.damageFormula;
		m_skillLevel = ownerSkill.level;
		m_Damage_Param1 = ownerSkill.Damage_Param1;
		m_Damage_Param2 = ownerSkill.Damage_Param2;
		m_effectType = ownerSkill.damageEffectType;
		// Only the first path is used, so aniEffectPaths needs at least one entry.
		m_effectPath = ownerSkill.aniEffectPaths[0];
		m_effectrot = ownerSkill.GetEffectRotate();
		
		m_soundFx = ownerSkill.soundFx;
		m_damageSndVolume = ownerSkill.ownerChar.GetWeapon(0).soundVolume;
	}

	public void RunAniEffect(string name, Vector3 effectPoint, Quaternion effectrot)
	{
		AniEffect.Generate(effectPoint, effectrot, m_effectPath);
		
		if (m_soundFx)
		{
			AudioSource source = SoundManager.Instance.PlayAudioClip(m_soundFx, effectPoint);
			// The sound source is moved under the SoundManager and named after the caller, so it
			// is not tied to the effect object.
			source.transform.parent = SoundManager.Instance.transform;
			source.name = name + "'sSound";
		}
	}
}
