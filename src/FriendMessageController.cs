/*
 * Lets the player post an SNS message to their own feed or send it to one chosen friend, then asks
 * the game server for a reward. PopupToSelect posts at once unless the SNS type is KakaoTalk. In
 * that case it stores the messages and type, lists the Kakao-type friend accounts, and shows the
 * panel. A row's Send event opens a Yes/No box, and confirming runs SendMessageToFriend behind a
 * local cooldown check. OnResponseSNSMessage then requests the reward, whose reply ends in an item
 * dialog, or passes the failure to the one-shot error callback.
 */
using System;
using UnityEngine;

public class FriendMessageController : BaseNetworkPanel
{
	public delegate void ErrorCB(int resultCode);

	/// <summary>
	/// Passed to the error callback instead of an SNS result when KakaoMessageDelay rejects the
	/// send before anything is sent.
	/// </summary>
	public const int c_errorCode_MessageDealyLocalCheck = -990001;
	[SerializeField] UIScrollList m_friendList;
	[SerializeField] string m_friendListItemPath = "Prefabs/Common/GlobalUI/FriendMessageListItem";
	[SerializeField] GameObject m_noFriendDescGroup;

	string m_shortMessage;
	string m_snsMessage;

	/// <summary>
	/// Kept from the friend pick until the SNS reply; anything other than None makes a successful
	/// send request a reward.
	/// </summary>
	SNSMessageType	m_msgType;
	int m_eventToIdx = 0;
	/// <summary>
	/// One-shot: it is cleared after every SNS reply and after a cooldown rejection, so it must be
	/// set again before each send.
	/// </summary>
	ErrorCB m_errorCB = null;
	/// <summary>
	/// Starts true so Close does nothing until PopupToSelect has shown the panel.
	/// </summary>
	bool m_closed = true;

	#region Public API

	public void PopupToSelect(string message, string shortMsg, SNSMessageType msgType)
	{
		if (SystemManager.Instance.serviceMgr.currentSetting.snsType != SNSType.KakaoTalk)
		{
			SendSnsMessage(message);
		}
		else
		{
			m_snsMessage = message;
			m_shortMessage = shortMsg;
			m_msgType = msgType;

			Activate();
			RefreshList();

			UIPanelManager.instance.BringIn(m_mainPanel);

			m_closed = false;
		}
	}

	public void SendSnsMessage(string message)
	{
		SocialNetworkSystem snsSystem = SystemManager.Instance.socialNetworkSystem;
		// Hooked before sending so the reply reaches OnResponseSNSMessage, which unhooks it again.
		snsSystem.m_CompleteMessageSend = OnResponseSNSMessage;

		BaseSNSManager snsManager = snsSystem.snsManager;
		snsManager.SendSNSMessage(snsManager.userID, message, SendMsg_type.post);
	}

	#endregion

	void RefreshList()
	{
		BeginQueryState();

		m_friendList.ClearList(true);
		GameObject listItemPrefab = FileSystemUtil.Load(m_friendListItemPath) as GameObject;

		SystemManager system = SystemManager.Instance;
		FriendsManager friendsManager = system.userInfo.charInfoSystem.friendsManager;
		int[] idxList = friendsManager.UserIdxList;
		int count = idxList.Length;

		UserFriendList account = null;
		UIListItemContainer itemContainer = null;
		FriendMessageListItem listItem = null;
		bool noFriendOnAccount = true;

		// Only accounts of type Kakao get a row; each row's Send event is wired to OnSendClicked.
		m_friendList.BeginBatch();
		for (int i=0; i<count; ++i)
		{
			account = friendsManager.GetAccount(idxList[i]);

			if (account.accountType == AccountType.Kakao)
			{
				itemContainer = m_friendList.CreateItem(listItemPrefab);
				listItem = itemContainer.GetComponent<FriendMessageListItem>();

				listItem.SetData(account);
				listItem.Send += OnSendClicked;

				noFriendOnAccount = false;
			}
		}
		m_friendList.EndBatch();
		listItemPrefab = null;

		EndQueryState();
		
		// Example: five friends, none of type Kakao, leave noFriendOnAccount true, so the
		// no-friend group goes to the UI layer and shows; one Kakao friend hides it.
		TagLayerID destLayer = noFriendOnAccount ? TagLayerID.UI : TagLayerID.Invisible;
		SystemUtil.SetLayerRecursively(m_noFriendDescGroup, destLayer);
	}
	#region Events

	void OnSendClicked(int toIdx, long snsID, FriendMessageListItem item)
	{
		BaseSNSManager snsManager = SystemManager.Instance.socialNetworkSystem.snsManager;
		// Stored because the Yes/No callback takes no arguments; OnSendConfirmed reads it back.
		m_eventToIdx = toIdx;
		MessageController.BuiltText text;
		string friendName = snsManager.appFriends.GetFriendName(snsID);
		text = MessageController.BuildFormatMessage(9024, m_shortMessage, friendName );

		GlobalUIManager.instance.MessageBox.Popup(text, MSG_BTN_STYLE.Yes_No,
			new MsgBtnCB(OnSendConfirmed),
			null);
	}

	void OnSendConfirmed()
	{
		SendMessageToFriend(m_snsMessage, m_eventToIdx, m_msgType);
	}

	void OnCloseBtn()
	{
		Close();
	}

	#endregion
	#region API

