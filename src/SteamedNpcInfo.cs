/*
 * When its base model changes, this NPC spawns a GUNBATH complex effect and plays its explode clip
 * at its own position. After the base change it destroys its listed effect objects and clears the
 * list. On death it plays the Die sound type instead of the base die sound.
 */
using UnityEngine;

public class SteamedNpcInfo : NpcInfo {
	
	[SerializeField]
	GameObject[]				m_baseModelEffects;
	[SerializeField]
	AudioClip					m_explodeAudio;
	
	public override void ChangeBaseModel(int i)
	{
		EffectManager.Instance.CreateComplexEffect(transform.position, EffectManager.COMPLEX_EFFECT_TYPE.GUNBATH);
		
		SoundManager.Instance.PlayAudioClip(m_explodeAudio, transform.position, 1.0f, 0.0f, 0.0f);
		
		base.ChangeBaseModel(i);
		
		if (m_baseModelEffects != null)
		foreach (GameObject e in m_baseModelEffects)
		{
			GameObject.Destroy(e);
		}
		
		// Clearing the array makes any later model change skip the destroy loop.
		m_baseModelEffects = null;
	}
	
	protected override void PlayDieSound()
	{
		soundMgr.PlaySound(EnumCharSoundType.Die);
	}
}
