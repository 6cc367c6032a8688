/*
 * Gives a living character a damage barrier for immuneTime seconds. The first call adds the
 * component and pushes a barrier, a repeat call only restarts the timer, and release pops the
 * barrier.
 */
using UnityEngine;

public class DamageImmuneEffect : BaseGameEffect
{
	public static float immuneTime = 5.0f;
	
	BaseCharInfo m_charInfo;

	public static void Affect(BaseCharInfo target)
	{
		if( !target.alive )
			return ;
		
		DamageImmuneEffect effect = target.GetComponent<DamageImmuneEffect>();
		
		if( effect )
		{
			effect.ResetTime();
		} else
		{
			effect = target.gameObject.AddComponent<DamageImmuneEffect>();
			effect.Init(target);
		}
	}

	public void Init(BaseCharInfo charInfo)
	{
		m_charInfo = charInfo;

		if( !charInfo.alive )
			return ;

		// This is set before base.Init, which copies it into the remaining time and uses it as the
		// duration.
		m_effectTime = immuneTime;
		
		base.Init(charInfo.reactor.gameEffectManager);
		
		types.Add(GameEffectType.IMMUNE);
		
		m_charInfo.m_combatAgent.PushBarrier();
	}

	public override void ReleaseEffect()
	{
		m_charInfo.m_combatAgent.PopBarrier();
		
		base.ReleaseEffect();
	}
}
