/*
 * Runs the friend-invitation panel. Popup picks guest or non-guest mode once. For non-guests it
 * fetches the users already invited before ShowPanel brings the panel in. After the show
 * transition, the friend list is filtered against that set and handed to the paged list two frames
 * later, which calls RefreshUserList to build one item per friend. An invite chains a server
 * request, an SNS message and a completion request through callbacks, then CheckReward updates the
 * count and reward checks, while m_needToRefreshList and m_doNotDeactivate tie showing, closing
 * and list rebuilding together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArenaFriendPanelController : BaseNetworkPanel 
{
	private const int c_friendInviteMax = 30;
	/// <summary>
	/// 30 invites split into tiers of 10 give three reward thresholds (10, 20, 30), matched to
	/// m_rewardView by index in UpdateInvitationStatus and CheckReward.
	/// </summary>
	private const int c_friendsForEachReward = 10;
	
	[SerializeField] private UIStateToggleBtn 	m_invitationCount = null;
	[SerializeField] private UIProgressBar 		m_invitationProgress = null;

	[SerializeField] private PagedScrollList	m_pagedList = null;
	[SerializeField] private string				m_friendListItemPath = null;
	
	[SerializeField] private DailyEventRewardView[] m_rewardView = null;

	[SerializeField] private GameObject 		m_kakaoGroup = null;
	[SerializeField] private GameObject 		m_guestGroup = null;

	/// <summary>
	/// Set by ShowPanel and cleared by OnCloseBtn; OnEndTransition deactivates only while it is
	/// false, so a close transition ending after a new popup leaves the panel active.
	/// </summary>
	private bool m_doNotDeactivate = false;
	private int m_inviteCount = 0;
	/// <summary>
	/// Holds absolute values of invited user ids; SetFriendDataList also applies Math.Abs to
	/// user_id, so both sides are compared with the same sign.
	/// </summary>
	private HashSet<long> m_sentUserList = new HashSet<long>();

	/// <summary>
	/// The list item whose invite is in flight, set by OnInvite and used by CheckReward to disable
	/// its button; ClearList resets it.
	/// </summary>
	private ArenaFriendListItem m_eventItem = null;
	
	private long m_eventID = 0L;

	private bool m_modeSelect = false;
	private bool m_guestMode = false;

	/// <summary>
	/// Starts true so the first popup builds the list; CheckReward sets it again so the next close
	/// clears the list and the next popup rebuilds it.
	/// </summary>
	private bool m_needToRefreshList = true;

	private SNSFriend[] m_friendData = null;

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		m_pagedList.SetRefreshUserListCB(RefreshUserList);
	}
	
	/// <summary>
	/// Call by MainMenuPanelController to popup this panel.
	/// </summary>
	public void Popup()
	{
		if(!m_modeSelect)
		{
			m_modeSelect = true;
			// Login type is read only on the first Popup; later calls reuse this mode.
			m_guestMode = (SystemManager.Instance.userInfo.userLoginType == UserLoginType.Guest);
			ActivateGroup();
		}

		if(!m_guestMode)
		{
			// ShowPanel is reached from ResponseInvitationList, so if the request fails the panel
			// is not shown.
			DoRequestInvitationList();
		}
		else
		{
			ShowPanel();
		}
	}
	
	private void ActivateGroup()
	{
		m_guestGroup.SetActive(m_guestMode);
		m_kakaoGroup.SetActive(!m_guestMode);		
	}
	
	private void DoRequestInvitationList()
	{
		PacketDef packet = null;
		if(IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvitationList, out packet))
		{
			BeginQueryState(true);
			(packet as KakaoInvitationSentListSR).RequestInviteList(ResponseInvitationList);
		}
	}
	
	private void ResponseInvitationList(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			if(resultCode == ErrorCode.NONE)
			{
				m_sentUserList.Clear();
				
				RecvInvitationSentList[] inviteInfo = recvData as RecvInvitationSentList[];
				int resultLength = inviteInfo.Length;
			
				if(resultLength == 0)
				{
					m_inviteCount = 0;
				}
				else
				{
					// The invite count comes from the first entry only; every entry adds its
					// toIdx, parsed as long and made non-negative.
					m_inviteCount = inviteInfo[0].inviteCount;
				
					for(int i=0 ; i<resultLength ; i++)
					{
						m_sentUserList.Add(System.Math.Abs(long.Parse(inviteInfo[i].toIdx)));
					}
				}
			
				ShowPanel();
			}
			else
			{
				DebugUtil.Warning("ResponseInvitationList error with code "+resultCode, false);
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);				
			}
		}
	}
	
	private void ShowPanel()
	{
		Activate();
		
		gameUIManager.SetInvisiblePanelForMenu(false, this);
		
		if(!m_guestMode)
		{
			ShowRewardStatus();
			UpdateInvitationStatus();
		}
		
		m_doNotDeactivate = true;
		m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
		UIPanelManager.instance.BringIn(m_mainPanel);
	}

	private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
	{
		if(m_needToRefreshList)
		{
			// Cleared before building, so later popups keep the existing items unless CheckReward
			// marked the list dirty.
			m_needToRefreshList = false;
			
			if(!m_guestMode)
			{
				SetFriendDataList();
				
				// sets up the list a few frames later in a separate coroutine.
				StartCoroutine(RefreshList_late());
			}
		}
	}
	
	private IEnumerator RefreshList_late()
	{
		int i = 0;
		while(i < 2)
		{
			yield return null;
			
			i += 1;
		}

		m_pagedList.SetupWithData(m_friendData);
	}
	
	private void SetFriendDataList()
	{
		BaseSNSManager currentSNS = SystemManager.Instance.socialNetworkSystem.snsManager;
		SNSFriendList friendList = currentSNS.nomalFriends;
		
		SNSFriend user = null;
		
		List<SNSFriend> list = new List<SNSFriend>();
		
		friendList.LoopReady();
		while(friendList.Next())
		{
			user = friendList.CurrentValue();
			
			// Only for this SNS type are already-invited friends left out; other types list every
			// friend.
			if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
			{
				if(!m_sentUserList.Contains(System.Math.Abs(user.user_id)))
				{
					list.Add(user);
				}
			}
			else
			{
				list.Add(user);
			}
		}
		
		m_friendData = list.ToArray();
	}

	private void ClearList()
	{
		m_eventItem = null;
		
		m_pagedList.ClearList();
	}

	private void RefreshUserList(object[] dataList)
	{
		GameObject itemPrefab = FileSystemUtil.Load(m_friendListItemPath) as GameObject;
		
		SystemManager sysMgr = SystemManager.Instance;
		
		// Guests get no items.
		if(sysMgr.userInfo.userLoginType != UserLoginType.Guest)
		{
			BeginQueryState(false);
			
			UIListItemContainer userItem = null;
			ArenaFriendListItem item = null;

			int count = dataList.Length;
			SNSFriend user = null;
			for(int i = 0; i < count ; i++)
			{
				user = (SNSFriend)dataList[i];

				userItem = m_pagedList.CreateUserItem(itemPrefab);
				
				item = userItem.GetComponent<ArenaFriendListItem>();
				item.SetData(user.user_id, user.nickname, user.profile_image_url);
				item.InviteConfirmed += OnInvite;
			}
			
			EndQueryState();
		}
		
		itemPrefab = null;
	}

	private void ShowRewardStatus()
	{
		DailyRewardXmlLoader rewardData = SystemManager.Instance.dailyRewardList;
		int baseID = 1000;
		
		int i = 0;
		int count = m_rewardView.Length;
		
		for(; i<count ; i++)
		{
			// View i shows reward id baseID+i+1: view 0 shows 1001, view 1 shows 1002.
			m_rewardView[i].ShowItem(rewardData.GetCommonRewardData(baseID+i+1));
		}
	}
	
	private void UpdateInvitationStatus()
	{
		ui_stringTbl uistringTBL = DefaultDBAccessor.Instance.UIStringTable;
		
		string countFormat = uistringTBL.GetPreloadedRow(4601).text;
		string progressFormat = uistringTBL.GetPreloadedRow(4602).text;
		
		m_invitationCount.Text = string.Format(countFormat, m_inviteCount);
		m_invitationProgress.Text = string.Format(progressFormat, m_inviteCount, c_friendInviteMax);
		
		// E.g. 25 invites give progress 25/30 ≈ 0.83.
		m_invitationProgress.Value = m_inviteCount/(float)c_friendInviteMax;
	
		// Completed tiers: with 25 invites min(25,30)/10 = 2, so views 0 and 1 show AlreadyChecked
		// and the rest NotChecked; counts above 30 clamp to 3.
		int resetToNotYetRewardTerm = Mathf.Min(m_inviteCount, c_friendInviteMax)/c_friendsForEachReward;
		
		int i = 0;
		int count = m_rewardView.Length;
		for(; i<resetToNotYetRewardTerm ; i++)
		{
			m_rewardView[i].ShowCheck(DailyEventRewardView.CheckState.AlreadyChecked);
		}

		for(; i<count ; i++)
		{
			m_rewardView[i].ShowCheck(DailyEventRewardView.CheckState.NotChecked);
		}
	}
	
	private void DoRequestInvite()
	{
		PacketDef packet = null;
		if(IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InviteFriend, out packet))
		{
			BeginQueryState(true);
			(packet as KakaoInviteFriendSR).RequestInvite(ResponseInvite, m_eventID);
		}
	}

	private void ResponseInvite(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			if(resultCode == ErrorCode.NONE)
			{
				MessageController mc = GlobalUIManager.instance.MessageBox;
				
				RecvInviteFriend inviteResult = (RecvInviteFriend)recvData;

				// ErrorNumber 0 means the server accepted, and the SNS message is then sent as a
				// request; -1, -2 and -3 each map to their own popup.
				if(inviteResult.ErrorNumber == 0)
				{
					SendSNSInvitation(true);
				}
				else
				{
					switch(inviteResult.ErrorNumber)
					{
					case -1: 
						mc.Popup(9021, MSG_BTN_STYLE.OK);
						break;
					case -2: 
						mc.Popup(9023, MSG_BTN_STYLE.OK);
						break;
					case -3: 
						mc.Popup(9019, MSG_BTN_STYLE.OK);
						break;
					default:
						DebugUtil.Log("ResponseInvite : Unhandled ErrorNumber "+inviteResult.ErrorNumber, false);
						break;
					}
				}
			}
			else
			{
				DebugUtil.Warning("ResponseInvite error with code "+resultCode, false);
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);				
			}
		}
	}

	public void SendSNSInvitation(bool msgTypeAsRequest = false)
	{
		SocialNetworkSystem snsSystem = SystemManager.Instance.socialNetworkSystem;
		BaseSNSManager snsManager = snsSystem.snsManager;
		ui_stringTbl strTbl = DefaultDBAccessor.Instance.UIStringTable;

		bool isFacebook = SystemManager.Instance.serviceMgr.currentSetting.snsType==SNSType.Facebook;
		
		// For every SNS type but this one, a query state is held until OnResponseSNSMessage ends
		// it; both methods test the same type so Begin and End stay paired.
		if(!isFacebook)
		{
			BeginQueryState(true);
		}
		
		snsSystem.m_CompleteMessageSend = OnResponseSNSMessage;

		string eventMessage = strTbl.GetPreloadedRow(10012).text;
		
		// m_eventID from OnInvite is the recipient; true selects ACT_GIFT, false TEXT_IMAGE.
		snsManager.SendSNSMessage(m_eventID.ToString(), eventMessage, msgTypeAsRequest?SendMsg_type.ACT_GIFT:SendMsg_type.TEXT_IMAGE);
		
	}
	
	private void OnResponseSNSMessage(int resultCode, string resultMsg)
	{
		if(SystemManager.Instance.serviceMgr.currentSetting.snsType != SNSType.Facebook)
		{
			EndQueryState();
		}
		
		SystemManager.Instance.socialNetworkSystem.m_CompleteMessageSend = null;

		// A failed SNS send ends the flow with no message; only success reaches DoRequestComplete.
		if(resultCode != ErrorCode.NONE)
		{

		}
		else
		{
			DoRequestComplete();
		}
	}

	private void DoRequestComplete()
	{
		PacketDef packet = null;
		if(IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InviteComplete, out packet))
		{
			BeginQueryState(true);
			(packet as KakaoInviteCompleteSR).RequestInviteComplete(ResponseComplete, m_eventID);
		}
	}

	private void ResponseComplete(object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();

			MessageController mc = GlobalUIManager.instance.MessageBox;
			
			if(resultCode == ErrorCode.NONE)
			{
				// CheckReward runs only when the user confirms this popup.
				mc.Popup(9018, MSG_BTN_STYLE.OK, new MsgBtnCB(CheckReward));
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
				
				Debug.LogWarning("ResponseComplete error with code "+resultCode);
			}
		}
	}
	
	private void CheckReward()
	{
		// The count is advanced locally, not re-fetched from the server.
		m_inviteCount += 1;
		
		int maxCheck = m_rewardView.Length;
		// E.g. count 20: 20/10 = 2 gives index 1, and since 20%10 == 0 and 20 <= 30, message 9022
		// shows view 1's LoadedString, which is empty unless that view built item text.
		int index = Mathf.Min(m_inviteCount/c_friendsForEachReward, maxCheck)-1;
	
		if(m_inviteCount%c_friendsForEachReward == 0 && m_inviteCount <= c_friendInviteMax)
		{
			DailyEventRewardView rewardView = m_rewardView[index];
			MessageController.BuiltText text = MessageController.BuildFormatMessage(9022, rewardView.LoadedString);

			GlobalUIManager.instance.MessageBox.Popup(text, MSG_BTN_STYLE.OK);
		}
		
		if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
		{
			m_eventItem.DisableButton();
		}
		UpdateInvitationStatus();
		
		// Marks the list dirty so the next close clears it and the next popup filters out the
		// friend just invited.
		m_needToRefreshList = true;
	}

	private void OnInvite(long snsID, ArenaFriendListItem item)
	{
		m_eventID = snsID;
		m_eventItem = item;

		DoRequestInvite();
	}

	private void OnCloseBtn()
	{
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		
		gameUIManager.SetInvisiblePanelForMenu(true, this);

		m_doNotDeactivate = false;
		
		UIPanelManager.instance.MoveBack();
	}

	private void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if(!m_doNotDeactivate)
		{
			// Only a dirty list is discarded; otherwise its items stay for the next popup.
			if(m_needToRefreshList && !m_guestMode)
			{
				ClearList();
				m_friendData = null;
			}

			Deactivate();
		}
	}
}
