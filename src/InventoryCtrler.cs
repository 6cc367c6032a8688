/*
 * Runs the inventory menu: it asks the server for the item list, rebuilds the ItemManager from the
 * reply and draws paged inventory and equipment icons. A first DoRequestInventory(true) leads
 * through OnRecvInventory to OnResponseInventory, which opens the panel, slides the camera and
 * calls IconInit; later calls with false only redraw. The menu also sends sort requests with a
 * cooldown and buys extra slot rows through the lock items on the last page. It advances tutorial
 * states by chunk ID. m_firstInvenRequest and m_doNotDeactive link each request to its reply and
 * to the close transition.
 */
using UnityEngine;
using System.Collections;

public class InventoryCtrler : BaseSlideCamMenu, IItemToolTipCaller
{
	/// <summary>
	/// Seconds that SortDelay keeps the sort button disabled after a successful sort.
	/// </summary>
	const float c_itemSortDelay = 10f;
	/// <summary>
	/// Base slot count, subtracted from invenMax to work out how many expansions were bought and to
	/// pick the price tier.
	/// </summary>
	const int c_invenSlotDefault = 12;
	/// <summary>
	/// Slots added by one expansion; it is also the width of one lock row.
	/// </summary>
	const int c_invenExpandQty = 4;

	[SerializeField] ItemToolTipController m_tooltipCtrler = null;
	[SerializeField] ItemLvUpCtrler m_levelUpCtrler = null;
	[SerializeField] ItemSellQuantityPanel m_sellQtyCtrler = null;	
	[SerializeField] HeroItemIconManager m_equip = null;
	[SerializeField] HeroItemIconManager m_inven = null;
	/// <summary>
	/// Set only in IconInit, so itemMgr is null until the first inventory response has been shown.
	/// </summary>
	ItemManager m_itemMgr;
	
	/* INVENTORY */
	[SerializeField] SpriteText m_curPageText = null;
	[SerializeField] SpriteText m_maxPageText = null;
	/// <summary>
	/// Written by the MaxPage getter, which recomputes it on every read.
	/// </summary>
	int m_maxpage;
	[SerializeField] InventoryLockItem[] m_invenLocks = null;
	[SerializeField] UIButton m_sortBtn = null;
	[SerializeField] XYScaleBouncing m_sortBtnBouncing = null;
	[SerializeField] SpriteText m_sortText = null;
	
	/* FLAGS */
	bool m_doNotDeactive;
	/// <summary>
	/// Tells OnRecvInventory whether to open the menu (true) or only redraw (false).
	/// </summary>
	bool m_firstInvenRequest;
	/// <summary>
	/// True during the sort cooldown run by SortDelay.
	/// </summary>
	bool m_sortLock;
	/// <summary>
	/// Currency of the last unlock offer (true for caramel), kept for the charge prompt if the
	/// expansion fails.
	/// </summary>
	bool m_tempInvenExpandCashType;
	
	///////////////////////////////////////////////////////////
	/// ACCESSORS
	///////////////////////////////////////////////////////////
	
	/* ItemIconManager */
	public HeroItemIconManager equip
	{
		get { return m_equip; }
	}
	public HeroItemIconManager inven
	{
		get { return m_inven; }
	}
	
	public ItemManager itemMgr
	{
		get { return m_itemMgr; }
	}
	
	/// <summary>
	/// Counts one row beyond invenMax, which UpdateInvenLock shows as the unlockable row. With
	/// invenMax 12 and a slot_count of 12: 16 / 12 = 1, remainder 4, so 2 pages.
	/// </summary>
	int MaxPage
	{
		get
		{
			int inventory = SystemManager.Instance.userInfo.invenMax + c_invenExpandQty;
			m_maxpage = inventory / m_inven.slot_count;
			if (inventory % m_inven.slot_count != 0) m_maxpage++;
			return m_maxpage;
		}
	}
	
	/// <summary>
	/// While any of these sub-panels is open, OnCloseBtn does nothing.
	/// </summary>
	public bool Locked
	{
		get { return m_tooltipCtrler.PanelActivated || m_sellQtyCtrler.PanelActivated || m_levelUpCtrler.PanelActivated; }
	}
	
