/*
 * Recharges play tickets locally up to c_ticketMax, one per timer tick, timing from the server's
 * last ticket check with the ticketRecharge interval.
 */
using UnityEngine;
using System.Collections;

public class TicketRechargeSyncTimer : BaseServerSyncTimer
{
	public const int c_ticketMax = 5;
	
	protected override bool		TimerCondition
	{
		get
		{
			return SystemManager.Instance.userInfo.ticket < c_ticketMax;
		}
	}
	public override float		LastCheckTime
	{
		get
		{
			return SystemManager.Instance.serverTime.LastTicketCheckFromCurrentTime;
		}
	}
	public override float		TimerInterval
	{
		get
		{
			return SystemConstants.Time.ticketRecharge;
		}
	}

	protected override IEnumerator FirstSync()
	{
		return base.FirstSync();
	}
	
	protected override void OnTimer()
	{
		// Rechecking the condition keeps the count at most 5 on this path; a tick at 5 tickets
		// adds nothing.
		if(TimerCondition)
		{
			SystemManager.Instance.userInfo.ticket++;
		}
	}
}
