/*
 * Runs the friend list panel. It builds a list of followed accounts from the local FriendsManager,
 * optionally filtered by account type, or a list of random accounts fetched from the server, and
 * it handles follow, unfollow and profile requests for the selected entry. ReadyForPopupTransition
 * prepares the panel and registers OnStartTransition, which either rebuilds the following list or
 * shows again the random list kept in m_lastRandomFriendList. Each server call checks
 * IsOkToRequest, fetches a packet definition, calls BeginQueryState and sends with a callback; the
 * callback checks IsOkToReceiveData and calls EndQueryState. Leaving for the search panel or the
 * info panel, or closing, sets m_onCloseTransition until OnEndTransition deactivates the panel,
 * and until then the panel refuses to reopen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendListController : BaseFriendListPanel
{
	//////////////////////////////////////////////////////////////////////////
	// class variables

	#region exposed to editor

	[SerializeField]
	private FriendSearchController m_friendSearchCtrl;
	[SerializeField]
	private SearchFriendInfoController m_friendInfoCtrl;
	[SerializeField]
	private ButtonSwitch m_followBtnSwitch;
	[SerializeField]
	private UIButton m_unfollowBtn;
	
	[SerializeField]
	private SpriteText m_guestFriendLimit;

	#endregion
	
	/// <summary>
	/// Set when the panel starts leaving (search, info popup or close) and cleared in
	/// OnEndTransition; while it is set, ReadyForPopupTransition does nothing and returns false.
	/// </summary>
	private bool	m_onCloseTransition;
	/// <summary>
	/// Read by ResponseUnFollowUser to find the account to unfollow locally once the server
	/// confirms.
	/// </summary>
	private int		m_curReqUIdx;
	/// <summary>
	/// Nickname sent with the follow search; ResponseFriendSearch follows only a result whose
	/// UserNickname equals it exactly.
	/// </summary>
	private string	m_curReqNickname;
	/// <summary>
	/// Account named in the pending add request; ResponseFollowUser calls FollowLocal on it after a
	/// success code.
	/// </summary>
	private UserFriendList m_curReqUflist;
	/// <summary>
	/// Null while the following list is shown. Otherwise it holds the last random list, which
	/// OnStartTransition redisplays and which makes ResponseUnFollowUser keep the list instead of
	/// rebuilding it.
	/// </summary>
	private LinkedList<FriendIdPair> m_lastRandomFriendList;

	/// <summary>
	/// None lists every followed account; Guest or Kakao limits InitFollowingList to that account
	/// type.
	/// </summary>
	private AccountType m_listFilter = AccountType.None;

	/// <summary>
	/// 현재 게스트 친구수.
	/// </summary>
	private int m_guestCount = 0;

	//////////////////////////////////////////////////////////////////////////

	public void OnResponseFirendList()
	{
		// Does nothing while slide menus may not be shown.
		if (!BaseSlideCamMenu.CanShowSlideMenu)
			return;
		
		ResponseFirendList();
	}

	//////////////////////////////////////////////////////////////////////////

	public void ResponseFirendList()
	{
		// The panel is brought in and made active only when preparation ran, which means no
		// closing transition was pending.
		if(ReadyForPopupTransition()==true)
		{
			UIPanelManager.instance.BringIn(m_mainPanel.name);
			gameUIManager.activePanel = this;
		}
	}


	#region FriendListHandler

	/// <summary>
	/// Runs once as a temporary delegate on the panel's start transition; a null random list means
	/// the panel shows the following list, which is the default the first time.
	/// </summary>
	private void OnStartTransition(UIPanelBase panel, EZTransition transition)
	{
		// 처음 나타나는경우에는 무조건 디폴트인 팔로우리스트를 보여준다.
		if(m_lastRandomFriendList==null)
			InitFollowingList();
		else // 팔로우리스트가 아닌 다른화면에서 왔을경우,  원래 뜨기전에 그 화면을 그대로 보여준다.
		{
			ClearList();
			m_followBtnSwitch.HideAll();
			RefreshList(m_lastRandomFriendList);
		}
	}

	/// <summary>
	/// Activates and clears the panel, schedules LateInit, switches the camera to the friend view
	/// and queues OnStartTransition. FriendSearchController.OnCloseBtn calls this too and returns
	/// only when it gets true.
	/// </summary>
	public bool ReadyForPopupTransition()
	{
		if (m_onCloseTransition==false)
		{
			Activate();
			ClearList();
			StartCoroutine(LateInit());
			DisableMainCameraAfterTransition();
			DisableFriendView();
			EnableFriendView();

			m_mainPanel.AddTempTransitionDelegate(OnStartTransition);

			return true;
		}
		else
			return false;
	}

	/// <summary>
	/// The follow buttons are hidden only after the end of the frame, so the hiding happens after
	/// the rest of that frame's setup.
	/// </summary>
	private IEnumerator LateInit()
	{
		// 모든 카운트셋팅의 로딩이 끝날때까지 기다림.
		yield return new WaitForEndOfFrame ();
		
		
		// 버튼 숨김
		m_followBtnSwitch.HideAll();
	}

	private void InitFollowingList()
	{
		DebugUtil.Log("InitFollowingList - start", false);
		
		// Resetting to null puts the panel in following mode, so later transitions and unfollow
		// responses rebuild this list instead of redisplaying random results.
		m_lastRandomFriendList = null;
		ClearList();
		m_followBtnSwitch.HideAll();
		
		LinkedList<FriendIdPair> flist = new LinkedList<FriendIdPair>();
		FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
		
		
		// GetNextData is looped only after LoopReady, and the loop ends when GetNextData returns
		// false.
		fm.LoopReady();
		Friend friend;
		int idx = -1;
		// The unfiltered path adds every entry as given, while the filtered path skips null
		// friends and logs their index.
		if (m_listFilter == AccountType.None)
		{
			while(fm.GetNextData(out idx, out friend))
				flist.AddLast(new FriendIdPair(idx, friend));
		}
		else
		{
			DebugUtil.Log("InitFollowingList - filter by " + m_listFilter , false);
			while(fm.GetNextData(out idx, out friend))
			{
				if(friend == null)
				{
					// 문제가 있다... 문제가 있어...
					DebugUtil.Error("friend is null - cidx : " + idx, false);
					continue;
				}
				// KakaoNonfriend is counted as Guest. For example, with the Guest filter a
				// KakaoNonfriend account is added, and with the Kakao filter it is left out.
				AccountType type = friend.m_accountType;
				if(type == AccountType.KakaoNonfriend)
					type = AccountType.Guest;
				if(type == m_listFilter)
					flist.AddLast(new FriendIdPair(idx, friend));
			}
		}

		DebugUtil.Log("InitFollowingList - setting end, about to RefreshList" , false);
		RefreshList(flist);
	}
	
	private void InitRandomList()
	{
		// The list and buttons are cleared only when a request is allowed. If GetPacket fails, no
		// request is sent and the cleared list stays empty.
		if (IsOkToRequest)
		{
			ClearList();
			m_followBtnSwitch.HideAll();
			
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendRandom, out def))
			{
				BeginQueryState(true);
				((FriendRandomListSR)def).RequestFriendRandomList(ResponseFriendRandomList);
			}
		}
	}
	
	private void ResponseFriendRandomList(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			if(resultCode == 0)
			{
				// Only the first element of the received array is read. The CharList of every
				// built UserFriendList is flattened into pairs keyed by each friend's m_cIdx.
				RecvFriendList recvFl = ((RecvFriendList[]) recvData)[0];
				
				UserFriendList[] uflist = UserFriendList.BuildFromRecvPacket(recvFl, true);

				LinkedList<FriendIdPair> randomFriendList = new LinkedList<FriendIdPair>();
				foreach (UserFriendList ufl in uflist)
				{
		            foreach (Friend friend in ufl.CharList)
					{
						randomFriendList.AddLast(new FriendIdPair(friend.m_cIdx, friend));
					}
				}
				
				// The list is stored before it is displayed so that returning from another panel
				// shows the same random results.
				m_lastRandomFriendList = randomFriendList;
				
				RefreshList(randomFriendList);
			}
			else
			{
				DebugUtil.Warning("FriendListController : RandomFriendList request failed with resultCode " + resultCode);
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
			}
			
			EndQueryState();
		}
	}
	
	/// <summary>
	/// Requests the profile of the single entry in SelectedCIdx; the response pairs fProfile[0]
	/// with SelectedFriend.
	/// </summary>
	protected void DoRequestFriendProfile()
	{
		if (IsOkToRequest)
		{
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendProfile, out def))
			{
				BeginQueryState(true);
				((FriendProfileSR)def).RequestFriendProfile(ResponseFriendProfile, new int[] { SelectedCIdx });
			}
		}
	}
	
	private void ResponseFriendProfile(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			FriendProfileData profileData = (FriendProfileData)recvData;

			if (resultCode == 0)
			{
				ShowInfoPanel(SelectedFriend, profileData.fProfile[0], profileData.fSkill);
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
				DebugUtil.Warning("FriendListController : FriendProfile request failed with resultCode : " + resultCode);
			}
			
			EndQueryState();
		}
	}
	
	/// <summary>
	/// Marks the panel as closing and queues OnEndTransition, so the panel deactivates once the
	/// info controller's popup has moved it away.
	/// </summary>
	private void ShowInfoPanel(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
	{
		ClearList();
		
		m_onCloseTransition = true;
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		m_friendInfoCtrl.PopupFromFriendList(friend, profile, skills);
	}

	private void DoRequestFriendSearchForFollow(string nick)
	{
		if (IsOkToRequest)
		{
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendSearch, out def))
			{
				BeginQueryState(true);
				m_curReqNickname = nick;
				((FriendSearchSR)def).RequestFriendSearch(ResponseFriendSearch, m_curReqNickname);
			}
		}
	}

	private void ResponseFriendSearch(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			// The query state ends before the result is handled, so the DoRequestFollowUser call
			// below can start a query of its own.
			EndQueryState();

			if(resultCode == 0)
			{
				RecvFriendList recvFl = ((RecvFriendList[]) recvData)[0];
				
				UserFriendList[] uflist = UserFriendList.BuildFromRecvPacket(recvFl, true);
				
				// Only the first account with an exact nickname match is followed. If the results
				// hold no match, nothing is followed and no message is shown.
				if(uflist.Length > 0)
				{
					foreach(UserFriendList user in uflist)
					{
						if(user.UserNickname == m_curReqNickname)
						{
							DoRequestFollowUser(user);
							break;
						}
					}
				}
				else
				{
					DebugUtil.Warning("FriendListController : No search results");
				}
			}
			else
			{
				DebugUtil.Warning("FriendListController : server error");
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
			}
		}
	}

	protected void DoRequestFollowUser(UserFriendList uflist)
	{
		if (IsOkToRequest)
		{
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendAddDelete, out def))
			{
				BeginQueryState(true);
				m_curReqUflist = uflist;
				((FriendAddDeleteSR)def).RequestFriendAdd(ResponseFollowUser, ReqFriendAddDeleteType.Add, uflist.uIdx);			
			}
		}
	}

	private void ResponseFollowUser(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			if(resultCode == 0)
			{
				// Updates the local follow state first, so OnSelectList reads the new state when
				// it sets the buttons and the guest count is refreshed.
				m_curReqUflist.FollowLocal();
				OnSelectList();
				UpdateGuestCount();
			}
			else
			{
				// Code -1 gets message 1402; every other failure code goes to the generic error
				// popup.
				if(resultCode == -1)
				{
					// 클라이언트단에서 이미 자기자신을 소셜 친구로 등록하려 하고 있으므로 서버에서 돌아올 리 없으나, 핸들링은 해두자.
					GlobalUIManager.instance.MessageBox.Popup(1402, MSG_BTN_STYLE.OK);
				}
				else
				{
					GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
				}
				DebugUtil.Warning("FriendSearchPanel : DoRequestFollowUser failed with resultCode " + resultCode);
			}
		}
	}

	protected void DoRequestUnFollowUser(int uIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef def = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendAddDelete, out def))
			{
				BeginQueryState(true);

				// 요청할때 블록키로 명시적으로 얻어와야 함. 선택이 계속 바뀔수 있으므로.
				m_curReqUIdx = uIdx;
				((FriendAddDeleteSR)def).RequestFriendAdd(ResponseUnFollowUser, ReqFriendAddDeleteType.Delete, uIdx);			
			}
		}
	}

	private void ResponseUnFollowUser(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			if(resultCode == 0)
			{
				FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
				// Uses the index captured at request time, not the current selection.
				fm.GetAccount(m_curReqUIdx).UnFollowLocal();

				// In following mode the list is rebuilt from local data. In random mode only the
				// buttons and the guest count are refreshed, and the random list stays on screen.
				if(m_lastRandomFriendList == null)
					InitFollowingList();
				else
				{
					OnSelectList();
					UpdateGuestCount();
				}
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true , true);
				DebugUtil.Warning("FriendListController : DoRequestUnFollowUser failed with resultCode " + resultCode);
			}
		}
	}

	private void UpdateGuestCount()
	{
		// 카카오페이스북 플랫폼에서는 현재 유저가 카카오 로그인 유저이건 게스트로 로그인 했건간에 카운트가 의미가 없다.  따라서 표시하지 않는다.
		if(m_listFilter == AccountType.Kakao)
		{
			m_guestFriendLimit.Text = string.Empty;
		}
		else
		{
			FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
			m_guestCount = fm.GuestAccountCount;

			ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;
		    string uiStr = uiStrTbl.GetPreloadedRow(3007).text;

			// The format receives the current guest count and the constant 20, for example 3
			// guests gives string.Format(uiStr, 3, 20).
			m_guestFriendLimit.Text = string.Format(uiStr, m_guestCount, 20);	
		}
	}

	protected override void OnAfterRefreshList()
	{
		UpdateGuestCount();
	}
	
	/// <summary>
	/// Switch state 1 means the selected account is followed by the current user, 0 otherwise.
	/// Unfollow is enabled only for non-Kakao accounts. If FriendsManager has no account for the
	/// selection, the result is state 0 with unfollow disabled.
	/// </summary>
	protected override void OnSelectList ( )
	{
		base.OnSelectList();
		
		FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
		
		UserFriendList selectedFriend = fm.GetAccount(SelectedFriend.m_uIdx);

		int followBtnSwitchState = 0;
		bool isUnFollowButtonEnabled = false;
		if(selectedFriend != null)
		{
			followBtnSwitchState = selectedFriend.FollowedByCurrentUser ? 1 : 0;

			if(selectedFriend.accountType == AccountType.Kakao)
				isUnFollowButtonEnabled = false;
			else
				isUnFollowButtonEnabled = true;
		}

		m_followBtnSwitch.SwitchButton(followBtnSwitchState);
		m_unfollowBtn.controlIsEnabled = isUnFollowButtonEnabled;
	}

	#endregion

	#region FriendListHandler_Header

	// Button Bindings

	private void OnFollowBtn()
	{
		MessageController mc = GlobalUIManager.instance.MessageBox;
		
		string nickname = SelectedFriend.nick;
		MessageController.BuiltText text = MessageController.BuildFormatMessage(1403, nickname);
		
		// Yes runs OnFollowDialogConfirmed; No has no callback.
		mc.Popup(text, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{OnFollowDialogConfirmed, null});
	}

	private void OnFollowDialogConfirmed()
	{
		// Following goes through a nickname search, because DoRequestFollowUser needs the
		// UserFriendList that the search result supplies.
		DoRequestFriendSearchForFollow(SelectedFriend.nick);
	}
	
	private void OnUnFollowBtn()
	{
		MessageController mc = GlobalUIManager.instance.MessageBox;
		
		string nickname = SelectedFriend.nick;
		MessageController.BuiltText text = MessageController.BuildFormatMessage(1404, nickname);
		
		mc.Popup(text, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{OnUnFollowDialogConfirmed, null});
	}
	
	private void OnUnFollowDialogConfirmed()
	{
		DoRequestUnFollowUser(SelectedFriend.m_uIdx);
	}
	
	private void OnInfoBtn()
	{
		// A selection index of -1 sends no profile request.
		if(SelectedCIdx != -1)
			DoRequestFriendProfile();
	}

	private void OnFollowingFriendsBtn()
	{
		m_listFilter = AccountType.None;
		InitFollowingList();
	}
	
	private void OnNormalFriendsBtn()
	{
		m_listFilter = AccountType.Guest;
		InitFollowingList();
	}
	
	private void OnFacebookFriendsBtn()
	{
		// 카카오 유저만 접근 가능함
		if(SystemManager.Instance.userInfo.userLoginType == 1)
		{
			m_listFilter = AccountType.Kakao;
			InitFollowingList();
		}
		else
		{
			GlobalUIManager.instance.MessageBox.Popup(1401, MSG_BTN_STYLE.OK);	
		}
	}
	
	private void OnRandomFriendsBtn()
	{
		InitRandomList();
	}
	
	/// <summary>
	/// Marks the panel as closing before the search popup opens; the search panel's close button
	/// brings this panel back through ReadyForPopupTransition.
	/// </summary>
	private void OnSearchBtn()
	{
		ClearList();
		
		m_onCloseTransition = true;
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		m_friendSearchCtrl.Popup();
	}

	/// <summary>
	/// Restores the main camera, queues deactivation for the end of the move-back transition and
	/// clears the active panel.
	/// </summary>
	private void OnCloseBtn()
	{
		DisableFriendView();
		ClearList();
		EnableMainCamera();
		
		m_onCloseTransition = true;
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);	
		UIPanelManager.instance.MoveBack();
		gameUIManager.activePanel = null;
	}
	
	/// <summary>
	/// Completes every leave path: the panel is deactivated, and clearing the flag lets
	/// ReadyForPopupTransition succeed again.
	/// </summary>
	private void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		Deactivate();
		m_onCloseTransition = false;
	}
	
	#endregion
}