	public void Close( bool immediate = false )
	{
		// Makes repeated calls, e.g. from the close button and after a successful send, do
		// nothing.
		if ( m_closed == true )
			return;

		m_closed = true;

		DeactivateAfterTransition();

		if ( immediate )
		{
			UIPanelManager.instance.DismissImmediate();
		}
		else
		{
			UIPanelManager.instance.MoveBack();
		}

		// The list is cleared so the next PopupToSelect rebuilds it from current friend data.
		BeginQueryState();
		m_friendList.ClearList(true);
		EndQueryState();
	}

	public void SendMessageToFriend(string message, int toIdx, SNSMessageType msgType)
	{
		SystemManager system = SystemManager.Instance;
		GlobalUIManager ui = GlobalUIManager.instance;
		UserFriendList desiredFriend = system.userInfo.charInfoSystem.friendsManager.GetAccount(toIdx);

		// The recipient is addressed by the account's FacebookID, sent as its decimal string.
		long snsID = desiredFriend.FacebookID;

		// When the cooldown check fails nothing is sent and no query state is begun.
		if ( KakaoMessageDelay.CheckFriendMsgCooltime(toIdx, true) )
		{
			BeginQueryState();

			m_msgType = msgType;
			m_eventToIdx = toIdx;
			SocialNetworkSystem snsSystem = system.socialNetworkSystem;
			snsSystem.m_CompleteMessageSend = OnResponseSNSMessage;

			// Literal backslash-n pairs in the text become real line breaks.
			message = message.Replace("\\n", "\n");
			// ItemSent goes as friend_post; every other type as a plain post.
			SendMsg_type type = (msgType == SNSMessageType.ItemSent) ? SendMsg_type.friend_post : SendMsg_type.post;
			snsSystem.snsManager.SendSNSMessage(snsID.ToString(), message, type );

		}
		else
		{
			if ( m_errorCB != null )
			{
				m_errorCB(c_errorCode_MessageDealyLocalCheck);
				m_errorCB = null;
			}
			else
			{
				ui.MessageBox.Popup(10003, MSG_BTN_STYLE.OK);
			}
		}
	}
	#endregion

	#region SNS Message Sent CB
	void OnResponseSNSMessage(int resultCode, string resultMsg)
	{
		// Ends the query state begun by SendMessageToFriend.
		EndQueryState();
		SystemManager.Instance.socialNetworkSystem.m_CompleteMessageSend = null;

		// Zero and positive codes count as success, negative ones as failure.
		if ( resultCode >= 0 )
		{
			// Return-reward exist :: send to our server
			if ( m_msgType != SNSMessageType.None )
			{
				DoRequestMessageReward(m_eventToIdx, m_msgType);
			}
			else
			{
				GlobalUIManager.instance.MessageBox.Popup(10001, MSG_BTN_STYLE.OK);
			}
			
			// The direct-post path never activated the panel, so Close is skipped there.
			if (PanelActivated)
			{
				Close();
			}
		}
		else
		{
			if ( m_errorCB != null )
			{
				m_errorCB(resultCode);
			}
		}
		m_errorCB = null;
	}

	void DoRequestMessageReward(int toIdx, SNSMessageType msgType)
	{
		PacketDef packetDef;
		// When requests are not allowed, no query state is begun and no reward is asked for.
		if ( IsOkToRequest == false )
			return;
		if (	SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MessageReward, out packetDef) )
		{
			BeginQueryState();
			KakaoMessageRewardSR packet = packetDef as KakaoMessageRewardSR;
			packet.RequestMsgReward(ResponseMessageReward, toIdx, msgType);
		}
	}

	void ResponseMessageReward(object recvData, int resultCode)
	{
		if ( IsOkToReceiveData == false )
			return;
		
		{
			EndQueryState();

			if ( resultCode == 0 )
			{
				RecvMessageReward rewardInfo = recvData as RecvMessageReward;

				// An invalid reward code means no reward, shown with an empty name; a valid one
				// first queries the item text table and shows the dialog from OnItemText.
				if ( SystemManager.Instance.itemTbl.isValidItemCode((uint)rewardInfo.code) )
				{
					DefaultDBAccessor.Instance.ItemInfoTable.Query(rewardInfo.code, OnItemText );
				}
				else
				{
					// no reward
					ShowItemDialog(string.Empty);
				}
			}
			else
			{
				DebugUtil.Warning("ResponseMessageReward : error with code " + resultCode);
				// When PopupGlobalError returns false, message 9026 is shown instead.
				if ( GlobalUIManager.instance.MessageBox.PopupGlobalError( resultCode , false, true) == false )
				{
					GlobalUIManager.instance.MessageBox.Popup(9026, MSG_BTN_STYLE.OK);
				}
			}
		}
	}

	void OnItemText(ItemTextInfo info)
	{
		ShowItemDialog(info.name);
	}

	void ShowItemDialog(string itemName)
	{
		if ( PanelActivated )
		{
			Close();
		}
		
		MessageController.BuiltText text;
		text = MessageController.BuildFormatMessage(9025, itemName);
		
		GlobalUIManager.instance.MessageBox.Popup(text, MSG_BTN_STYLE.OK);
	}
	#endregion

	#region External Interface

	public void SetErrorCallback(ErrorCB callback)
	{
		m_errorCB = callback;
	}

	#endregion
}
