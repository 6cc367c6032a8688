/*
 * Runs the mailbox panel. It requests the mail list, rebuilds the scroll list newest first, and
 * then shows the panel. It also handles each mail row's buttons: take an item, take currency,
 * accept help, receive a ticket, and delete. Each button handler stores the clicked row in
 * m_curSel and sends one request. The matching receive callback removes that row when the result
 * allows it, refreshes the count label and empty icon, shows a popup on failure, and clears
 * m_curSel. BeginQueryState and EndQueryState bracket every request. Closing the panel undoes the
 * steps that opened it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 우편물
/// </summary>
public class MailboxController : BaseNetworkPanel
{
	#region Base Game - Serialized Inspector variables
	[SerializeField]
	private string	m_mailListItemPath		= "Prefabs/UI/Scene/04/MailListItem";
	[SerializeField]
	private UIScrollList	m_mailList;
	[SerializeField]
	private UIStateToggleBtn m_noMessageIcon;

	[SerializeField]
	private SpriteText	m_mailCount;	
	#endregion Base Game - Serialized Inspector variables

	#region Base Game - private variables
	/// <summary>
	/// Row whose button was pressed last. Receive callbacks remove this row, so it must be set
	/// before the request goes out; every callback resets it to null afterwards.
	/// </summary>
	IUIListObject		m_curSel;

	/// <summary>
	/// Captured by OnGetTokenItemBtn and applied to the local balances only when the token request
	/// returns 0.
	/// </summary>
	RecvMailTokenType	m_curReqTokenType;
	int					m_curReqTokenAmount;

	/// <summary>
	/// Count shown in the label. A rebuild sets it, and each removal decrements it instead of
	/// recounting the list.
	/// </summary>
	int					m_curMailCount;
	#endregion Base Game - private variables

	#region Public Methods
	public void DoRequestMailbox()
	{
		// Returns without a request or query state while the slide menu cannot be shown.
		if ( !BaseSlideCamMenu.CanShowSlideMenu )
		{
			return;
		}
		
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailList, out packetDef);
			if (result)
			{
				// Opens the query state before sending; RecvMailbox ends it.
				BeginQueryState(true);
				((MailListSR)packetDef).RequestMailList(RecvMailbox);
			}
		}
	}
	#endregion Public Methods
	
	#region Private Methods
	void RecvMailbox(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();
			
			SystemManager system = SystemManager.Instance;

			// Only result code 0 rebuilds the list and opens the panel; any other code shows the
			// global error and leaves the panel closed.
			if (resultCode == 0)
			{
				//우편리스트
				RecvMailData[] mailData = (RecvMailData[])recvData;
				
				// Returns the idx of the newest mail, or 0 when the list is empty.
				int newMailbox = UpdateMailList( mailData );
				
				//상단 아이콘
				((TownSceneMain)system.sceneMain).NoticeIconCtrl.DeleteIcon( TownNoticeIcon.Mail );
				
				//최근 인덱스 갱신
				LocalUserInfoSystem local_info			= system.localUserInfo;
				// Stores the newest idx and saves at once, so it persists locally; for example, 40
				// after a list containing idx 12, 40 and 7.
				local_info.Info.recentMail_Idx			= newMailbox;
				local_info.Save();
				
				//다이얼로그 보여줌
				Activate();
				// Opening sequence; OnCloseBtn reverses each of these steps.
				DisableMainCameraAfterTransition();
				UIPanelManager.instance.BringIn (m_mainPanel);

				gameUIManager.activePanel = this;
				gameUIManager.SetInvisiblePanelForMenu(false, this);
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
			}
		}
	}
	
	int UpdateMailList(RecvMailData[] data)
	{
		//배치 준비
		BeginQueryState(false);
		// Rebuilds from scratch, so stale rows never survive a new list.
		m_mailList.ClearList(true);
		
		//속도 높이는 방법
		m_mailList.clipContents = false;
		
		//우편물 번호 순으로 소팅 (1차적으로 한서버에 섞이더라도 디비상에서는 가능하나 단건일때 순서 보장X)
		List<RecvMailData> list = new List<RecvMailData>(data);
		// After the sort, list[0] holds the highest idx. The return value relies on this: idx 12,
		// 40, 7 become 40, 12, 7, and 40 is returned.
		list.Sort( postIdxCompare_DescendingOrder );
		
		//프리팹 로딩
		GameObject loadedPrefab = (GameObject)FileSystemUtil.Load(m_mailListItemPath);
		
		//배치 시작
		m_mailList.BeginBatch();
		
		int amountOfMail = list.Count;
		for (int i = 0; i < amountOfMail;  ++i)
		{
			//아이템 생성
			IUIListObject item = m_mailList.CreateItem(loadedPrefab);
			MailListItem listItem = item.gameObject.GetComponent<MailListItem>();
			
			//각종 데이터 세팅
			listItem.SetupData( list[i] );
			// Every button callback hands back the row and its post idx, and the handlers below
			// rely on both.
			listItem.SetupCallbacks( OnGetItemBtn, OnAcceptHelpBtn, OnRecvTicketBtn, OnDeleteMsgBtn, OnGetTokenItemBtn );
			
			// Keeps the mail record on the list item itself.
			item.Data = list[i];
			
			//갱신 리스트에 우선 추가
			MailListItemNameUpdater.AddItemToUpdate (listItem);
		}
		
		//리스트에 추가
		m_mailList.EndBatch();
		
		//GC를 위해 넣어둠(GameObject를 담아뒀기 때문)
		loadedPrefab = null;

		//갱신 리스트 실행
		MailListItemNameUpdater.DoIt();
		
		//우편물이 없을때 차단 아이콘
		UpdateNoMessageIcon();
		
		//우편물 카운트 갱신
		m_curMailCount = amountOfMail;
		// The no-message icon above uses the list's own Count, while this label uses
		// m_curMailCount.
		UpdateMailCount();

		//리스트 배치 완료후 클리핑 허용
		StartCoroutine(TurnOnClipping());
		
		//배치 완료
		EndQueryState();

		//가장 최근 우편물 번호
		return (amountOfMail > 0) ? list[0].idx : 0;
	}

	IEnumerator TurnOnClipping()
	{
		// Waits one frame so clipping returns only after the batch has been laid out.
		yield return null;
		m_mailList.clipContents = true;
	}
	
	int postIdxCompare_DescendingOrder(RecvMailData p1, RecvMailData p2)
	{
		// Arguments are swapped so a larger idx sorts first, which gives descending order.
		return p2.idx.CompareTo(p1.idx);
	}
	
	void UpdateNoMessageIcon()
	{
		//텅비었으면 차단 아이콘
		bool noMessages = m_mailList.Count == 0;
		// Reads the list after any removal, so callers run it after RemoveMailItem.
		m_noMessageIcon.gameObject.SetActive( noMessages );
	}
	
	void UpdateMailCount()
	{
		// For example, five mails show "(5/70)"; the second figure is fixed at 70 here.
		m_mailCount.Text = string.Format("({0}/{1})", m_curMailCount, 70);
	}
	
	void RemoveMailItem(IUIListObject item)
	{
		m_mailList.RemoveItem( item, true );
		// Decrements instead of recounting; callers pass the selected row only after a successful
		// result.
		--m_curMailCount;
		UpdateMailCount();
	}
	#endregion Private Methods

	#region Private Methods - Get Item
	void DoRequestGetItem(int postIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			// Uses the same packet as the token request; only the callback differs.
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailItemRecv, out packetDef);
			if (result)
			{
				BeginQueryState(true);
				((MailReceiveItemSR)packetDef).RequestMailReceiveItem(ReceiveGetItem, postIdx);
			}
		}
	}
	
	void ReceiveGetItem(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			if (resultCode == 0)
			{
				RemoveMailItem(m_curSel);
				UpdateNoMessageIcon();
			}
			else
			{
				MessageController MsgBox = GlobalUIManager.instance.MessageBox;
				switch (resultCode)
				{
				// Result codes -1 and -300 get their own popups; every other nonzero code goes to
				// the global error popup.
				case -1:
					DebugUtil.Warning("Mailboxcontroller : Error occurred from ReceiveGetItem - Invalid user info");
					MsgBox.Popup(3007, MSG_BTN_STYLE.OK);
					break;
				case -300:
					MsgBox.Popup(3002, MSG_BTN_STYLE.OK);
					break;
				default:
					GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
					break;
				}
			}

			// Cleared on both success and failure, so a later response cannot remove a stale row.
			m_curSel = null;
			EndQueryState();
		}
	}
	#endregion Private Methods - Get Item
	
	#region Private Methods - Get Token
	void DoRequestGetToken(int postIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			// The shared item-receive request; the callback applies the stored token type and
			// amount.
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailItemRecv, out packetDef);
			if (result)
			{
				BeginQueryState(true);
				((MailReceiveItemSR)packetDef).RequestMailReceiveItem(ReceiveGetToken, postIdx);
			}
		}
	}
	
	void ReceiveGetToken(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			if (resultCode == 0)
			{
				RemoveMailItem(m_curSel);
				UpdateNoMessageIcon();

				UserInfoSystem userInfo = SystemManager.Instance.userInfo;
				
				// Adds the amount stored at click time to the matching local balance. A type
				// outside these four still removes the row but changes no balance.
				switch (m_curReqTokenType)
				{
				case RecvMailTokenType.Caramel:
					userInfo.caramel += m_curReqTokenAmount;
					break;
				case RecvMailTokenType.Coin:
					userInfo.leaf += m_curReqTokenAmount;
					break;
				case RecvMailTokenType.Key:
					userInfo.arenaKey += m_curReqTokenAmount;
					break;
				case RecvMailTokenType.ArenaPoint:
					userInfo.arenaPoint += m_curReqTokenAmount;
					break;
				}
			}
			else
			{
				switch (resultCode)
				{
				case -1:
					DebugUtil.Warning("Mailboxcontroller : Error occurred from ReceiveGetItem - Invalid user info");
					GlobalUIManager.instance.MessageBox.Popup(3007, MSG_BTN_STYLE.OK);
					break;
				default:
					GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
					break;
				}
			}
			m_curSel = null;
			EndQueryState();
		}
	}
	#endregion Private Methods - Get Token
	
	#region Private Methods - Accept Help
	void DoRequestAcceptHelp(int postIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailAcceptHelp, out packetDef);
			if (result)
			{
				BeginQueryState(true);
				((MailAcceptHelpSR)packetDef).RequestMailAcceptHelp(ReceiveAcceptHelp, postIdx);
			}
		}
	}
	
	void ReceiveAcceptHelp(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			// Here the query state ends before the result is handled, unlike the other callbacks.
			EndQueryState();
			MessageController MsgBox = GlobalUIManager.instance.MessageBox;
			
			if (resultCode != -1)
			{
				// Codes other than -1 go first to PopupGlobalError. When it returns false, the row
				// is removed and codes 0, -2 and -3 each get their own popup.
				if (!GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, false, true))
				{
					RemoveMailItem(m_curSel);
					UpdateNoMessageIcon();
					
					switch (resultCode)
					{
					case 0:
						MsgBox.Popup(3004, MSG_BTN_STYLE.OK);
						break;
					case -2:
						MsgBox.Popup(3005, MSG_BTN_STYLE.OK);
						break;
					case -3:
						MsgBox.Popup(3006, MSG_BTN_STYLE.OK);
						break;
					}
				}
			}
			else
			{
				DebugUtil.Warning("ReceiveAcceptHelp error : " + resultCode);
				MsgBox.Popup(3007, MSG_BTN_STYLE.OK);
			}
			
			m_curSel = null;
		}
	}
	#endregion Private Methods - Accept Help
	
	#region Private Methods - Receive a Ticket
	void DoRequestTicketRecv (int postIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			// Ticket receipt reuses the accept-help packet with a different callback.
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailAcceptHelp, out packetDef);
			if (result)
			{
				BeginQueryState(true);
				((MailAcceptHelpSR)packetDef).RequestMailAcceptHelp(ReceiveTicket, postIdx);
			}
		}
	}
	
	void ReceiveTicket(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			if (resultCode == 0)
			{
				//티켓 충전기능도 동작해야됨
				SystemManager system = SystemManager.Instance;
				// On success adds one ticket locally and then lets the recharge timer check
				// whether it should stop.
				system.userInfo.ticket += 1;
				system.ticketRechargeTimer.StopIfConditionIsOver();

				RemoveMailItem(m_curSel);
				UpdateNoMessageIcon();
			}
			else
			{
				switch (resultCode)
				{
				case -1:
					DebugUtil.Warning("Mailboxcontroller : Error occurred from ReceiveGetItem - Invalid user info");
					GlobalUIManager.instance.MessageBox.Popup(3007, MSG_BTN_STYLE.OK);
					break;
				default:
					GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
					DebugUtil.Warning("Mailboxcontroller : Error code - " + resultCode);
					break;
				}
			}
			m_curSel = null;
			EndQueryState();
		}
	}
	#endregion Private Methods - Receive a Ticket
	
	#region Private Methods - Delete
	void DoRequestDelete(int postIdx)
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef;
			bool result = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MailDelete, out packetDef);
			if (result)
			{
				BeginQueryState(true); 
				((MailDeleteSR)packetDef).RequestDelete(RecvDelete, postIdx);
			}
		}
	}
	
	void RecvDelete(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			if (resultCode == 0)
			{
				RemoveMailItem(m_curSel);
				UpdateNoMessageIcon();
			}
			else
			{
				DebugUtil.Warning("MailboxController : delete failed with code " + resultCode);
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
			}
			
			m_curSel = null;
			EndQueryState();
		}
	}
	#endregion Private Methods - Delete

	#region Event Hadles
	void OnGetItemBtn(IUIListObject listItem, int postIdx)
	{
		// Every handler stores the row before requesting, because the callback removes whatever
		// m_curSel holds.
		m_curSel = listItem;
		DoRequestGetItem(postIdx);
	}
	void OnAcceptHelpBtn(IUIListObject listitem, int postIdx)
	{
		m_curSel = listitem;
		DoRequestAcceptHelp( postIdx );
	}
	void OnRecvTicketBtn(IUIListObject listitem, int postIdx)
	{
		m_curSel = listitem;
		DoRequestTicketRecv( postIdx );
	}
	void OnDeleteMsgBtn(IUIListObject listitem, int postIdx)
	{
		m_curSel = listitem;
		DoRequestDelete( postIdx );
	}
	void OnGetTokenItemBtn (IUIListObject listitem, int postIdx, RecvMailTokenType type, int amount)
	{
		m_curSel = listitem;
		
		// Kept until ReceiveGetToken, since the response does not carry them back.
		m_curReqTokenType = type;
		m_curReqTokenAmount = amount;
		
		DoRequestGetToken( postIdx );
	}
	
	void OnCloseBtn()
	{
		// Resets the row name updater that UpdateMailList filled, before the panel leaves.
		MailListItemNameUpdater.Reset();
		
		DeactivateAfterTransition();
		EnableMainCamera();
		
		UIPanelManager.instance.MoveBack ();

		gameUIManager.activePanel = null;
		gameUIManager.SetInvisiblePanelForMenu(true, this);
	}
	#endregion
}
