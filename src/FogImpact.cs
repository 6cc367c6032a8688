using System.Collections;
using UnityEngine;

/// <summary>
/// Only one fog effect plays at a time, since each new call cancels the running one and starts from
/// the current fog.
/// </summary>
public class FogImpact : MonoBehaviour {
	const float c_damageImpactStartRatio = 0.07f;	// 피해 효과 시작 비율 (HP 최대치의 7% 초과시에만 피해 효과 적용)
	const float c_damageImpactAmountBase = 2.0f;	// 피해 효과로 나타나는 Fog 거리 변화 양
	const float c_damageImpactAmountFull = 68.0f;	// 피해 효과로 나타나는 Fog 거리 변화 양
	const float c_damageImpactAttack = 0.03f;		// 피해 효과로 Fog가 짙어지는 시간
	const float c_damageImpactReleaseBase = 0.08f;	// 피해 효과로 Fog가 옅어지는 시간
	const float c_damageImpactReleaseFull = 0.95f;	// 피해 효과로 Fog가 옅어지는 시간
	const float c_damageImpactPower = 1.4f;			// 피해 효과 변화중 used with Mathf.Pow(x, y) - 높으면 빠른 변화 후 천천한 변화

	const float c_criticalImpactAttack = 0.01f;		// 치명타 효과로 Fog가 짙어지는 시간
	const float c_criticalImpactRelease = 0.028f;	// 치명타 효과로 Fog가 옅어지는 시간
	const float c_criticalImpactAmount = 50.0f;		// 치명타 효과로 나타나는 Fog 거리 변화 양
	const float c_criticalImpactPower = 1.5f;		// 치명타 효과 변화중 used with Mathf.Pow(x, y) - 높으면 빠른 변화 후 천천한 변화
	
	const float c_healingImpactAttack = 0.35f;		// 회복 효과로 Fog가 짙어지는 시간
	const float c_healingImpactRelease = 0.95f;		// 회복 효과로 Fog가 옅어지는 시간
	const float c_healingImpactAmount = 10.0f;		// 회복 효과로 나타나는 Fog 거리 변화 양
	const float c_healingImpactPower = 0.6f;		// 회복 효과 변화중 used with Mathf.Pow(x, y) - 높으면 빠른 변화 후 천천한 변화
	
	static readonly Color c_damageImpactColor = Color.red;
	static readonly Color c_criticalImpactColor = Color.white;
	static readonly Color c_healingImpactColorHP = Color.green;
	static readonly Color c_healingImpactColorMP = Color.blue;
	static readonly Color c_healingImpactColorBoth = Color.yellow;

	bool m_init = false;
	Color m_origColor;
	float m_origFogStart;
	bool m_origFogState;

	Color m_startColor;
	float m_startFogStart;
	Color m_targetColor;
	float m_targetFogStart;
	float m_attackTime;
	float m_releaseTime;
	float m_power;

	bool m_isRunning;
	public bool isRunning					{ get { return m_isRunning; } }

	/// <summary>
	/// Captures the scene's own fog once; every effect releases back to these values, not to the
	/// fog at call time.
	/// </summary>
	void Start () {
		// 초기 상태 저장
		m_origColor = RenderSettings.fogColor;
		m_origFogStart = RenderSettings.fogStartDistance;
		m_origFogState = RenderSettings.fog;
		m_init = true;
	}

	/// <summary>
	/// Lets Do run before Start has been called, so the original fog is still recorded first.
	/// </summary>
	void CheckInit() {
		// Start 예외 처리
		if(!m_init) {
			Start();
		}
	}

	public void Do(Color targetColor, float impactAmount, float attack, float release, float pow = 1.0f) {
		// 예외 처리
		CheckInit();

		// 현재 코루틴 중지
		StopAllCoroutines();

		// 시작과 끝 색상 저장
		m_startColor = RenderSettings.fogColor;
		m_startFogStart = RenderSettings.fogStartDistance;
		m_targetColor = targetColor;
		// Lowering the fog start distance pulls fog toward the camera; a larger amount gives a
		// stronger flash.
		m_targetFogStart = m_startFogStart - impactAmount;

		// 필요한 변수 저장
		m_attackTime = attack;
		m_releaseTime = release;
		m_power = pow;

		// 코루틴 시작
		StartCoroutine("UpdateFogImpact");
	}

