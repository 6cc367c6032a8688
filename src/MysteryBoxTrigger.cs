/*
 * Timed pickup that grants one of four boosts by type. Init sets its position, popup text and
 * start time. Touching it applies the boost to the local user, shows the text and destroys the
 * box, and an untouched box is destroyed after m_lifeTime seconds of real time.
 */
using UnityEngine;

public class MysteryBoxTrigger : BaseContectTrigger
{
	[SerializeField]
	private float[] m_sizeUpValue;
	[SerializeField]
	private float m_lifeTime = 10.0f;
	[SerializeField]
	private float m_bufAffectTime = 10.0f;
	[SerializeField]
	private float m_alertTime = 5.0f;
	[SerializeField]
	private float m_injuryTime = 3.0f;
	[SerializeField]
	private float m_attackPointUpPercent = 500.0f;
	[SerializeField]
	private float m_defencePointUpPercent = 500.0f;
	[SerializeField]
	private float m_hpUpPercent = 40.0f;
	[SerializeField]
	private float m_hpMpPercent = 40.0f;

	private float m_startTime = 0;

	private MysteryBoxType m_type = MysteryBoxType.MP_UP;

	string m_szPopupText = string.Empty;

	/// <summary>
	/// Must be called before the box is collected. Otherwise the type stays MP_UP, the popup text
	/// stays empty and the lifetime counts from zero.
	/// </summary>
	public void Init(Vector3 targetPosition, MysteryBoxType type)
	{
		m_type = type;
		transform.position = targetPosition;

		ui_stringTbl uiStringTable = DefaultDBAccessor.Instance.UIStringTable;
		switch (m_type)
		{
			case MysteryBoxType.AP_UP:
				m_szPopupText = uiStringTable.GetPreloadedRow(4205).text;
				break;
			case MysteryBoxType.DP_UP:
				m_szPopupText = uiStringTable.GetPreloadedRow(4206).text;
				break;
			case MysteryBoxType.HP_UP:
				m_szPopupText = uiStringTable.GetPreloadedRow(4207).text;
				break;
			case MysteryBoxType.MP_UP:
				m_szPopupText = uiStringTable.GetPreloadedRow(4208).text;
				break;
		}

		m_startTime = Time.realtimeSinceStartup;
	}

	public override void FireTrigger()
	{
		base.FireTrigger();
		PcInfo user = SystemManager.Instance.userInfo.user;

		switch (m_type)
		{
			case MysteryBoxType.AP_UP:

				// Percent becomes a multiplier, so the default 500 is passed as 5.0.
				float value1 = m_attackPointUpPercent / 100.0f;
				float sizeUpValue = 1.3f;

				// The size table is indexed by the job value minus one. For example, job value 3
				// reads m_sizeUpValue[2]. When the table is too short, a warning is logged and the
				// default of 1.3 is kept.
				if ((int)user.Job - 1 >= m_sizeUpValue.Length)
				{
					DebugUtil.Warning("size value is undefined!");
				}
				else
				{
					sizeUpValue = m_sizeUpValue[(int)user.Job - 1];
				}

				BaseBuffEffect.Affect(m_bufAffectTime, m_alertTime, m_injuryTime, user, BUFF_Type.AP_UP, value1, sizeUpValue);
				EffectManager.Instance.CreateEffectInfoText(transform.position, m_szPopupText, 6);
				break;

			case MysteryBoxType.DP_UP:

				float value2 = m_defencePointUpPercent / 100.0f;

				BaseBuffEffect.Affect(m_bufAffectTime, m_alertTime, m_injuryTime, user, BUFF_Type.DP_UP, value2, 1f);
				EffectManager.Instance.CreateEffectInfoText(transform.position, m_szPopupText, 6);
				break;

			case MysteryBoxType.HP_UP:
				// Restores a share of maximum HP. For example, 1000 max HP at 40 percent gives
				// 400, truncated to uint.
				float value3 = user.parameter.maxHP * m_hpUpPercent / 100.0f;

				user.IncreaseHP_ByItem((uint)value3);
				EffectManager.Instance.CreateEffectInfoText(transform.position, m_szPopupText, 6);
				break;

			case MysteryBoxType.MP_UP:
				float value4 = user.parameter.maxMP * m_hpMpPercent / 100.0f;

				user.IncreaseMP_ByItem((uint)value4);
				EffectManager.Instance.CreateEffectInfoText(transform.position, m_szPopupText, 6);
				break;
		}

		Destroy(gameObject);
	}

	public override void UpdateTrigger()
	{
		base.UpdateTrigger();

		if (!collider.enabled)
		{
			return;
		}

		// Measured only while the collider is enabled, using real time from Init. With the default
		// of 10 s, a box created at 50 s is removed after 60 s.
		if (Time.realtimeSinceStartup > m_startTime + m_lifeTime)
		{
			Destroy(gameObject);
		}
	}
}
