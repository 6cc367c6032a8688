/*
 * Lists friend bonus XP, claims it from the server and writes the new level and XP into the local
 * character. DoRequestFriendBonus sends a list request only when a check is pending; if the list
 * that comes back is non-empty, the panel fills and opens. OnReceiveExpBonus asks for the XP; when
 * it arrives, ApplyExpBonus saves it, refreshes the town display and closes the panel. Whenever
 * the panel is skipped or closes, control goes back to the town scene through
 * CheckFriendBonusPanel.
 */
using UnityEngine;

public class FriendBonusCtrler : BaseNetworkPanel
{
	[SerializeField] private UIScrollList	m_messageList;
	[SerializeField] protected string		 m_listItemPath;
	private RecvFriendBonusExp			     m_bonus;
	private RecvFriendBonusList[]		     m_friendExpList;	
	
	private bool                             m_doNotDeactive;

	/*--------------------------------------------------------------------------------
	 FriendBonusList 요청.
	 --------------------------------------------------------------------------------*/	
	public void DoRequestFriendBonus()
	{
		UserInfoSystem userInfoSys = SystemManager.Instance.userInfo;

		// The pending flag is cleared before the request, so the list is fetched once per time it
		// is set. If a request is not allowed or no check is pending, control goes straight to
		// CheckFriendBonusPanel.
		if(IsOkToRequest && userInfoSys.needToCheckFriendExp == true)
		{
			userInfoSys.needToCheckFriendExp = false;

			PacketDef packet = null;
			
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendBonusList, out packet)) {
				BeginQueryState(true);
				((FriendBonusListSR)packet).RequestFriendBonus(RecvFriendBonusCB);
			}

		}else{
			((TownSceneMain)SystemManager.Instance.sceneMain).CheckFriendBonusPanel();
		}
	}

	/*--------------------------------------------------------------------------------
	 FriendBonusList 받은 후 리스트 설정.
	 --------------------------------------------------------------------------------*/		
	private void RecvFriendBonusCB(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			RecvFriendBonusList[] list = null;
			int count = 0;
	
			// On an error the list stays null, so count is 0 and the panel is hidden, just as for
			// an empty list.
			if (resultCode == 0) {
				list = (RecvFriendBonusList[]) recvData;
			} else {
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode,true,true);
			}

			if (list != null)
				count = list.Length;
			
			if (count > 0 ) {	
				m_friendExpList = list;

				SetList();

				UIPanelManager.instance.BringIn(transform.parent.name);
				gameUIManager.activePanel = this;
			}
			else {
				m_mainPanel.gameObject.SetActive(false);
				((TownSceneMain)SystemManager.Instance.sceneMain).CheckFriendBonusPanel();
			}

			// The query state ends after either branch, even when the panel was not shown.
			EndQueryState();
		}
	}

	/*--------------------------------------------------------------------------------
	 FrendaExp 요청.
	 --------------------------------------------------------------------------------*/	
	private void  DoRequestFriendExp()
	{
		if(IsOkToRequest)
		{
			PacketDef packet=null;

			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendBonusExp, out packet)) {
				BeginQueryState(true);
				((FriendBonusExpSR)packet).RequestFriendExp(RecvFriendExpCB);
			}
		}
	}


	/*--------------------------------------------------------------------------------
	 FriendBonusList 받은 후 경험치 받기
	 --------------------------------------------------------------------------------*/	
	private void RecvFriendExpCB(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			// The query state ends before the result code is checked, so it also ends on an error.
			EndQueryState();

			if (resultCode == 0) {

				RecvFriendBonusExp[] exps = (RecvFriendBonusExp[])recvData;
				// Only the first entry of the returned array is used.
				RecvFriendBonusExp exp = exps[0];

				m_bonus = exp;

				ApplyExpBonus();
			} else {
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode,true,true);
			}

		}
	}

	private void SetList()
	{
		// The list item prefab is loaded once, and one row is created from it for each friend
		// entry.
		GameObject listItemRes	= (GameObject)FileSystemUtil.Load(m_listItemPath);

		int itemNum = m_friendExpList.Length;
		for (int i = 0; i < itemNum; ++i) {
			UIListItemContainer listItem	= (UIListItemContainer)m_messageList.CreateItem(listItemRes);

			FriendBonusListItem tempCtrl	= listItem.GetComponent<FriendBonusListItem>();
			tempCtrl.SetFriendExpBonus(m_friendExpList[i]);
		}
		listItemRes = null;
	}

	/*--------------------------------------------------------------------------------
	 경험치 보상 만큼 갱신
	 --------------------------------------------------------------------------------*/
	public void OnReceiveExpBonus()
	{
		DoRequestFriendExp();
	}

	void ApplyExpBonus() 
	{
		PcInfo     pcInfo		   = SystemManager.Instance.userInfo.user;	
		PcParameter parameter	   = (PcParameter)pcInfo.parameter;

		// The server's new level, XP and maximum XP replace the local values, with minXP set to 0,
		// before the character is saved.
		pcInfo.Level               = m_bonus.newLevel;
		parameter.exp			   = m_bonus.newExp;
		parameter.minXP			   = 0;
		parameter.maxXP			   = m_bonus.maxExp;	
		
		UserInfoSystem userInfo    = SystemManager.Instance.userInfo;
		userInfo.WriteSelectedChar(pcInfo);
		
		//exp 및 레벨	
		((TownSceneMain)SystemManager.Instance.sceneMain).UpdateLevelExpChange(m_bonus.isLevel);

		// Closing at the end means a successful claim always dismisses the panel.
		OnClose();
		
	}

	public void OnClose() {
		UIPanelManager.instance.MoveBack();
		gameUIManager.activePanel = null;

		// The flag is cleared and the end-transition delegate is registered, so OnEndTransition
		// hides the panel.
		m_doNotDeactive	= false;

		m_mainPanel.AddTempTransitionDelegate(this.OnEndTransition);
	}

	/// <summary>
	/// Each time this runs it also calls CheckFriendBonusPanel, whether or not the panel was
	/// hidden.
	/// </summary>
	private void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if(m_doNotDeactive == false)
		{
			m_mainPanel.gameObject.SetActive(false);
		}

		((TownSceneMain)SystemManager.Instance.sceneMain).CheckFriendBonusPanel();
	}
}