	/// <summary>
	/// Uses real time, so the effect keeps its length when Time.timeScale is slowed or zero.
	/// </summary>
	IEnumerator UpdateFogImpact() {
		// 코루틴 실행 중
		m_isRunning = true;
		RenderSettings.fog = true;

		// 시간 세팅
		float startTime = Time.realtimeSinceStartup;
		float attackEndTime = startTime + m_attackTime;
		float releaseEndTime = attackEndTime + m_releaseTime;

		// A zero attack time skips this loop, so the target values below are set at once with no
		// division by zero.
		while (Time.realtimeSinceStartup < attackEndTime) {
			// time ratio
			float timeRatio = (Time.realtimeSinceStartup - startTime) / m_attackTime;
			float t = Mathf.Pow(timeRatio, m_power);

			// 색상, FogDistance 변경
			RenderSettings.fogColor = Color.Lerp(m_startColor, m_targetColor, t);
			RenderSettings.fogStartDistance = Mathf.Lerp(m_startFogStart, m_targetFogStart, t);

			// 한 프레임 대기
			yield return null;
		}

		// 색상, FogDistance 지정
		RenderSettings.fogColor = m_targetColor;
		RenderSettings.fogStartDistance = m_targetFogStart;

		// The release eases from the target back to the original fog captured in Start, not to the
		// start values of this call.
		while (Time.realtimeSinceStartup < releaseEndTime) {
			// time ratio
			float timeRatio = (Time.realtimeSinceStartup - attackEndTime) / m_releaseTime;
			float t = Mathf.Pow(timeRatio, m_power);
			RenderSettings.fogColor = Color.Lerp(m_targetColor, m_origColor, t);
			RenderSettings.fogStartDistance = Mathf.Lerp(m_targetFogStart, m_origFogStart, t);
			
			// 한 프레임 대기
			yield return null;
		}

		// 색상, FogDistance 지정
		RenderSettings.fogColor = m_origColor;
		RenderSettings.fogStartDistance = m_origFogStart;

		// 코루틴 완료
		m_isRunning = false;
		// Fog is forced on during the effect and only restored here, so a stopped coroutine can
		// leave it on.
		RenderSettings.fog = m_origFogState;
	}

	/**
		public methods
	*/	

	/// <summary>
	/// 피해 받았을 때 실행
	/// </summary>
	/// <param name="curHP"></param>
	/// <param name="damage"></param>
	public void DoDamageImpact(float curHP, float damage) {
		// 피해량 Ratio 값 구하기
		float ratio = Mathf.Min(damage/curHP, 1.0f);

		// 피해 효과 시작
		if(ratio > c_damageImpactStartRatio) {
			// Example: ratio 0.5 gives 2 + 68 * 0.5^1.4, about 27.8 units closer fog, with a
			// release of 0.08 + 0.95 * 0.5 = 0.555 s.
			float effectAmount = c_damageImpactAmountBase + Mathf.Lerp(0, c_damageImpactAmountFull, Mathf.Pow(ratio, c_damageImpactPower));
			float effectRelease = c_damageImpactReleaseBase + c_damageImpactReleaseFull * ratio;
			Do(c_damageImpactColor, effectAmount, c_damageImpactAttack, effectRelease, c_damageImpactPower);
		}
	}

	/// <summary>
	/// 치명타 맞았을 때 실행
	/// </summary>
	public void DoCriticalDamageImpact() {
		Do(c_criticalImpactColor, c_criticalImpactAmount, c_criticalImpactAttack, c_criticalImpactRelease, c_criticalImpactPower);
	}

	/// <summary>
	/// 회복 되었을 때 실행
	/// </summary>
	/// <param name="type"></param>
	public void DoHealingImpact(HealingFogImpactType type) {
		// 회복 타입에 따라 회복 색상 결정
		Color healColor = Color.white;
		// An unmatched type keeps the white default colour.
		switch(type) {
		case HealingFogImpactType.HP:   healColor = c_healingImpactColorHP;   break;
		case HealingFogImpactType.MP:   healColor = c_healingImpactColorMP;   break;
		case HealingFogImpactType.Both: healColor = c_healingImpactColorBoth; break;
		}
		Do(healColor, c_healingImpactAmount, c_healingImpactAttack, c_healingImpactRelease, c_healingImpactPower);
	}
}
