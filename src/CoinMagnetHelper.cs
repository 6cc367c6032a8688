/*
 * Pulls a pickup toward the user once the pickup is near. Init reads the coin_magnet flag once, so
 * the helper must already be present when the object wakes. Activate stores the trigger and starts
 * the pull. Updates run at most once per m_updateInterval seconds. After the pickup first comes
 * within range it keeps moving toward the user on every tick, and its step grows until its
 * collider contains the user's position, which fires the trigger.
 */
using UnityEngine;

public class CoinMagnetHelper : BaseHelperEffect 
{
	[SerializeField]
	private float m_startSpeed = 0.02f;
	
	[SerializeField]
	private float m_accelator = 0.05f;
	
	/// <summary>
	/// Seconds between movement ticks. The speed and acceleration are distances per tick, not per
	/// second.
	/// </summary>
	[SerializeField]
	private float m_updateInterval = 0.033f;
	
	private bool	m_enableMagnet = false;
	private bool	m_activate = false;
	
	private Transform		m_userTransform = null;
	private float			m_speed = 0;
	private float			m_lastUpdateTime = 0;
	
	private BaseContectTrigger m_trigger = null;
	
	/// <summary>
	/// Latched true the first time the user is within range, so the distance check is not repeated
	/// after that.
	/// </summary>
	private bool	m_distanceInside = false;
	
	public bool activate
	{
		get
		{
			return m_activate;
		}
	}
	
	protected override void Init()
	{
		base.Init();
		
		BaseCharInfo charInfo = SystemManager.Instance.userInfo.user;
		
		m_enableMagnet = charInfo.reactor.helperEffectManager.haveHelper(Helper_Effect_Type.coin_magnet);
		m_userTransform = charInfo.transform;
		
		m_speed = m_startSpeed;
	}
	
	public void Activate(BaseContectTrigger trigger)
	{
		if (m_enableMagnet == false)
		{
			return;
		}
		
		m_trigger = trigger;
		m_lastUpdateTime = Time.time;
		m_activate = true;
	}
	
	// Update is called once per frame
	protected override void UpdateHelper()
	{
		base.UpdateHelper();

		if (m_enableMagnet == false || m_activate == false)
		{
			return;
		}
		
		float time = Time.time;
		if (time - m_lastUpdateTime < m_updateInterval)
		{
			return;
		}
		m_lastUpdateTime = time;

		if(m_distanceInside == false)
		{
			float dis = Vector3.Distance(m_userTransform.position, transform.position);
		
			// The range is the knight attack distance minus 1 metre.
			if (dis > JobConstant.AttackDistance(PC_JOB.KNIGHT) - 1f)
			{
				return;
			}

			m_distanceInside = true;
		}

		Vector3 delta = (m_userTransform.position - transform.position).normalized * m_speed;

		transform.position = transform.position + delta;
		
		if (collider.bounds.Contains(m_userTransform.position) == true)
		{
			m_trigger.FireTrigger();
		}
		else
		{
			// With the defaults the per-tick step grows 0.02, 0.07, 0.12 and so on until the user
			// is reached.
			m_speed += m_accelator;
		}
	}
}
