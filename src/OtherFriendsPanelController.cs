/*
 * Shows another user's friends and characters in the friend view. There are two entry points. With
 * a UserFriendList already in hand, the panel opens at once. With only a nickname, a FriendSearch
 * request is sent, and the panel opens only if the reply holds at least one account. Successful
 * friend adds and deletes invalidate the arena panel's cached list, and deactivation clears the
 * search results.
 */
using UnityEngine;

using RecvPacketType;

public class OtherFriendsPanelController : BaseFriendSearchPanel {
	
	#region editor field
	[SerializeField] private UIStateToggleBtn m_userName;
	[SerializeField] private SearchFriendInfoController m_friendInfoCtrl;
	#endregion
	

	#region public method
	/// <summary>
	/// Needs no server round trip. The result is cleared, this one account is added, and the first
	/// character is shown before the panel comes in.
	/// </summary>
	public void DoRequestOtherFriends(UserFriendList account)
	{
		ClearSearchResult();
		AddAccount(account);
		ShowAccountChars(0);
		
		m_userName.Text = account.UserNickname;
		
		Activate();
		
		EnableFriendView();
		DisableMainCameraAfterTransition();
        
        UIPanelManager.instance.BringIn(m_mainPanel);
	}

	public void DoRequestOtherFriends(string userNick)
	{
		// The name label is set even when no request is sent because IsOkToRequest is false.
		m_userName.Text = userNick;
		if(IsOkToRequest)
		{
			PacketDef packet = null;
			if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendSearch, out packet))
			{
				ClearSearchResult();
				
				BeginQueryState(true);
				((FriendSearchSR)(packet)).RequestFriendSearch(new RecvCallBack(ResponseOtherFriends), userNick);
			}
		}
	}
	#endregion

	#region private method
	/// <summary>
	/// Only the first element of the received array is read. ShowAccountChars(0) runs after each
	/// added account. An empty result shows message 1405 and leaves the panel hidden. EndQueryState
	/// runs last, on every branch.
	/// </summary>
	void ResponseOtherFriends(System.Object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{		
			MessageController msgCtrl = GlobalUIManager.instance.MessageBox;
			
			if(resultCode == RECEIVE_RESULT.RESULT_SUCCESS)
			{
				RecvFriendList recvResult = ((RecvFriendList[])recvData)[0];;
				UserFriendList[] accounts = UserFriendList.BuildFromRecvPacket(recvResult);
				
				if(accounts.Length > 0)
				{
					foreach(UserFriendList account in accounts)
					{
						AddAccount(account);
						ShowAccountChars(0);
					}
		
					Activate();
					
					EnableFriendView();
					DisableMainCameraAfterTransition();
        
        			UIPanelManager.instance.BringIn(m_mainPanel);
				}
				else
				{
					//no one
					msgCtrl.Popup(1405, MSG_BTN_STYLE.OK);
				}
			}
			else
			{
				msgCtrl.PopupGlobalError(resultCode);
			}
			
			EndQueryState();
		}
	}

	/// <summary>
	/// Reverses the order of opening: the friend view is switched off and the main camera restored
	/// before the panel moves back.
	/// </summary>
	void OnCloseBtn()
	{
		DisableFriendView();
		EnableMainCamera();
		DeactivateAfterTransition();
		UIPanelManager.instance.MoveBack();
	}

	protected override void OnAfterFriendAdd(int resultCode)
	{
		if( resultCode == RECEIVE_RESULT.RESULT_SUCCESS )
		{
			ArenaPanelController.InvalidateCachedList();
		}
	}

	protected override void OnAfterFriendDelete(int resultCode)
	{
		if( resultCode == RECEIVE_RESULT.RESULT_SUCCESS )
		{
			ArenaPanelController.InvalidateCachedList();
		}
	}

	protected override void OnFriendInfoReceived(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		m_friendInfoCtrl.Popup(friend, profile, skills);
	}

	protected override void OnDeactivate()
	{
		ClearSearchResult();
	}
	#endregion
}
