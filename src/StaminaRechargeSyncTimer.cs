/*
 * Recharges stamina locally by one point per timer tick while stamina is below its maximum, using
 * the staminaRecharge interval and measuring elapsed time from the server's last stamina check.
 * The first sync waits until stamina data has been assigned and the main character exists. It then
 * copies stamina and maximum onto that character and records the check time.
 */
using UnityEngine;
using System.Collections;

public class StaminaRechargeSyncTimer : BaseServerSyncTimer
{
	/// <summary>
	/// Set only by the StaminaCheckData setter; FirstSync waits on this flag rather than on the
	/// field.
	/// </summary>
	bool m_stamCheckDataSet = false;
	CheckStaminaData m_stamCheckData;
	public CheckStaminaData StaminaCheckData
	{
		get
		{
			return m_stamCheckData;
		}
		set
		{
			m_stamCheckData = value;
			m_stamCheckDataSet = true;
		}
	}

	protected override bool		TimerCondition
	{
		get
		{
			PcParameter param = (PcParameter)SystemManager.Instance.userInfo.user.parameter;
			return param.stamina < param.MaxStamina;
		}
	}
	public override float		TimerInterval
	{
		get
		{
			return SystemConstants.Time.staminaRecharge;
		}
	}
	
	public override float		LastCheckTime
	{
		get
		{
			return SystemManager.Instance.serverTime.LastStaminaCheckFromCurrentTime;
		}
	}
	
	protected override IEnumerator FirstSync()
	{
		while(!m_stamCheckDataSet)
		yield return null;

		PcInfo mainPC;
		// Polls once per frame until mainPC is non-null and is a PcInfo; an object of another type
		// keeps it waiting.
		while( (mainPC = SystemManager.Instance.characterSceneMain.mainPC as PcInfo) == null)
		{
			yield return null;
		}
	
		PcParameter param = (PcParameter)mainPC.parameter;
		param.stamina = m_stamCheckData.stamina;
		param.MaxStamina = m_stamCheckData.staminaMax;

		// Recording the server check time here makes LastCheckTime count from this sync.
		SystemManager.Instance.serverTime.SetStaminaCheckServerTime(m_stamCheckData);
		
		DebugUtil.Log("Stamina First Sync Over");
	}
	
	protected override void OnTimer()
	{
		PcParameter param = (PcParameter)SystemManager.Instance.userInfo.user.parameter;
		// Adds exactly one point per call and does not itself compare against MaxStamina.
		param.stamina++;
		
		DebugUtil.Log("StaminaLocalRecharge - stamina 1 recharged");
	}
}