	//////////////////////////////////////////////////////////
	/// INIT
	//////////////////////////////////////////////////////////
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		// ICON MGR
		m_equip.invenCtrler = this;
		m_inven.invenCtrler = this;
		// Each lock gets its row index, which it hands back to OnInvenUnlock.
		for (int i = 0, cnt = m_invenLocks.Length; i < cnt; ++i)
		{
			m_invenLocks[i].Setup(i, OnInvenUnlock);
		}
	}
	
	
	////////////////////////////////////////////////////////
	/// REQUEST
	////////////////////////////////////////////////////////
	public void DoRequestInventory(bool firstRequest = true)
	{
		// Only first requests are dropped when the slide menu cannot be shown; refreshes skip this
		// check.
		if (false == CanShowSlideMenu && firstRequest) return;
		if (IsOkToRequest)
		{
			// Keeps a close transition that ends while this request is in flight from deactivating
			// the menu.
			m_doNotDeactive = true;
			PacketDef packet = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenList, out packet))
			{
				m_firstInvenRequest = firstRequest;
				BeginQueryState(true);
				((RequestInvenSR)packet).RequestInven(OnRecvInventory);
			}
		}
	}
	
	void OnRecvInventory(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();
			if (resultCode != 0)
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
			}
			ReceiveInvenList[] recv = (ReceiveInvenList[])recvData;
			
			UserInfoSystem userInfo = SystemManager.Instance.userInfo;
			ItemManager itemMgr = userInfo.user.reactor.itemMgr;
			// ItemManager and the icons are rebuilt only for the part whose Setup call returns
			// true.
			if (userInfo.SetupInvenItemsWithRecvPacket(recv))
			{
				itemMgr.InitializeInvenFromUserInfo(userInfo);
				m_inven.Update();
			}
			if (userInfo.SetupEquipItemsWithRecvPacket(recv))
			{
				itemMgr.InitializeEquipFromUserInfo(userInfo, true);
				m_equip.Update();
			}
			
			if (m_firstInvenRequest)
			{
				OnResponseInventory();
				m_firstInvenRequest = false;
			}
			else
			{
				UpdateInventory();
			}
		}
	}
	
	////////////////////////////////////////////////////////
	/// RESPONSE
	////////////////////////////////////////////////////////
	void OnResponseInventory()
	{
		UIPanelManager.instance.BringIn(transform.parent.name);
		gameUIManager.activePanel = this;
		/* NPC */
		
	    NpcManager npcMgr = SystemManager.Instance.characterSceneMain.npcMgr;
		npcMgr.HideNameCards(true);
		// Runs the tutorial access checks once the opening transition ends.
		m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);	
		/* CAMERA MOVE */
		DoSlideForword();
		// Must follow the slide: IconInit caches the item manager that every later redraw uses.
		IconInit();
		
        UISoundManager.instance.PlayUIAdditionalSound(UIAdditionalSound.ST_INVEN_OPEN);
		
	}
	
	void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
	{
		TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
		if (tutorialMgr.InTutorialMode)
		{
			DebugUtil.Warning(tutorialMgr.UserDefinedChunkID);
			switch (tutorialMgr.UserDefinedChunkID)
			{
				case "3-Access":
					{
						SystemUtil.SendFunnelCode(9);
						tutorialMgr.NextState();
					}
					break;
				case "9-Access":
					{
						// The enchant tutorial stops early when an enchant item at level 5 is
						// already owned; state 904 is forced and the tutorial reset.
						if (AlreadyHaveTutorialItem(false, 5))
						{
							GlobalUIManager.instance.MessageBox.Popup(8007, MSG_BTN_STYLE.OK);
							tutorialMgr.ForceSendStateToServer(904);
							tutorialMgr.Reset();
						}
						else
						{
							tutorialMgr.NextState();
						}
					}
					break;
			}
		}
	}
	public override void OnTutorialNotify(TutorialNotifyInfo info)
	{
		if (info.Type == TutorialNotifyInfoType.Bubble)
		{
			if (null == info.UserDefinedChunkID) return;
			Debug.LogWarning(info.UserDefinedChunkID);
			MessageController msgBox = GlobalUIManager.instance.MessageBox;
			TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
			// A "3" prefix picks the equip item and the 3xx state IDs; any other prefix picks the
			// enchant item and the 9xx IDs. For example, "9-CheckValid" on a full inventory
			// without the enchant item starts state 905.
			bool basic = info.UserDefinedChunkID[0] == '3';
			switch (info.UserDefinedChunkID)
			{
				case "3-GetItem":
				case "9-GetItem":
					msgBox.Popup(8001, MSG_BTN_STYLE.OK, new MsgBtnCB[] { OnTutorialGetItemConfirm });
					break;
				case "3-SelectItem":
					IndicateTutorialItem(TutorialManager.EquipItemCode);
					break;
				case "9-SelectItem":
					IndicateTutorialItem(TutorialManager.EnchantItemCode, 4);
					break;
				case "3-InvenFull-Notice":
				case "9-InvenFull-Notice":
					// On a full inventory, the popup's OK advances the state; otherwise the
					// tutorial jumps to the state chosen by whether the item is already owned.
					if (itemMgr.isInvenFull())
						GlobalUIManager.instance.MessageBox.Popup(8002, MSG_BTN_STYLE.OK, new MsgBtnCB[] { tutorialMgr.NextState });
					else
						{
							int idHaveItemState = basic ? 303 : 903;
							int idNoItemState = basic ? 302 : 902;
							int tutorialStateID = AlreadyHaveTutorialItem(basic)? idHaveItemState : idNoItemState;
							tutorialMgr.StartTutorialSequence(tutorialStateID);
						}
					break;
				case "3-CheckValid":
				case "9-CheckValid":
					if (itemMgr.isInvenFull() && !AlreadyHaveTutorialItem(basic))
					{
						Debug.LogWarning("InvenFull : " + itemMgr.isInvenFull());
						tutorialMgr.StartTutorialSequence(basic ? 305 : 905);
					}
					else
					{
						tutorialMgr.NextState();
					}
					break;
				case "3-Access":
				case "9-Access":
					// If the panel is not active yet, OnPopupTransitionEnd advances the Access
					// step instead.
					if (PanelActivated) tutorialMgr.NextState();
					break;
					
			}
		}
	}
	
	void OnTutorialGetItemConfirm()
	{
		// A refresh, not a reopen; the redraw in UpdateInventory then advances the GetItem step.
		DoRequestInventory(false);
	}
	
	void OnCloseBtn()
	{
		if (false == Locked)
		{
			UIPanelManager.instance.MoveBack();
			gameUIManager.activePanel = null;
			DoSlideBackword();
			// Cleared here so OnEndTransition can deactivate, unless a new request sets it again
			// first.
			m_doNotDeactive = false;
			m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		}
	}
	
	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if (false == m_doNotDeactive)
		{
			Deactivate();
			NpcManager npcMgr = SystemManager.Instance.characterSceneMain.npcMgr;
			npcMgr.HideNameCards(false);
		}
		TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
		if (tutorialMgr.InTutorialMode)
		{
			switch (tutorialMgr.UserDefinedChunkID)
			{
				case "3-Close":
					tutorialMgr.NextState();
					break;
			}
		}
	}
	
	
	/// <summary>
	/// Walks the inventory from index 0 and stops at the first item matching both code and level.
	/// With a slot_count of 12, a match at position 14 gives page 1 and slot 2. That page is drawn
	/// before the slot is fetched for the input blocker. Here a level of 0 must match exactly.
	/// </summary>
	void IndicateTutorialItem(int itemCode, int itemLevel = 0)
	{
		ClientItemData data = null;
		int indicateAt = -1;
		itemMgr.ReadyInvenEnum(0);
		int it = 0;
		while (itemMgr.GetNextInven(ref data))
		{
			if (data.code == itemCode && data.level == itemLevel)
			{
				int invenSlotNum = m_inven.slot_count;
				int pageID = it / invenSlotNum;
				indicateAt = it % invenSlotNum;
				m_inven.pageID = pageID;
				UpdateInventory();
				UIIconSlot icon = m_inven.GetSlot(indicateAt);
				GlobalUIManager.instance.TutorialInputBlocker.BlockAllOtherArea(icon, InputBlockerArrowDirection.UpLeft, true);
				break;
			}
			++it;				
		}
		
		if (indicateAt == -1)
		{
			DebugUtil.Error("Inventory tutorial : cannot find item code " + itemCode);
		}
	}
	
	/// <summary>
	/// typeEquip picks the equip item code, otherwise the enchant item code; a level of 0 accepts
	/// any level.
	/// </summary>
	bool AlreadyHaveTutorialItem(bool typeEquip, int level = 0)
	{
		int itemCode = typeEquip ? TutorialManager.EquipItemCode : TutorialManager.EnchantItemCode;
		
		itemMgr.ReadyInvenEnum(0);
		ClientItemData data = null;
		while (itemMgr.GetNextInven(ref data))
		{
			if (data.code == itemCode)
			{
				if (0 == level || data.level == level) return true;
			}
		}
		return false;
	}
	
	void IconInit()
	{
		m_itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
		UpdateInventory();
		UpdateEquip();
	}
	
	public void UpdateFromServer()
	{
		DoRequestInventory(false);
	}
	
	public void UpdateInventory()
	{
		int pageDelta = MaxPage;
		// Pulls the page back onto the last page, e.g. pageID 3 with 2 pages becomes 1; the labels
		// show 1-based numbers.
		if (m_inven.pageID + 1 > pageDelta)
		{
			m_inven.pageID = (pageDelta - 1);
		}
		m_curPageText.Text = (m_inven.pageID + 1).ToString();
		m_maxPageText.Text = "/ " + pageDelta.ToString();
		
		
		m_inven.ClearIconObj();
		
		string path;
		ClientItemData data = null;
		UIIcon iicon = null;
		ItemIcon icon = null;
		// Enumeration starts at the page's startIndex and stops after slot_count items, so only
		// the current page is filled, at slot it - basePos.
		itemMgr.ReadyInvenEnum(m_inven.startIndex);
		ItemTableXmlLoader tableLoader = SystemManager.Instance.itemTbl;
		int basePos = m_inven.startIndex;
		int it = basePos;
		while (itemMgr.GetNextInven(ref data))
		{
			if (it - basePos >= m_inven.slot_count) break;
			path = tableLoader.GetItem((uint)data.code).m_iconDataPath;
			path = FileSystemUtil.itemIconPath + path;
			m_inven.AttachIconObj(it - basePos, m_inven.LoadIcon(path));
			iicon = m_inven.GetIcon(it - basePos);
			icon = (ItemIcon)iicon;
			icon.item_gu_id = data.iid;
			icon.item_code = data.code;
			// Stack counts appear only above 1.
			if (data.nps > 1)
				icon.Text = data.nps.ToString();
			++it;
		}
		((InventoryItemIconMananger)m_inven).UpdateCompareIcon();
		// ENCHANT LEVEL
		m_inven.UpdateEnchantLevelIcon();
		
		// SORT
		bool inventoryFull = itemMgr.isInvenFull();
		// The sort button bounces and its hint shows only while the inventory is full.
		m_sortBtnBouncing.Running = inventoryFull;
		m_sortText.Hide(!inventoryFull);
			
		// LOCK
		UpdateInvenLock();
		
		TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
		// The GetItem and InvenFull steps advance on any redraw while they are current.
		if (tutorialMgr.InTutorialMode)
		{
			switch (tutorialMgr.UserDefinedChunkID)
			{
				case "3-GetItem":
				case "9-GetItem":
					tutorialMgr.NextState();
					break;
				case "3-InvenFull":
				case "9-InvenFull":
					tutorialMgr.NextState();
					break;
			}
		}
	}
	
	/// <summary>
	/// With a slot_count of 12 (three rows) and invenMax 12, the last page has remainSlot 16 % 12 =
	/// 4, so row 0 gets a price and rows 1 and 2 are blocked. Every other page unblocks all three
	/// rows. When remainSlot is 0, the last row becomes the unlockable one.
	/// </summary>
	void UpdateInvenLock()
	{
		int firstLockablePageIdx = m_inven.slot_count / c_invenExpandQty;
		bool LockablePage = (m_inven.pageID + 1 == MaxPage);
		int invenNum = SystemManager.Instance.userInfo.invenMax;
		int remainSlot = (invenNum + c_invenExpandQty) % m_inven.slot_count;
		int startLockExistentItemAt = remainSlot / c_invenExpandQty - 1;
		if (-1 == startLockExistentItemAt)
		{
			startLockExistentItemAt = firstLockablePageIdx - 1;
		}
		int offerLockNum, realLockNum;
		if (LockablePage && startLockExistentItemAt != -1)
		{
			offerLockNum = startLockExistentItemAt;
			realLockNum = firstLockablePageIdx - startLockExistentItemAt;
		}
		else
		{
			offerLockNum = firstLockablePageIdx;
			realLockNum = 0;
		}
		for (int i = 0; i < offerLockNum; ++i)
		{
			m_invenLocks[i].Block(false);
		}
		if (realLockNum != 0)
		{
			// Unblockable
			int invenExpandedLevel = (invenNum - c_invenSlotDefault) / c_invenExpandQty;
			bool caramel; int cost;
			// The first two expansions cost 1000 and 3000 with caramel false; every later one
			// costs 15 with caramel true.
			switch (invenExpandedLevel)
			{
				case 0:
					caramel = false; cost = 1000;
					break;
				case 1:
					caramel = false; cost = 3000;
					break;
				default:
					caramel = true; cost = 15;
					break;
			}
			m_invenLocks[startLockExistentItemAt].SetUnlockable(caramel, cost);
			
			for (int i = startLockExistentItemAt + 1; i < firstLockablePageIdx; ++i)
			{
				m_invenLocks[i].Block(true);
			}
		}
	}
	
	public void UpdateEquip()
	{
		ItemTableXmlLoader tableLoader = SystemManager.Instance.itemTbl;
		m_equip.ClearIconObj();
		
		string path;
		ClientItemData data = null;
		UIIcon iicon = null;
		ItemIcon icon = null;
		int basePos = m_equip.startIndex;
		itemMgr.ReadyEquipEnum(m_equip.startIndex);
		int it = basePos;
		// Icons are placed at the item's Iorder equip position, not at the loop counter; invalid
		// positions are logged and skipped.
		while (itemMgr.GetNextEquip(out data))
		{
			if (false == ItemManager.IsValidEquipPos(data.Iorder))
			{
				DebugUtil.Warning(
					"UpdateEquip: invalid equip error! id = " + 
					data.iid + ", pos = " + data.Iorder);
			}
			else
			{
				path = tableLoader.GetItem((uint)data.code).m_iconDataPath;
				path = FileSystemUtil.itemIconPath + path;
				m_equip.AttachIconObj(data.Iorder, m_equip.LoadIcon(path));
				iicon = m_equip.GetIcon(data.Iorder);
				icon = (ItemIcon)iicon;
				icon.item_gu_id = data.iid;
				icon.item_code = data.code;
				if (data.nps > 1)
					icon.Text = data.nps.ToString();
			}
			++it;
		}
		
		m_equip.UpdateEnchantLevelIcon();
	}
	
	//////////////////////////////////////////////////////////
	/// EVENT
	//////////////////////////////////////////////////////////
	void OnPrevPageBtn()
	{
		if (m_inven.pageID <= 0) return;
		m_inven.Go2PrevPage();
		UpdateInventory();
	}
	void OnNextPageBtn()
	{
		// MaxPage - 1 is the last valid pageID.
		if (m_inven.pageID >= MaxPage - 1) return;
		m_inven.Go2NextPage();
		UpdateInventory();
	}
	void OnSortBtn()
	{
		if (IsOkToRequest)
		{
			if (m_sortLock)
			{
				GlobalUIManager.instance.MessageBox.Popup(1101, MSG_BTN_STYLE.OK);
			}
			else
			{
				RequestSort();
			}
		}
	}
	void RequestSort()
	{
		if (IsOkToRequest)
		{
			PacketDef packetDef = null;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out packetDef))
			{
				BeginQueryState(true);
				ReqInvenActionData reqData;
				reqData.invenIdx = 0;	/* Not use */
				reqData.seq = 0;		/* Not use */
				reqData.reqType = InvenActionType.sort;
				((ItemSR)packetDef).RequestItemAction(OnReceiveSort, reqData);
			}
		}
	}
	void OnReceiveSort(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();
			if (resultCode == 0)
			{
				// A successful sort refetches the list as a refresh and then starts the cooldown.
				DoRequestInventory(false);
				StartCoroutine(SortDelay());
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
			}
		}
	}
	IEnumerator SortDelay()
	{
		// If a cooldown is already running, this coroutine ends at once and does not restart it.
		if (false == m_sortLock)
		{
			m_sortLock = true;
			m_sortBtn.controlIsEnabled = false;
			yield return new WaitForSeconds(c_itemSortDelay);
			m_sortLock = false;
			m_sortBtn.controlIsEnabled = true;
		}
	}
	void OnInvenUnlock(int row, bool caramel, int cost)
	{
		ui_stringTbl stringTable = DefaultDBAccessor.Instance.UIStringTable;
		PopupTbl popupTable = DefaultDBAccessor.Instance.PopupTable;
		MessageController msgBox = GlobalUIManager.instance.MessageBox;
		
		// Looks up the currency name and builds the offer from popup row 1103 with the cost. Yes
		// sends the expansion request, which carries neither row nor cost.
		int tableID = caramel ? 3001 : 3002;
		string leaf_caramel = stringTable.GetPreloadedRow(tableID).text;
		
		PopupTblRow popupData = popupTable.GetPreloadedRow(1103);
		string title = popupData.title;
		string message = string.Format(popupData.text, cost, leaf_caramel);
		msgBox.Popup(title, message, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { DoRequestInventoryExpand, null });
		m_tempInvenExpandCashType = caramel;
	}
	void DoRequestInventoryExpand()
	{
		PacketDef packetDef;
		if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenExpand, out packetDef))
		{
			BeginQueryState(true);
			((InventoryExpandSR)packetDef).RequestInvenExpand(ResponseInventoryExpand);
		}
	}
	void ResponseInventoryExpand(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();
			if (resultCode == 0)
			{
				RecvInventoryExpand recv = (RecvInventoryExpand)recvData;
				UserInfoSystem userInfo = SystemManager.Instance.userInfo;
				// invenMax grows by one row locally, and recv.invenResult replaces leaf when
				// costType is 0, else caramel. The redraw then shows the extra row and may add a
				// page.
				userInfo.invenMax += c_invenExpandQty;
				if (0 == recv.costType) userInfo.leaf = recv.invenResult;
				else userInfo.caramel = recv.invenResult;
				UpdateInventory();
			}
			else
			{
				ui_stringTbl stringTable = DefaultDBAccessor.Instance.UIStringTable;
				PopupTbl popupTable = DefaultDBAccessor.Instance.PopupTable;
				ChargePanelController chargePanel = GlobalUIManager.instance.ChargePanel;
				MessageController msgBox = GlobalUIManager.instance.MessageBox;
				switch(resultCode)
				{
					// -4 offers the charge panel for the remembered currency, -5 shows a fixed
					// popup, and any other code shows the global error. Every failure is logged.
					case -4:	// charge
						{
							int tableID = m_tempInvenExpandCashType ? 3001 : 3002;
							string currencyName = stringTable.GetPreloadedRow(tableID).text;
							PopupTblRow popupData = popupTable.GetPreloadedRow(1104);
							string title = popupData.title;
							string text = string.Format(popupData.text, currencyName);
							MsgBtnCB callback = m_tempInvenExpandCashType ? new MsgBtnCB(chargePanel.PopupCaramel) : new MsgBtnCB(chargePanel.PopupLeaf);
							msgBox.Popup(title, text, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { callback, null });
						}
						break;
					case -5:
						{
							msgBox.Popup(1110, MSG_BTN_STYLE.OK);
						}
						break;
					default:
						{
							GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
						}
						break;
				}
				DebugUtil.Warning("ResponseInventoryExpand error with code " + resultCode);
			}
		}
	}
}
