/*
 * Drives an item evolution menu: it asks the server for the evolution list, keeps a local copy of
 * the inventory, and shows one tab of it as a paged grid. The server's status decides which of
 * three pages is shown: empty base slot, ingredients, or waiting for friends. Clicks open a
 * confirm popup whose start, cancel and unlock events move an item into the base slot and back.
 * Start, complete and immediate-complete requests go to the server, and the panel is rebuilt from
 * a fresh list request afterwards. A coroutine counts down the cooldown once per second, and
 * tutorial chunk IDs are checked along the way to advance or reset the tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionPanel : BaseSlideCamMenu
{
	/// <summary>
	/// Used by UpdateEvolution to split the remaining seconds: 3725 gives 3725/3600 = 1 hour,
	/// remainder 125 gives 2 minutes and 5 seconds.
	/// </summary>
	private const int c_secondsPerMinute = 60;
	private const int c_secondsPerHour = 3600;

	/// <summary>
	/// UpdateInventory tints an icon with the locked color when the item's vested value is above 1,
	/// and with the normal color otherwise.
	/// </summary>
	public static readonly Color c_iconTintColor_normal = Color.white;
	public static readonly Color c_iconTintcolor_locked = new Color( 1f, 0.3f, 0.3f );

	/// <summary>
	/// Inclusive code range. An item with equip slot none is sorted into the Ingredient tab only
	/// when its code falls in this range; otherwise it gets Category.None and shows in no tab.
	/// </summary>
	const int c_ingItemCodeStart = 550900;
	const int c_ingItemCodeEnd = 599999;
	/// <summary>
	/// OnItemClick searches the whole inventory, not just the current tab, for this code and passes
	/// the result to the confirm popup.
	/// </summary>
	const int c_unlockCouponCode = 600004;

	// /////////////////////////////////////////////////////////////////////////
	// MEMBERS -----------------------------------------------------------------
	[SerializeField] EvolutionItemIconManager	m_inven;
	[SerializeField] SpriteText					m_curPageText;
	[SerializeField] SpriteText					m_maxPageText;

	[SerializeField] EvolutionItemView			m_origItemView;
	[SerializeField] EvolutionItemView			m_evolItemView;

	[SerializeField] UIPanelManager				m_pageManager;
	[SerializeField] EvolutionIngredientView[]	m_ingredientView;
	[SerializeField] UIButton					m_startBtn;
	[SerializeField] SpriteText					m_possibility;
	[SerializeField] UIStateToggleBtn			m_remainingTime;

	[SerializeField] PortraitLoader[]			m_friendPortraits;
	[SerializeField] KakaoImgDownLoader[]		m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader[]			m_fbImgDownLoader;

	/// <summary>
	/// Filled on first read of imgDownLoader and kept from then on.
	/// </summary>
	ImgDownLoader[]								m_imgDownLoader;

	[SerializeField] UIButton[]					m_addFriendButtons;

	[SerializeField] ButtonSwitch				m_completeBtnSwitch;
	[SerializeField] UIButton					m_evCompleteBtn;
	[SerializeField] UIButton					m_evImmediateBtn;
	[SerializeField] UIStateToggleBtn			m_evImmediateCostIcon;

	[SerializeField] EvolutionConfirmController	m_confirmPopup;
	[SerializeField] EvolutionFriendController	m_friendPopup;
	[SerializeField] EvolutionResultController	m_resultPopup;

	int											m_maxpage;
	/// <summary>
	/// Set by ShowPanel and cleared by OnCloseBtn. OnEndTransition deactivates the panel only while
	/// this is false.
	/// </summary>
	bool										m_doNotDeactive;

	public EvolutionItemIconManager inven { get { return m_inven; } }

	/// <summary>
	/// Chooses the Kakao or the Facebook downloader array from the service setting's snsType the
	/// first time it is read. Later reads return the cached array, so the choice is fixed after
	/// that.
	/// </summary>
	ImgDownLoader[] imgDownLoader
	{
		get
		{
			if ( m_imgDownLoader == null )
			{
				if ( SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk )
					m_imgDownLoader = m_kakaoImgDownLoader;
				else
					m_imgDownLoader = m_fbImgDownLoader;
			}

			return m_imgDownLoader;
		}
	}

	/// <summary>
	/// Click handlers return early while this is true, so the grid and the category cannot change
	/// under an open popup or tooltip.
	/// </summary>
	bool UILocked
	{
		get
		{
			return m_confirmPopup.PanelActivated ||
				   m_friendPopup.PanelActivated ||
				   m_resultPopup.PanelActivated ||
				   GlobalUIManager.instance.ItemToolTipPanel.PanelActivated;
		}
	}

	/// <summary>
	/// Ceiling division of the filtered count by the slot count, also written to m_maxpage.
	/// Example: 13 items and 6 slots give 2 with remainder 1, so 3 pages. An empty list gives 0.
	/// </summary>
	int maxpage
	{
		get
		{
			int invenCount = m_itemFilteredList.Count;
			m_maxpage = invenCount / m_inven.slot_count;

			int remainder = invenCount % m_inven.slot_count;

			if ( remainder != 0 )
				++m_maxpage;

			return m_maxpage;
		}
	}

	/// <summary>
	/// Counts entries in m_invenItems, not stack sizes, against invenMax and needs at least 2 free
	/// slots. It reads m_invenItems, so a list must already have been received.
	/// </summary>
	public bool EnoughSpaceForTutorial
	{
		get
		{
			UserInfoSystem uiSystem = SystemManager.Instance.userInfo;

			int itemCount = m_invenItems.Length;
			float invenMax = uiSystem.invenMax;
			bool enoughSpace = invenMax - itemCount >= 2f;
			return enoughSpace;
		}
	}

	// UI filter setup
	enum Category { Weapon, Armor, Ingredient, None = 99 }

	Category									m_category;
	ClientItemData[]							m_invenItems;
	List<ClientItemData>						m_itemFilteredList;
	/// <summary>
	/// Maps an item's iid to its index in m_itemFilteredList. The helpers below keep both in step;
	/// changing the list directly would leave stale indices.
	/// </summary>
	Dictionary<int, int>						m_itemIdToIndex;

	// state setup
	public enum State { NoItem, Ingredients, WaitingForFriends, None = -1, Start = NoItem }
	/// <summary>
	/// Changed only through SetUIState, which also swaps the visible page.
	/// </summary>
	State										m_currentState;

	// /////////////////////////////////////////////////////////////////////////
	// METHODS -----------------------------------------------------------------
	#region filtered list control function

	ClientItemData GetItemFromFilteredList( int itemGUID )
	{
		// Throws KeyNotFoundException for an iid that is not in the current filtered list, for
		// example an item on another tab or one already moved to the base slot.
		return m_itemFilteredList[ m_itemIdToIndex[ itemGUID ] ];
	}

	void AddItemToFilteredList( ClientItemData item )
	{
		m_itemFilteredList.Add( item );
		int last = m_itemFilteredList.Count - 1;
		// Dictionary.Add throws on a duplicate iid, so each item may appear only once between
		// clears.
		m_itemIdToIndex.Add( item.iid, last );
	}

	void RemoveItemFromFilteredList( int itemGUID )
	{
		// RemoveAt shifts every later entry down one place. Example: A, B, C at 0, 1, 2; removing
		// B moves C to index 1, so its stored index must drop from 2 to 1.
		int removedIndex = m_itemIdToIndex[ itemGUID ];
		m_itemFilteredList.RemoveAt( removedIndex );
		m_itemIdToIndex.Remove( itemGUID );

		// then update indices
		List<int> entriesToUpdate = new List<int>();

		// Keys are gathered first and changed afterwards, because writing to the dictionary while
		// enumerating its Keys throws InvalidOperationException.
		foreach ( int itemId in m_itemIdToIndex.Keys )
		{
			if ( m_itemIdToIndex[ itemId ] > removedIndex )
				entriesToUpdate.Add( itemId );
		}

		for ( int i = 0, end = entriesToUpdate.Count; i < end; ++i )
			m_itemIdToIndex[ entriesToUpdate[ i ] ]--;
	}

	void ClearFilteredList()
	{
		m_itemFilteredList.Clear(); m_itemIdToIndex.Clear();
	}

	#endregion

	#region init functions
	/// <summary>
	/// Creates the filtered list and index map that every filter and click path uses, so this must
	/// run before any list is received. The starting tab is Weapon.
	/// </summary>
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		m_itemFilteredList = new List< ClientItemData >();
		m_itemIdToIndex = new Dictionary< int, int >();
		m_category = Category.Weapon;

		// cache inactive panel for quick response
		for ( int i = 0; i < 3; ++i )
		{
			// Page indexes 0 to 2 are the same ones SetUIState uses for NoItem, Ingredients and
			// WaitingForFriends.
			m_pageManager.BringInImmediate( i );
			m_pageManager.DismissImmediate();
		}
		// UI event subscription
		m_inven.ItemClicked				+= OnItemClick;
		m_confirmPopup.StartRequested	+= OnSetItem;
		m_confirmPopup.CancelRequested	+= OnReleaseItem;
		m_confirmPopup.ItemUnlocked		+= OnItemUnlock;
		m_resultPopup.Confirmed			+= OnResultConfirmed;
		m_friendPopup.FriendUpdated		+= OnFriendUpdate;
	}
	#endregion

	#region evoultion list recv
	/// <summary>
	/// Does nothing unless a request is allowed and a packet is available. BeginQueryState here
	/// pairs with EndQueryState in ReceiveEvolutionList.
	/// </summary>
	public void DoRequestEvolutionList()
	{
		PacketDef packet;

		if ( IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.EvolutionList, out packet ) )
		{
			BeginQueryState( true );
			( ( EvolutionListSR ) packet ).RequestEvolutionList( ReceiveEvolutionList );
		}
	}

	/// <summary>
	/// Works only while IsOkToReceiveData. m_evStatusData is chosen first, because
	/// SetupPanelFromRecvData and the tutorial check in OnPopupTransitionEnd both branch on its
	/// status.
	/// </summary>
	void ReceiveEvolutionList( object recvData, int resultCode )
	{
		if ( IsOkToReceiveData )
		{
			EndQueryState();

			if ( resultCode == 0 )
			{
				EvolutionListData summary = ( EvolutionListData ) recvData;

				// evdataindex is -1 when the user neither creates nor complete the evolution
				int idx = summary.evDataIndex;

				if ( idx != -1 )
					m_evStatusData = summary.evolve[ idx ];
				else
				{
					m_evStatusData = new EvolutionStatusData();
					// set forcedly to let the program know that the user canc create the new evolution
					m_evStatusData.status = 1;
				}

				// On the first receipt the panel is brought in before its contents are built;
				// later receipts only rebuild it.
				if ( !PanelActivated )
					ShowPanel();

				SetupPanelFromRecvData( ref summary );

				SetupEvolutionFailCountDict( ref summary );

				( ( TownSceneMain ) SystemManager.Instance.sceneMain ).NoticeIconCtrl.DeleteIcon( TownNoticeIcon.Evolution );
			}
			else
			{
				// On failure the panel keeps whatever it showed before.
				DebugUtil.Warning( "ReceiveEvolutionList error code : " + resultCode );
				GlobalUIManager.instance.MessageBox.PopupGlobalError( resultCode );
			}
		}
	}

	/// <summary>
	/// Cleared and refilled on each successful list receipt. A code with no entry reads as zero
	/// fail count.
	/// </summary>
	Dictionary< int, int > m_itemFailCountDict = new Dictionary< int, int >();

	/// <summary>
	/// Only entries whose status is above 1 are recorded. The base item's code (baseItem, as the
	/// server sends it) is the key, and GetEvolutionFailCount looks entries up by item code.
	/// </summary>
	void SetupEvolutionFailCountDict( ref EvolutionListData data )
	{
		// receive fail counts
		m_itemFailCountDict.Clear();
		for ( int i = 0, end = data.evolve.Length; i < end; ++i )
		{
			int statusIndex = data.evolve[ i ].status;

			if ( statusIndex <= 1 )
				continue;

			// When two entries share a base item code, the later one in the array wins.
			m_itemFailCountDict[ data.evolve[ i ].baseItem ] = data.evolve[ i ].baseEvolFail;
		}
	}

	int GetEvolutionFailCount( int itemCode )
	{
		int failCount = 0;
		// TryGetValue sets failCount to 0 when the code is missing, so the default is kept.
		m_itemFailCountDict.TryGetValue( itemCode, out failCount );
		return failCount;
	}

	void SetupPanelFromRecvData( ref EvolutionListData data )
	{
		// StopCoroutine by name stops only coroutines started by name, as the StartCoroutine below
		// does. Without it, each list receipt would add another countdown.
		StopCoroutine( "UpdateEvolution" );

		int invenCount = data.inven.Length;
		m_invenItems = new ClientItemData[ invenCount ];

		ItemManager itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;

		itemMgr.InitializeInvenFromEvolutionData( data );

		for ( int i = 0; i < invenCount; ++i )
		{
			// Builds a local ClientItemData for each server entry. Filtering, scans and unlocks
			// all work on this copy.
			ClientItemData p = new ClientItemData( data.inven[ i ] );
			m_invenItems[ i ] = p;
		}

		FilterInvetoryItems();

		// Status 0 is handled as an evolution in progress. The status 1 set for an empty list in
		// ReceiveEvolutionList falls to the else branch and shows the empty page.
		if ( m_evStatusData.status == 0 )
		{
			SetUIState( State.WaitingForFriends );
			m_origItemView.PutItem( m_evStatusData.baseItem );

			// Enchant level 0 is used here, while OnSetItem passes the chosen item's level.
			ShowResultItem( 0 );
			EvolutionIngredientView.SetIngredientsOnViewGroup( m_ingredientView, m_evStatusData.baseItem, ScanIngredientItems( m_evStatusData.baseItem ) );

			// for possibility
			ui_stringTbl strTbl = DefaultDBAccessor.Instance.UIStringTable;
			string strFmt = strTbl.GetPreloadedRow( 4101 ).text;
			// The rate is capped at 10000 and divided by 100. For example, 7550 shows 75.5 and
			// 12000 shows 100. The value is kept for the countdown and the confirm popup.
			int clampedVal = Mathf.Min( m_evStatusData.rate, 10000 );
			m_curPossibility = (float) clampedVal / 100f;

			m_possibility.Text = string.Format( strFmt, m_curPossibility );

			StartCoroutine( "UpdateEvolution" );

			ShowFriendProfiles();
		}
		else
		{
			SetUIState( State.NoItem );
			m_origItemView.MakeEmpty();
			m_evolItemView.MakeEmpty();
		}

		// 이거 너무 지저분하고 숨겨져있어서 테스트 돌릴때 자주 잊어버리게 된다
		// 튜토리얼 하나 돌릴때마다 상태를 변경하도록한다
		TutorialManager tutMgr = SystemManager.Instance.tutorialManager;

		// Each listed chunk advances the tutorial by one state when the list has been applied.
		if ( tutMgr.InTutorialMode )
		{
			switch ( tutMgr.UserDefinedChunkID )
			{
				case "10-StartEvolution":
				case "10-ResultConfirm":
				case "10-GetItem":
					tutMgr.NextState();
					break;
				case "10-InvenFull":
					tutMgr.NextState();
					break;
			}
		}
	}

	/// <summary>
	/// The last countdown values are kept so OnClickProcessingItem can push them into a popup
	/// opened between ticks.
	/// </summary>
	int m_curHour;
	int m_curMinute;
	int m_curSeconds;

	/// <summary>
	/// Button switch 0 is shown while the cooldown runs and 1 once it ends. End time is startTime
	/// plus the base item's m_evolCooltime. If that time has already passed, the loop is skipped
	/// and the end state shows at once.
	/// </summary>
	IEnumerator UpdateEvolution()
	{
		m_completeBtnSwitch.SwitchButton( 0 );

		ui_stringTbl		strTbl = DefaultDBAccessor.Instance.UIStringTable;
		ServerTime			serverTime = SystemManager.Instance.serverTime;
		ItemTableXmlLoader	itemTbl = SystemManager.Instance.itemTbl;
		ItemTableData		itemInfo = itemTbl.GetItem( ( uint ) m_evStatusData.baseItem );

		string timeFmtStr = strTbl.GetPreloadedRow( 4102 ).text;
		int endTime = m_evStatusData.startTime + ( int ) itemInfo.m_evolCooltime;

		// Checked once per second, so the shown time can lag the server by up to a second.
		while ( serverTime.CurrentServerTime < endTime )
		{
			int remainingTime = endTime - serverTime.CurrentServerTime;

			int hour = remainingTime / c_secondsPerHour;
			remainingTime = remainingTime % c_secondsPerHour;
			int minute = remainingTime / c_secondsPerMinute;
			int second = remainingTime % c_secondsPerMinute;

			m_remainingTime.Text = string.Format( timeFmtStr, hour, minute, second );

			// Pushed every tick so an open confirm popup shows the same countdown as the panel.
			m_confirmPopup.PushEvolStats( m_curPossibility, hour, minute, second );
			m_curHour = hour;
			m_curMinute = minute;
			m_curSeconds = second;

			yield return new WaitForSeconds( 1.0f );
		}

		m_completeBtnSwitch.SwitchButton( 1 );

		m_remainingTime.Text = strTbl.GetPreloadedRow( 4103 ).text;
	}

	/// <summary>
	/// Rebuilds the filtered list from the full local inventory for m_category. Weapon means arm
	/// slot, Armor means body slot, and Ingredient means no slot with a code in the ingredient
	/// range. Items of other slots stay None; m_category is only ever set to the three real tabs,
	/// so they never match.
	/// </summary>
	void FilterInvetoryItems()
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

		ClearFilteredList();

		for ( int i = 0, end = m_invenItems.Length; i < end; ++i )
		{
			ClientItemData iter = m_invenItems[ i ];

			ItemTableData itemInfo = itemTbl.GetItem( ( uint ) iter.code );

			Category itemCategory = Category.None;

			switch ( itemInfo.m_equip_slot )
			{
				case cItemEquipStyle.ItemEquipStyle.arm: itemCategory = Category.Weapon; break;
				case cItemEquipStyle.ItemEquipStyle.body: itemCategory = Category.Armor; break;
				case cItemEquipStyle.ItemEquipStyle.none:
					bool isEvolutionItem = iter.code >= c_ingItemCodeStart && iter.code <= c_ingItemCodeEnd;
					itemCategory = isEvolutionItem ? Category.Ingredient : Category.None;
					break;
			}

			if ( itemCategory == m_category )
				AddItemToFilteredList( iter );
		}

		// The grid is redrawn after every rebuild, and the page is clamped there if the new list
		// is shorter.
		UpdateInventory();
	}

	/// <summary>
	/// The cost text is set on each open. OnPopupTransitionEnd is added as a temporary delegate, so
	/// the tutorial check runs after the bring-in transition.
	/// </summary>
	void ShowPanel()
	{
		Activate();
		m_doNotDeactive = true;

		m_evImmediateCostIcon.Text = SystemConstants.ItemPrice.evolutionImmediate.ToString();

		m_mainPanel.AddTempTransitionDelegate( OnPopupTransitionEnd );
		UIPanelManager.instance.BringIn( m_mainPanel );
		gameUIManager.activePanel = this;
		gameUIManager.SetInvisiblePanelForMenu( false );
	}

	/// <summary>
	/// Handles only the "10-Access" chunk. If the complete item is already owned, the user is told,
	/// the server state is forced and the tutorial is reset. The status check then decides between
	/// a reset for an evolution in progress and advancing.
	/// </summary>
	void OnPopupTransitionEnd( UIPanelBase panel, EZTransition transition )
	{
		// check if it is evoltuion tut and the player already have the complete version of the item
		// then send a notify to server to restart the tut
		// complete version item(600003) is not replaced by new evolution tut
		// future notice : 600012 is the code of complete item

		TutorialManager tutMgr = SystemManager.Instance.tutorialManager;

		if ( tutMgr.InTutorialMode )
		{
			switch ( tutMgr.UserDefinedChunkID )
			{
				case "10-Access":
					if ( AlreadyHaveCompleteItem() ) // yes - we encounter a situation, so we need to send a notification
					{
						GlobalUIManager.instance.MessageBox.Popup( 8007, MSG_BTN_STYLE.OK );
						tutMgr.ForceSendStateToServer( 1006 ); // restart evolution tut
						tutMgr.Reset();
					}

					// /////////////////////////////////////////////////////////
					// expectation failure check - no evolution available
					if ( m_evStatusData.status == 0 )
					{
						GlobalUIManager.instance.MessageBox.Popup( 8005, MSG_BTN_STYLE.OK );
						tutMgr.Reset();
					}
					else
					{
						tutMgr.NextState();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Each tutorial chunk maps to one action here: a popup, a pointer at an item or button, or a
	/// branch on free space.
	/// </summary>
	public override void OnTutorialNotify( TutorialNotifyInfo info )
	{
		MessageController popupMgr = GlobalUIManager.instance.MessageBox;
		TutorialInputBlockController blockMgr = GlobalUIManager.instance.TutorialInputBlocker;

		if ( info.Type == TutorialEvent.Tutorial )
		{
			if ( info.UserDefinedChunkID != null )
				DebugUtil.Warning( info.UserDefinedChunkID );

			switch ( info.UserDefinedChunkID )
			{
				case "10-GetItem":
					popupMgr.Popup( 8001, MSG_BTN_STYLE.OK, OnTutorialGetItemConfirm );
					break;
				case "10-Select":
					IndicateTutorialItem( TutorialManager.EvolutionItemCode );
					break;
				case "10-Friend":
					blockMgr.BlockAllOtherArea( m_addFriendButtons[ 0 ], InputBlockerArrowDirection.UpLeft, true );
					break;
				case "10-Complete":
					// The input blocker points at the complete button or at the immediate button,
					// depending on the complete button's layer.
					if ( m_evCompleteBtn.gameObject.layer == 11 )
						blockMgr.BlockAllOtherArea( m_evCompleteBtn, InputBlockerArrowDirection.Down, true );
					else
						blockMgr.BlockAllOtherArea( m_evImmediateBtn, InputBlockerArrowDirection.Down, true );
					break;
				case "10-InvenFull-Notice":
					// With fewer than 2 free slots the popup advances the tutorial when closed.
					// Otherwise a sequence is started whose text depends on whether the tutorial
					// item is already owned.
					if ( !EnoughSpaceForTutorial )
						popupMgr.Popup( 8003, MSG_BTN_STYLE.OK, SystemManager.Instance.tutorialManager.NextState );
					else
					{
						int msgTxtId = ( AlreadyHaveTutorialItem() ) ? 1003 : 1002;
						SystemManager.Instance.tutorialManager.StartTutorialSequence( msgTxtId );
					}

					break;
				case "10-Access":
					if ( PanelActivated )
						SystemManager.Instance.tutorialManager.NextState();
					break;
			}
		}
	}

	void OnTutorialGetItemConfirm()
	{
		DoRequestEvolutionList();
	}

	#endregion

	/// <summary>
	/// Draws the current page of the filtered list. Example: with 13 items, 6 slots and pageID 4,
	/// maxPage is 3, so pageID becomes 2 and the texts read 3 and "/ 3".
	/// </summary>
	public void UpdateInventory()
	{
		ItemTableXmlLoader		itemTbl = SystemManager.Instance.itemTbl;

		int maxPage = maxpage;
		// An empty list still shows one page, so the text reads "1" and "/ 1" rather than "/ 0".
		if ( maxPage == 0 )
			maxPage = 1;

		if ( m_inven.pageID + 1 > maxPage )
			m_inven.pageID = maxPage - 1;

		m_curPageText.Text = ( m_inven.pageID + 1 ).ToString();
		m_maxPageText.Text = "/ " + maxPage.ToString();

		m_inven.ClearIconObj();

		string iconPath;
		ClientItemData invenData = null;
		UIIcon iconItem = null;
		ItemIcon icon = null;

		int end = m_itemFilteredList.Count;
		int startIndex = m_inven.startIndex;

		// Starts at m_inven.startIndex and stops after slot_count icons or at the end of the list,
		// whichever comes first.
		for ( int i = startIndex; i < end; ++i )
		{
			if ( i - startIndex >= m_inven.slot_count )
				break;

			invenData = m_itemFilteredList[ i ];
			iconPath = itemTbl.GetItem( ( uint ) invenData.code ).m_iconDataPath;
			iconPath = FileSystemUtil.itemIconPath + iconPath;

			m_inven.AttachIconObj( i - startIndex, m_inven.LoadIcon( iconPath ) );

			iconItem = m_inven.GetIcon( i - startIndex );
			icon = ( ItemIcon ) iconItem;
			icon.item_gu_id = invenData.iid;
			icon.item_code = invenData.code;
			icon.item_data = invenData;

			// The count text is set only for stacks above 1, so single items show no number.
			if ( invenData.nps > 1 )
				icon.Text = invenData.nps.ToString();

			bool locked = ( invenData.vested > 1 );
			icon.Color = ( locked ) ? c_iconTintcolor_locked : c_iconTintColor_normal;
		}

		m_inven.UpdateEnchantLevelIcon();
	}

	/// <summary>
	/// Switches to the weapon tab first, which refilters; that switch is skipped while UILocked.
	/// The index of the first matching item gives its page and slot, e.g. index 8 with 6 slots is
	/// page 1, slot 2. The page is drawn before the slot is fetched.
	/// </summary>
	void IndicateTutorialItem( int itemCode )
	{
		OnWeaponTab();

		ClientItemData invenData = null;
		int iconIndex = -1;

		for ( int i = 0, end = m_itemFilteredList.Count; i < end; ++i )
		{
			invenData = m_itemFilteredList[ i ];

			if ( invenData.code == itemCode )
			{
				int slot_count = m_inven.slot_count;

				int page = i / slot_count;
				iconIndex = i % slot_count;
				m_inven.pageID = page;

				UpdateInventory();

				UIIconSlot tutItemSlot = m_inven.GetSlot( iconIndex );

				GlobalUIManager.instance.TutorialInputBlocker.BlockAllOtherArea(
					tutItemSlot, InputBlockerArrowDirection.UpLeft, true );
				break;
			}
		}

		if ( iconIndex == -1 )
			DebugUtil.Error( "evolution tutorial : cannot find item code " + itemCode );
	}

	public bool AlreadyHaveTutorialItem()
	{
		return HaveItemInWholeList( TutorialManager.EvolutionItemCode );
	}

	bool AlreadyHaveCompleteItem()
	{
		return HaveItemInWholeList( TutorialManager.EvolutionCompleteItemCode );
	}

	/// <summary>
	/// A linear scan of the whole local inventory, ignoring the current tab.
	/// </summary>
	bool HaveItemInWholeList( int code )
	{
		for ( int i = 0, end = m_invenItems.Length; i < end; ++i )
		{
			if ( m_invenItems[ i ].code == code )
				return true;
		}

		return false;
	}

	#region state control

	/// <summary>
	/// The current page is dismissed first. State.None matches no case, so it leaves no page shown.
	/// </summary>
	void SetUIState( State state )
	{
		m_currentState = state;

		m_pageManager.DismissImmediate();
		switch ( state )
		{
			case State.NoItem:					m_pageManager.BringInImmediate( 0 ); break;
			case State.Ingredients:				m_pageManager.BringInImmediate( 1 ); break;
			case State.WaitingForFriends:		m_pageManager.BringInImmediate( 2 ); break;
		}
	}

	/// <summary>
	/// Parsed from the status's frndHelp in ShowFriendProfiles and handed to the friend popup by
	/// OnFriendBtn. It is null before the first in-progress status is shown.
	/// </summary>
	int[] m_frndHelpUIdx;
	
	void ShowFriendProfiles()
	{
		FriendsManager friendSystem = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;

		string frndHelp = m_evStatusData.frndHelp;

		string[] stringHelpUIdx = string.IsNullOrEmpty( frndHelp ) ?
			new string[ 0 ] : frndHelp.Split( ',' );	// empty array when frndHelp is null or empty string

		int[] helpUIdx = new int[ stringHelpUIdx.Length ];

		// Example: "0,1234" gives [0, 1234]. int.Parse throws FormatException for any part that is
		// not a number.
		for ( int n = 0; n < stringHelpUIdx.Length; ++n )
			helpUIdx[ n ] = int.Parse( stringHelpUIdx[ n ] );

		m_frndHelpUIdx = helpUIdx;
		
		int length			= helpUIdx != null ? helpUIdx.Length : 0;
		int portraitSlots	= m_friendPortraits.Length;

		int i = 0;

		// Fills slots up to the smaller of helper count and slot count. Example: 1 helper and 3
		// slots fill slot 0 and leave slots 1 and 2 open. A helper id with no friend account keeps
		// the slot's current picture.
		for ( ; i < length && i < portraitSlots; ++i )
		{
			if ( helpUIdx[ i ] == 0 ) // when helper is caramel
			{
				m_friendPortraits[ i ].LoadFromResources( m_friendPopup.caramelPortraitPath );
			}
			else
			{
				UserFriendList account = friendSystem.GetAccount( helpUIdx[ i ] );

				if ( account != null ) // when helper is user friend
				{
					imgDownLoader[i].ApplyPortrait( account.FacebookID );
				}
			}

			// Filled slots hide and disable their add-friend button; open slots below show it
			// again.
			UIButton addBtn = m_addFriendButtons[ i ];
			addBtn.renderer.enabled = false;
			addBtn.collider.enabled = false;
		}

		for ( ; i < portraitSlots; ++i )
		{
			m_friendPortraits[ i ].SetDefaultPicture();

			UIButton addBtn = m_addFriendButtons[ i ];
			addBtn.renderer.enabled = true;
			addBtn.collider.enabled = true;
		}
	}

	/// <summary>
	/// Reads the code from m_origItemView, so the base item must be put in the view before this
	/// runs.
	/// </summary>
	void ShowResultItem( int enchantLevel )
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
		ItemTableData origItemInfo = itemTbl.GetItem( ( uint ) m_origItemView.ItemCode );

		m_evolItemView.PutItem( ( int ) origItemInfo.m_evolResultItem , enchantLevel);
	}
	#endregion

	#region ingredient functions

	/// <summary>
	/// Keys are the base item's required ingredient codes, seeded at 0 so a missing ingredient
	/// still appears. Stack sizes (nps) across the whole inventory are summed. Example: stacks of 3
	/// and 4 of one required code give 7. A code listed twice in the table becomes one key.
	/// </summary>
	Dictionary< int, int > ScanIngredientItems( int baseItemCode )
	{
		Dictionary< int, int > ingredCodeTypeCountDict = new Dictionary< int, int >();
		ItemTableXmlLoader		itemTbl = SystemManager.Instance.itemTbl;
		
		ItemTableData			itemInfo = itemTbl.GetItem( ( uint ) baseItemCode );

		// initialize count as zero, if user don't have any ingredient
		for ( int i = 0, end = itemInfo.m_ingredients.Length; i < end; ++i )
			ingredCodeTypeCountDict[ ( int ) itemInfo.m_ingredients[ i ].c ] = 0;

		for ( int i = 0, end = m_invenItems.Length; i < end; ++i )
		{
			ClientItemData itemData = m_invenItems[ i ];

			if ( ingredCodeTypeCountDict.ContainsKey( itemData.code ) )
				ingredCodeTypeCountDict[ itemData.code ] += itemData.nps;
		}

		return ingredCodeTypeCountDict;
	}

	/// <summary>
	/// Ingredients beyond the number of view slots are neither shown nor checked. Spare slots are
	/// emptied.
	/// </summary>
	void ShowIngredients()
	{
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
		ItemTableData itemInfo = itemTbl.GetItem( ( uint ) m_origItemView.ItemData.code );

		Dictionary< int, int > ingredCodeTypeCountDict = ScanIngredientItems( m_origItemView.ItemData.code );

		int ingredItemTypes		= itemInfo.m_ingredients.Length;
		int ingredViewSlots		= m_ingredientView.Length;

		int i = 0;

		bool enoughMaterials = true;

		for ( ; i < ingredItemTypes && i < ingredViewSlots; ++i )
		{
			ItemTableData.Ingredient ingredInfo = itemInfo.m_ingredients[ i ];
			int invenCount = ingredCodeTypeCountDict[ ( int ) ingredInfo.c ];

			m_ingredientView[ i ].SetData(
				( int ) ingredInfo.c ,
				invenCount ,
				( int ) ingredInfo.n );

			// One short requirement is enough to disable the start button.
			if ( invenCount < ( long ) ingredInfo.n )
				enoughMaterials = false;
		}

		for ( ; i < ingredViewSlots; ++i )
		{
			m_ingredientView[ i ].MakeEmpty();
		}

		m_startBtn.controlIsEnabled = enoughMaterials;
	}
	#endregion

	#region UIevent catch function
	/// <summary>
	/// The tutorial check comes first, so during the tutorial any other item gives a message even
	/// if it is evolvable. An item whose m_evolResultItem is 0 only opens a tooltip.
	/// </summary>
	void OnItemClick( int itemGUID )
	{
		if ( UILocked ) return;

		ItemTableXmlLoader	itemTbl = SystemManager.Instance.itemTbl;

		ClientItemData invenData = GetItemFromFilteredList( itemGUID );
		ItemTableData itemInfo = itemTbl.GetItem( ( uint ) invenData.code );

		TutorialManager		tutMgr = SystemManager.Instance.tutorialManager;
		
		bool itemNotEvolvable = itemInfo.m_evolResultItem == 0u;
		bool itemTutorialDesignated = invenData.code == TutorialManager.EvolutionItemCode;

		if ( tutMgr.InTutorialMode && !itemTutorialDesignated )
		{
			GlobalUIManager.instance.MessageBox.Popup( 7017, MSG_BTN_STYLE.OK );
		}
		else if ( itemNotEvolvable )
		{
			GlobalUIManager.instance.ItemToolTipPanel.Popup( invenData, GlobalItemToolTipController.Style.Evolution );
		}
		else
		{
			bool isSelectable = ( m_currentState == State.NoItem );
			// The popup receives NoItem only when the base slot is free; otherwise it receives
			// State.None.
			State stateWhenClicked = isSelectable ? m_currentState : State.None;

			bool has600004 = HaveItemInWholeList( c_unlockCouponCode );

			m_confirmPopup.Popup(
				invenData,
				ScanIngredientItems( invenData.code ),
				GetEvolutionFailCount( invenData.code ),
				stateWhenClicked,
				has600004 );
		}
	}

	/// <summary>
	/// Acts only on the empty page. ShowResultItem and ShowIngredients read m_origItemView, so
	/// PutItem must come first.
	/// </summary>
	void OnSetItem( int itemGUID )
	{
		if ( m_currentState == State.NoItem )
		{
			ClientItemData invenData = GetItemFromFilteredList( itemGUID );

			m_origItemView.PutItem( invenData );

			ShowResultItem( invenData.level );

			ShowIngredients();

			// The chosen item leaves the filtered list so it cannot be picked twice. OnReleaseItem
			// rebuilds the list, which brings it back.
			RemoveItemFromFilteredList( invenData.iid );

			UpdateInventory();

			// The ingredients page is shown only after the grid has been redrawn without the
			// chosen item.
			SetUIState( State.Ingredients );

			TutorialManager		tutMgr = SystemManager.Instance.tutorialManager;

			if ( tutMgr.InTutorialMode && tutMgr.UserDefinedChunkID == "10-StartEvolution" )
			{
				GlobalUIManager.instance.TutorialInputBlocker.BlockAllOtherArea( m_startBtn, InputBlockerArrowDirection.UpLeft, true );
			}
		}
	}

	/// <summary>
	/// Acts only on the ingredients page. Refiltering restores the item taken out by OnSetItem.
	/// </summary>
	void OnReleaseItem( int itemGUID )
	{
		if ( m_currentState == State.Ingredients )
		{
			ClientItemData invenData = m_origItemView.RetrieveItem();

			m_evolItemView.MakeEmpty();

			FilterInvetoryItems();

			SetUIState( State.NoItem );
		}
		else if ( m_currentState == State.WaitingForFriends )
		{
		}
	}

	/// <summary>
	/// Only the ingredients page can send a start. A success just requests the list again, and the
	/// page changes when that response is applied.
	/// </summary>
	void OnEvStartBtn()
	{
		PacketDef packet;

		if ( !IsOkToRequest )
			return;

		if ( m_currentState == State.Ingredients &&
			 SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.EvolutionStart, out packet ) )
		{
			BeginQueryState( true );

			( ( EvolutionStartSR ) packet ).RequestEvolutionStart(
				ResponseEvStart,
				m_origItemView.ItemData.iid );
		}
	}

	void ResponseEvStart( object recvData, int resultCode )
	{
		if ( IsOkToReceiveData )
		{
			EndQueryState();

			if ( resultCode == 0 )
			{
				DoRequestEvolutionList();
			}
			else
			{
				// Codes -1 and -2 show no popup; every failure, including these, is logged.
				switch ( resultCode )
				{
					case -1:	// duplicated 
						break;

					case -2:	// eviil item : nothing is done
						break;

					default:
						GlobalUIManager.instance.MessageBox.PopupGlobalError( resultCode );
						break;
				}

				DebugUtil.Log( "EvolutionStart error - code : " + resultCode );
			}
		}
	}

	/// <summary>
	/// The confirm callback checks the balance; a cancel does nothing.
	/// </summary>
	void OnEvImmediateBtn()
	{
		MessageController.BuiltText contentText =
			MessageController.BuildFormatMessage( 7006, new object[] {
					SystemConstants.ItemPrice.evolutionImmediate } );

		GlobalUIManager.instance.MessageBox.Popup(
			contentText,
			MSG_BTN_STYLE.OK_Cancel,
			OnEvImmediateConfirm, null );
	}

	void OnEvImmediateConfirm()
	{
		int caramel = SystemManager.Instance.userInfo.caramel;

		// Only a price greater than the balance blocks the request; an equal balance goes ahead.
		if ( SystemConstants.ItemPrice.evolutionImmediate > caramel )
		{
			MessageController popupMgr = GlobalUIManager.instance.MessageBox;

			popupMgr.Popup( 7009, MSG_BTN_STYLE.OK,
				GlobalUIManager.instance.ChargePanel.PopupCaramel );
		}
		else
			DoRequestEvImmediate();
	}

	/// <summary>
	/// Sends the current evolution's idx, so m_evStatusData must hold an in-progress entry.
	/// </summary>
	void DoRequestEvImmediate()
	{
		PacketDef packet;

		if ( IsOkToRequest &&
			 SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.EvolCashEnd, out packet ) )
		{
			BeginQueryState( true );
			( ( EvolutionCashEndSR ) packet ).RequestEvolutionCashEnd(
				ResponseEvImmediate,
				m_evStatusData.idx );
		}
	}

	/// <summary>
	/// Assigned only in ReceiveEvolutionList and null before the first successful receipt.
	/// </summary>
	EvolutionStatusData m_evStatusData;

	/// <summary>
	/// Code 0 shows success with the evolved item, and -1 shows a failed result with the original
	/// item. Any other code is handled as an error: -11 offers the charge panel and the rest show
	/// the global error. Only non-error results read recvData as an array.
	/// </summary>
	void ResponseEvImmediate( object recvData, int resultCode )
	{
		if ( IsOkToReceiveData )
		{
			MessageController popupMgr = GlobalUIManager.instance.MessageBox;

			bool isGlobalError	= false;
			bool completeSuccess = false;
			int itemCode		= -1;

			EndQueryState();

			if ( resultCode == 0 )
			{
				completeSuccess = true;
				itemCode = m_evolItemView.ItemCode;
			}
			else if ( resultCode == -1 )
			{
				completeSuccess = false;
				itemCode = m_origItemView.ItemCode;
			}
			else
			{
				// popup global error
				isGlobalError = true;
				int errorCode = resultCode;

				switch ( errorCode )
				{
					case -11:
						popupMgr.Popup(
							7009,
							MSG_BTN_STYLE.OK,
							GlobalUIManager.instance.ChargePanel.PopupCaramel );

						break;

					default:
						DebugUtil.Warning( "ResponseEvImmediate error with code " + errorCode );
						GlobalUIManager.instance.MessageBox.PopupGlobalError( resultCode );
						break;
				}
			}

			if ( !isGlobalError )
			{
				m_resultPopup.Popup(
					itemCode,
					ScanIngredientItems( m_evStatusData.baseItem ),
					completeSuccess );

				// The first array element carries the new caramel balance and the full-inventory
				// flag.
				RecvEvolCashEndData[] recv = ( RecvEvolCashEndData[] ) recvData;

				// 카라멜 반영 (UserInfoSystem.Update() 참고)
				SystemManager.Instance.userInfo.caramel = recv[ 0 ].dbCash;

				// invenFull Notice
				if ( recv[ 0 ].invenFull == -300 )       // 소스에 명시됨, 아이템을 배송함으로 보낼 수 있음
				{
					popupMgr.Popup( 7015, MSG_BTN_STYLE.OK );
					( ( TownSceneMain ) SystemManager.Instance.sceneMain ).NoticeIconCtrl.AddIcon( TownNoticeIcon.Mail );
				}
			}

			TutorialManager tutMgr = SystemManager.Instance.tutorialManager;

			// The tutorial advances only on success or a failed result, never on an error.
			if ( !isGlobalError && tutMgr.InTutorialMode && tutMgr.UserDefinedChunkID == "10-Complete" )
			{
				tutMgr.NextState();
			}
		}
	}

	/// <summary>
	/// Same flow as the immediate request, with no cost. Blocked while a popup is open or a request
	/// is pending.
	/// </summary>
	void OnEvCompleteBtn()
	{
		if ( UILocked || !IsOkToRequest )
			return;

		PacketDef packet;

		if ( SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.EvolutionEnd, out packet ) )
		{
			BeginQueryState( true );

			( ( EvolutionEndSR ) packet ).RequestEvolutionEnd(
				ResponseEvolutionComplete,
				m_evStatusData.idx );
		}
	}
	
	/// <summary>
	/// Handles codes like ResponseEvImmediate, without the caramel update and without a special
	/// case for -11.
	/// </summary>
	void ResponseEvolutionComplete( object recvData, int resultCode )
	{
		if ( IsOkToReceiveData )
		{
			MessageController popupMgr = GlobalUIManager.instance.MessageBox;
			
			bool isGlobalError	= false;
			bool completeSuccess = false;
			int itemCode		= -1;
			
			EndQueryState();
			
			if ( resultCode == 0 )
			{
				completeSuccess = true;
				itemCode = m_evolItemView.ItemCode;
			}
			else if ( resultCode == -1 )
			{
				completeSuccess = false;
				itemCode = m_origItemView.ItemCode;
			}
			else
			{
				// popup global error
				isGlobalError = true;
				GlobalUIManager.instance.MessageBox.PopupGlobalError( resultCode );

				DebugUtil.Warning( "ResponseEvolutionComplete error with code " + resultCode );
			}

			if ( !isGlobalError )
			{
				m_resultPopup.Popup(
					itemCode,
					ScanIngredientItems( m_evStatusData.baseItem ),
					completeSuccess );

				// invenFull Notice
				RecvEvolutionEndData[] recv = ( RecvEvolutionEndData[] ) recvData;

				if ( recv[ 0 ].invenFull == -300 )       // 소스에 명시됨, 아이템을 배송함으로 보낼 수 있음
				{
					popupMgr.Popup( 7015, MSG_BTN_STYLE.OK );
					( ( TownSceneMain ) SystemManager.Instance.sceneMain ).NoticeIconCtrl.AddIcon( TownNoticeIcon.Mail );
				}
			}

			TutorialManager tutMgr = SystemManager.Instance.tutorialManager;
			
			if ( !isGlobalError && tutMgr.InTutorialMode && tutMgr.UserDefinedChunkID == "10-Complete" )
			{
				tutMgr.NextState();
			}
		}
	}

	/// <summary>
	/// The result popup's confirmation rebuilds the whole panel from a fresh list.
	/// </summary>
	void OnResultConfirmed()
	{
		DoRequestEvolutionList();
	}

	/// <summary>
	/// The panel is rebuilt from the server rather than from the value passed in.
	/// </summary>
	void OnFriendUpdate( int newRate )
	{
		DoRequestEvolutionList();
	}

	/// <summary>
	/// Clears the lock on the local copy only, so the icon redraws with the normal tint. The item
	/// must be in the current filtered list.
	/// </summary>
	void OnItemUnlock( int itemGUID )
	{
		GetItemFromFilteredList( itemGUID ).vested = 0;
		UpdateInventory();
	}

	void OnFriendBtn()
	{
		if ( UILocked )
			return;

		m_friendPopup.Popup( m_frndHelpUIdx, m_evStatusData.idx );
	}

	/// <summary>
	/// Percent value from the last in-progress status, 0 to 100.
	/// </summary>
	float m_curPossibility;

	/// <summary>
	/// Ignored on the empty page. When the view holds no item data, a placeholder is built with iid
	/// set to the status's baseItem value and code from the view. Unlock is offered only while
	/// waiting for friends.
	/// </summary>
	void OnClickProcessingItem()
	{
		if ( UILocked )
			return;

		// tutoral message 테스트 결과 반드시 아이템이 비었을 때뿐 아니라 재료에도
		// 아이템 클릭시 가능하도록 처리해야한다
		if ( m_currentState != State.NoItem ) 
		{
			ClientItemData itemParam;

			if ( m_origItemView.HasItem )
				itemParam = m_origItemView.ItemData;
			else
			{
				itemParam = new ClientItemData();
				itemParam.iid = m_evStatusData.baseItem;
				itemParam.code = m_origItemView.ItemCode;
			}

			bool canUnlock = m_currentState == State.WaitingForFriends;

			m_confirmPopup.Popup(
				itemParam,
				ScanIngredientItems( itemParam.code ),
				GetEvolutionFailCount( itemParam.code ),
				m_currentState,
				false,
				canUnlock );

			// The last countdown values are pushed at once so the popup does not wait for the next
			// tick.
			m_confirmPopup.PushEvolStats( m_curPossibility, m_curHour, m_curMinute, m_curSeconds );
		}
	}

	/// <summary>
	/// Tab handlers change m_category and refilter. The page is clamped in UpdateInventory if the
	/// new tab has fewer pages.
	/// </summary>
	void OnWeaponTab()
	{
		if ( UILocked )
			return;

		m_category = Category.Weapon;
		FilterInvetoryItems();
	}

	void OnArmorTab()
	{
		if ( UILocked )
			return;

		m_category = Category.Armor;
		FilterInvetoryItems();
	}

	void OnIngredientTab()
	{
		if ( UILocked )
			return;

		m_category = Category.Ingredient;
		FilterInvetoryItems();
	}

	/// <summary>
	/// Clearing m_doNotDeactive lets OnEndTransition deactivate the panel after the move-back
	/// transition. The countdown is stopped so it does not keep running while closed.
	/// </summary>
	void OnCloseBtn()
	{
		if ( UILocked )
			return;

		GlobalItemToolTipController itemTooltip = GlobalUIManager.instance.ItemToolTipPanel;
		if ( itemTooltip.PanelActivated )
			itemTooltip.Close( false );

		m_doNotDeactive = false;
		m_mainPanel.AddTempTransitionDelegate( OnEndTransition );
		UIPanelManager.instance.MoveBack();

		gameUIManager.activePanel = null;
		gameUIManager.SetInvisiblePanelForMenu( true );

		StopCoroutine( "UpdateEvolution" );
	}

	void OnEndTransition( UIPanelBase panel, EZTransition transition )
	{
		if ( !m_doNotDeactive )
			Deactivate();
	}

	void OnPrevPageBtn()
	{
		// The page index is kept from going below 0.
		if ( m_inven.pageID <= 0 )
			return;

		m_inven.Go2PrevPage();

		UpdateInventory();
	}

	void OnNextPageBtn()
	{
		// With an empty list maxpage is 0, so this returns and the page does not move.
		if ( m_inven.pageID >= maxpage - 1 )
			return;

		m_inven.Go2NextPage();
		UpdateInventory();
	}
	#endregion
}
