/*
 * Drives Time.timeScale along an attack/release curve for slow-motion effects. Do stops any
 * running curve and starts UpdateTimeScale. That coroutine eases the scale from 1 to the target
 * over the attack time, then back to 1 over the release time. Timing uses real time, so the
 * slowdown does not stretch its own length. The preset methods supply constants: monster and
 * damage presets do nothing while a curve runs, but player death always replaces it. OnDisable
 * restores normal speed if a curve is cut off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 특정 상황에서 자동으로 타임스케일을 시행한다.
/// </summary>
public class AutoTimeScale : MonoBehaviour
{
	const float c_deathSlowAmount = 0.15f;
	const float c_deathSlowAttack = 0.01f;
	const float c_deathSlowRelease = 2.0f;
	const float c_deathSlowPower = 2.5f;

	const float c_mobDeathSlowAmount = 0.01f;
	const float c_mobDeathSlowAttack_Cat = 0.08f;
	const float c_mobDeathSlowRelease_Cat = 0.12f;
	const float c_mobDeathSlowPower_Cat = 4.0f;

	const float c_mobDeathSlowAttack_Bear = 0.06f;
	const float c_mobDeathSlowRelease_Bear = 0.14f;
	const float c_mobDeathSlowPower_Bear = 4.0f;

	const float c_mobDeathSlowAttack_Chipmunk = 0.05f;
	const float c_mobDeathSlowRelease_Chipmunk = 0.15f;
	const float c_mobDeathSlowPower_Chipmunk = 6.0f;


	const float c_damageSlowHPRatio = 0.4f;
	const float c_damageSlowAmount = 0.01f;
	const float c_damageSlowAttack = 0.08f;
	const float c_damageSlowRelease = 0.35f;
	const float c_damageSlowPower = 3.0f;



	float m_targetScale;
	float m_attackTime;
	float m_releaseTime;
	float m_power;

	bool m_isRunning = false;

	public bool isRunning
	{
		get { return m_isRunning; }
	}

	/// <summary>
	/// pow shapes both phases as ratio^pow. For example, pow 4 at half the attack time gives only
	/// 0.0625 of the way to the target.
	/// </summary>
	public void Do(float targetScale, float attack, float release, float pow = 1.0f)
	{
		// Any running curve is cut off here, and the new one restarts from scale 1.
		StopAllCoroutines();
		m_targetScale = targetScale;
		m_attackTime = attack;
		m_releaseTime = release;
		m_power = pow;
		StartCoroutine("UpdateTimeScale");
	}

	IEnumerator UpdateTimeScale()
	{
		m_isRunning = true;

		// realtimeSinceStartup ignores timeScale, so attack and release are wall-clock seconds
		// even while the game is slowed.
		float startTime = Time.realtimeSinceStartup;
		float attackEndTime = startTime + m_attackTime;
		float releaseEndTime = attackEndTime + m_releaseTime;

		while( Time.realtimeSinceStartup < attackEndTime )
		{
			float timeRatio = (Time.realtimeSinceStartup - startTime) / m_attackTime;
			// Example with the damage preset (target 0.01, attack 0.08, pow 3): at 0.04 s the
			// ratio is 0.5 and 0.5^3 = 0.125, so the scale is 1 - 0.99*0.125 ≈ 0.876.
			Time.timeScale = Mathf.Lerp(1.0f, m_targetScale, Mathf.Pow(timeRatio, m_power) );
			yield return null;
		}

		// Snaps to the exact target because the last loop frame can stop short of it.
		Time.timeScale = m_targetScale;

		while( Time.realtimeSinceStartup < releaseEndTime )
		{
			float timeRatio = (Time.realtimeSinceStartup - attackEndTime) / m_releaseTime;
			// With pow above 1, the scale stays near the target for most of the release and climbs
			// back late.
			Time.timeScale = Mathf.Lerp(m_targetScale, 1.0f, Mathf.Pow(timeRatio, m_power));
			yield return null;
		}

		// Reached only if the coroutine runs to the end. If the object is deactivated mid-curve,
		// OnDisable restores the scale.
		Time.timeScale = 1.0f;
		m_isRunning = false;
	}

	void OnDisable()
	{
		if( m_isRunning )
		{
			Time.timeScale = 1.0f;
			m_isRunning = false;
		}
	}

	// 바람돌이 사망시 스로우 모션
	public void DoDeathSlowdown()
	{
		Do(c_deathSlowAmount, c_deathSlowAttack, c_deathSlowRelease, c_deathSlowPower);
	}

	// 몬스터 사망시 슬로우 모션
	public void DoMonsterDeathSlowdown(PC_JOB job)
	{
		// A monster death never interrupts a curve that is already running.
		if( !isRunning )
		{
			float attack = 0.0f;
			float release = 0.0f;
			float power = 0.0f;

			// BEE, CAT and any other job share the cat constants.
			switch( job )
			{
				case PC_JOB.BEAR:
					attack = c_mobDeathSlowAttack_Bear;
					release = c_mobDeathSlowRelease_Bear; 
					power = c_mobDeathSlowPower_Bear;
					break;
				case PC_JOB.CHIPMUNK:
					attack = c_mobDeathSlowAttack_Chipmunk;
					release = c_mobDeathSlowRelease_Chipmunk; 
					power = c_mobDeathSlowPower_Chipmunk;
					break;
				case PC_JOB.BEE:
				case PC_JOB.CAT:
				default:
					attack = c_mobDeathSlowAttack_Cat;
					release = c_mobDeathSlowRelease_Cat; 
					power = c_mobDeathSlowPower_Cat;
					break;
			}
			

			
			Do(c_mobDeathSlowAmount, attack, release, power);
		}
	}

	public void DoDamageSlowdown(float curHP, float damage)
	{
		// Example: curHP 100 and damage 50 give 0.5, which triggers; damage 30 gives 0.3, which
		// does not; damage 100 gives 1, which is excluded as a lethal hit.
		float hpRatio = (float)damage / (float)curHP;

		if( !isRunning && hpRatio >= c_damageSlowHPRatio && hpRatio < 1 )
		{
			Do(c_damageSlowAmount, c_damageSlowAttack, c_damageSlowRelease, c_damageSlowPower);
		}
	}
}
