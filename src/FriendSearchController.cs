/*
 * Runs the search popup opened from the friend list. The typed nickname is checked against
 * per-service length limits, the search request is sent, and each result is shown, using the local
 * FriendsManager copy when that account is already known. A placeholder string from the table
 * fills the field and is cleared on the first focus; committing the field acts like the search
 * button. Closing first asks FriendListController.ReadyForPopupTransition and leaves only when it
 * agrees.
 */
using UnityEngine;

public class FriendSearchController : BaseFriendSearchPanel
{
	//////////////////////////////////////////////////////////////////////////
	// class variables

	#region exposed to editor

	[SerializeField]
	private FriendListController m_friendListCtrl;
	[SerializeField]
	private SearchFriendInfoController m_friendInfoCtrl;

	[SerializeField]
	private UITextField m_searchText;

	#endregion
	
	/// <summary>
	/// True after Popup until the first focus event, which then erases the placeholder text.
	/// </summary>
	private bool	m_firstFocus;
	/// <summary>
	/// Set by Popup and cleared only by OnCloseBtn, so OnEndTransition deactivates the panel only
	/// on a close.
	/// </summary>
	private bool	m_doNotDeactive;

	//////////////////////////////////////////////////////////////////////////
	// overridden methods

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_searchText.AddFocusDelegate(OnTextFieldFocus);
		m_searchText.AddCommitDelegate(OnTextFieldCommitted);
	}

	//////////////////////////////////////////////////////////////////////////

	public void Popup()
	{
		m_doNotDeactive = true;
		
		ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;
		m_searchText.Text = uiStrTbl.GetPreloadedRow(8226).text;
		m_firstFocus = true;
		ClearSearchResult();
		
		Activate();
		
		UIPanelManager.instance.BringIn(m_mainPanel.name);
	}

	private void DoRequestFriendSearch()
	{
		if (IsOkToRequest)
		{
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendSearch, out def))
			{
				ClearSearchResult();
				BeginQueryState(true);
				((FriendSearchSR)def).RequestFriendSearch(ResponseFriendSearch, m_searchText.Text);
			}
		}
	}

	private void ResponseFriendSearch(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			if(resultCode == 0)
			{
				RecvFriendList recvFl = ((RecvFriendList[]) recvData)[0];
				
				UserFriendList[] uflist = UserFriendList.BuildFromRecvPacket(recvFl, true);
				
				FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;

				if(uflist.Length > 0)
				{
					foreach(UserFriendList ufl in uflist)
					{
						// NOTE : UserFriendList 에 m_cIdx 필드가 추가되었습니다. 현재 UserFriendList는 1인 계정만 있는 구조이기 때문에 cidx에 대한 초기화는 되어있지 않다.
						// 추후 친구의 케릭터 리스트를 확장할 경우 아래에서  Friend에 다른 케릭터들을 초기화해주어야 한다.  ufl.MadeByCIdx(fFmCidx), ufl.AddAccounts 와 같은 함수 참조.
						AddAccount( fm.HasAccount(ufl.uIdx) ? fm.GetAccount(ufl.uIdx) : ufl);
						ShowAccountChars(0);
		    		}
				}
				else
				{
					// 패킷을 그 조건에 맞는 유저가 없어도 요청하는 쪽으로 준다. 결과를 알리기 위함.
					GlobalUIManager.instance.MessageBox.Popup(1405, MSG_BTN_STYLE.OK);
				}
			}
			else
			{
				DebugUtil.Warning("FriendSearchController : server error");
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
			}
			
			EndQueryState();
		}
	}

	protected override void OnFriendInfoReceived(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		m_friendInfoCtrl.Popup(friend, profile, skills);
	}
	
	public void OnTextFieldFocus(UITextField tx)
	{
		if(m_firstFocus)
		{
			tx.Text	= string.Empty;
			m_firstFocus = false;
		}
	}

	public void OnTextFieldCommitted(IKeyFocusable tx)
	{
		OnSearchBtn();		
	}

	#region FriendSearchPanelHandler

	public void OnSearchBtn()
	{
		// Lengths stay 0 for services not listed in the switch. For example, on KakaoTalk a
		// 3-character name fails the check against the minimum of 4 and shows message 6006.
		int minLen = 0;
		int maxLen = 0;
		switch(SystemManager.Instance.serviceMgr.currentService)
		{
		case ServiceType.KakaoTalk:
			// 빈 닉네임 방지 규정은...  클라는 4글자 이상, 서버는 2글자 이상도 ^_^;
			minLen = 4;
			maxLen = 12;
			break;

		case ServiceType.GameForge:
			minLen = 2;
			maxLen = 14;
			break;
		}

		int nameLength;
		string trimmedName;
		SystemUtil.CheckAndTrimNameString(m_searchText.Text, maxLen, out trimmedName, out nameLength);
		
		if(nameLength < minLen || nameLength > maxLen)
		{
			GlobalUIManager.instance.MessageBox.Popup(6006, MSG_BTN_STYLE.OK);
		}
		else if( m_searchText.Text == SystemManager.Instance.userInfo.accountName)
		{
			// 자기자신의 name으로는 검색 못함
		}
		else
		{
			DoRequestFriendSearch();
		}
	}

	public void OnCloseBtn()
	{
		// If the friend list is still closing, the button does nothing.
		if(m_friendListCtrl.ReadyForPopupTransition() == true)
		{
			ClearSearchResult();
			m_doNotDeactive = false;
			
			m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
			UIPanelManager.instance.MoveBack();
		}
	}
	
	private void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if(m_doNotDeactive == false)
			Deactivate();
	}

	#endregion
}
