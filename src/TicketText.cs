using UnityEngine;

/// <summary>
/// TicketText
/// </summary>
public class TicketText : PointText 
{	// 소유 티켓 갯수.
	private UserInfoSystem userInfo;
	/// <summary>
	///	네트워크로 받은 수량을 판별하기 위한 값 
	/// </summary>
	private int					m_ticket = -1;
	
	protected override void InitializeUI()
	{
		base.InitializeUI();
		// 유저정보에서 티켓 정보를 로드한다.
		userInfo = SystemManager.Instance.userInfo;
		UpdateInterval = StatUpdateInterval.Moderate;
	}
	
	protected override void UpdateUI()
	{
		int tempTicket = userInfo.ticket;
		// Text is rebuilt only when the count changes; a count of 3 shows "x3".
		if (tempTicket != m_ticket)
		{
			m_ticket = tempTicket;
			// 텍스트 갱신
			m_UI_Text.Text = "x"+m_ticket.ToString();
		}
	}	
}
