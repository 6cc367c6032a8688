/*
 * Coin pickup that is lobbed to a target point on spawn and can only be collected after landing.
 * Touching it credits its value to the mission's leaf count, shows a coin effect and destroys it.
 * An uncollected coin is destroyed once its lifetime has passed.
 */
using UnityEngine;

public class DropCoinTrigger : BaseContectTrigger
{
	const float c_soundRandomPitchRange = 0.1f;

	//생산 시간
	private float m_throwTime;

	[SerializeField]
	protected int m_coinValue = 0;

	[SerializeField]
	protected float m_lobHeight = 2.5f;

	[SerializeField]
	protected float m_lobTime = 0.5f;

	[SerializeField]
	private float m_lifeTime = 30.0f;

	[SerializeField]
	private iTween.EaseType m_throwUpEsingType = iTween.EaseType.easeInOutCirc;

	[SerializeField]
	private iTween.EaseType m_throwDownEsingType = iTween.EaseType.easeOutBounce;

	[SerializeField]
	private GameObject m_subGO;

	[SerializeField]
	private CoinMagnetHelper m_magnetHelper;

	public override void UpdateTrigger()
	{
		base.UpdateTrigger();

		if (!collider.enabled)
		{
			return;
		}

		// Uses real time, so timescale changes do not stretch the lifetime. For example, a coin
		// thrown at 100 s with a 30 s lifetime is removed after 130 s.
		if (Time.realtimeSinceStartup > m_throwTime + m_lifeTime)
		{
			Destroy(gameObject);
		}
	}

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.DropCoin;
		base.Initialize();
		ResetShader();
	}

	public void DoThrow(Vector3 targetPosition)
	{
		// The arc and the travel run together. The visual child rises over half of m_lobTime, then
		// EndThrowUp brings it down over the other half, while the root moves linearly to the
		// target over the full m_lobTime. With the defaults, that is 0.25 s up and 0.25 s down
		// during a 0.5 s move.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", m_lobHeight, "time", m_lobTime / 2.0f, "easetype", m_throwUpEsingType, "onUpdate", "ThrowUpProccessing", "onComplete", "EndThrowUp"));
		iTween.MoveTo(gameObject, iTween.Hash("position", targetPosition, "time", m_lobTime, "easeType", iTween.EaseType.linear, "onComplete", "EnableCollider"));

		// The collider stays off while the coin is in flight. EnableCollider turns it back on when
		// the move completes, which also starts the lifetime check.
		collider.enabled = false;
		m_throwTime = Time.realtimeSinceStartup;
	}

	protected void EndThrowUp()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", m_lobHeight, "to", 0.0f, "time", m_lobTime / 2.0f, "easetype", m_throwDownEsingType, "onupdate", "ThrowDownProccessing"));
	}

	protected void ThrowUpProccessing(float p)
	{
		Vector3 pos = m_subGO.transform.localPosition;
		pos.y = p;
		m_subGO.transform.localPosition = pos;
	}

	protected void ThrowDownProccessing(float p)
	{
		Vector3 pos = m_subGO.transform.localPosition;
		pos.y = p;
		m_subGO.transform.localPosition = pos;
	}

	public override void FireTrigger()
	{
		base.FireTrigger();

		MissionSceneMain mission = SystemManager.Instance.missionSceneMain;
		mission.AddDropLeaf(m_coinValue);
		EffectManager.Instance.CreateCoinEffect(transform.position, m_coinValue, 0);

		Destroy(gameObject);
	}

	/// <summary>
	/// Runs when the move to the target finishes. It makes the coin collectable, plays its landing
	/// clip with a small random pitch, and hands the coin to the magnet helper if one is set.
	/// </summary>
	protected virtual void EnableCollider()
	{
		collider.enabled = true;
		audio.enabled = true;
		SoundManager.Instance.PlayAudioClip(audio.clip, Vector3.zero, audio.volume, 0.0f, c_soundRandomPitchRange);

		if (m_magnetHelper)
		{
			m_magnetHelper.Activate(this);
		}
	}

	public void AutoGetActivateTrigger()
	{
		FireTrigger();
	}
}
