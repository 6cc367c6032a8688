using UnityEngine;

public class ServerTime : MonoBehaviour
{
//서버 기준 시간을 각 sec 단위로 얻는다.
	
	int				m_serverTimeSync = 0;
	int				m_clientTimeSync = 0;	//멀티스레드 시 thread-safe하지 않을 수 있음.. UnityEngine.Time.realtimeSinceStartup in UnityEngine main thread.

//필요할 때  기록 세팅한다.
	int m_lastStaminaCheck = 0;
	int m_lastTicketCheck = 0;

//query
	public int CurrentServerTime
	{
		get
		{
			// Elapsed whole seconds since the last sync are added to the server time: synced at
			// server 1000 at client 50, and client 80 gives 1030.
			int diff = (int)Time.realtimeSinceStartup - m_clientTimeSync;
			return m_serverTimeSync + diff;
		}
	}
	
	public int LastStaminaCheckFromCurrentTime
	{
		get
		{
			// Seconds elapsed since the server's last stamina check, on the server clock.
			return CurrentServerTime - m_lastStaminaCheck;
		}
	}
	
	public int LastTicketCheckFromCurrentTime
	{
		get
		{
			return CurrentServerTime - m_lastTicketCheck;
		}
	}
	
	
//init
	public void SyncTime(RecvDataDefault packet)
	{
		// The server time and the client clock are recorded together so that CurrentServerTime can
		// extrapolate.
		m_serverTimeSync = packet.serverTime;
		m_clientTimeSync = (int)Time.realtimeSinceStartup;
	}
	
	public void SetStaminaCheckServerTime(RecvTownJoinInfoData joinData)
	{
		m_lastStaminaCheck = joinData.lastStaminaCheck;
	}
	/// <summary>
	/// Same as the join-data overload, taking the value from stamina check data.
	/// </summary>
	public void SetStaminaCheckServerTime(CheckStaminaData stamData)
	{
		m_lastStaminaCheck = stamData.lastStaminaCheck;
	}
	public void SetTicketCheckServerTime(RecvSession loginsession)
	{
		m_lastTicketCheck = loginsession.lastTicketCheck;
	}
	
}
