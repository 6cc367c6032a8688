/*
 * Runs a treasure-box menu panel. Showing or refreshing it first reloads inventory from the
 * server, then requests box notices, then fills one list row per configured box with the owned
 * count and its matching notice. A box-open request is sent as either a standard or a wing
 * request. On success the controller reloads inventory again, and with m_actionAfterUpdate set to
 * TreasureBoxOpen the notice response consumes the box locally and loads the result UI from the
 * stored opening details. m_actionAfterUpdate decides what the notice response does, so it is set
 * before each request chain starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using midetorJson;

public class TreasureBoxMenuController : BaseNetworkPanel, IItemToolTipCaller
{
	private const int c_secToMin 		= 60;
	private const int c_secToHour 		= c_secToMin * 60;
	/// <summary>
	/// Worked value: 60 * 60 * 24 = 86400 seconds per day.
	/// </summary>
	private const int c_secToDay 		= c_secToHour * 24;
	
	/// <summary>
	/// Selects what ResponseBoxInfo does once notices arrive: show the panel, or present the result
	/// of the box just opened.
	/// </summary>
	private enum ActionAfterUpdate
	{
		Popup,
		TreasureBoxOpen,
	}
	
	[SerializeField] private UIScrollList		m_viewList;
	/// <summary>
	/// Configured boxes. Their order fixes the row order, and each entry's code is matched against
	/// inventory item codes and notice grades.
	/// </summary>
	[SerializeField] private TreasureBoxMenuView.Data[] m_boxData;
	
	[SerializeField] private string m_viewListItemPath	= "Prefabs/UI/Scene/04/TreasureBoxMenuItem";
	
	/// <summary>
	/// Set while the panel is shown, so a Popup-driven refresh while it is already open only
	/// refreshes rows.
	/// </summary>
	private bool m_panelOpen;
	private RecvTreasureNotice[] m_boxInfos;
	
	private ItemManager m_itemMgr;
	
	private TreasureBoxMenuView.Data.BoxType m_openingBoxType;
	private TreasureBoxMenuView.Data.PayType m_openingPayType;
	private int m_openingBoxGUID;
	private int m_openingBoxCode;
	private ActionAfterUpdate m_actionAfterUpdate;
	private RecvTreasureOpen m_recvData;
	private RecvTreasureWingOpen m_recvWingData;
	private bool m_success;
	private bool m_invenFull;
	private int m_subResultCode;
	private int m_treasureTime;
	private string m_iconCode;
	private bool m_usingCoupon;
	private bool m_listCreated;
	
	private List<TreasureBoxMenuView> m_views;
	/// <summary>
	/// Starts true. SetupDataFromInven waits on it before building rows the first time. It is
	/// cleared when the popup transition ends, or directly in the TreasureBoxOpen branch.
	/// </summary>
	private bool m_holdListCreation = true;
	/// <summary>
	/// Set when a wing open reports the box's equip index equal to the user's cIdx. The next
	/// inventory response then also rebuilds equip data and clears this flag.
	/// </summary>
	private bool m_needUpdateEquip;
	
	private void SetEquipUpdate()
	{
		m_needUpdateEquip = true;
	}
	
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;
		
		m_views = new List<TreasureBoxMenuView>();
	}
	
	/// <summary>
	/// Does nothing while the friend message panel is active. Otherwise the work runs in a
	/// coroutine so it can wait out other effects.
	/// </summary>
	public void Popup(bool updateFromServer)
	{
		if ( GlobalUIManager.instance.FriendMessageCtrl.PanelActivated == false )
		{
			StartCoroutine( WaitAndPopup(updateFromServer) );
		}		
	}
	
	/// <summary>
	/// Polls each frame until the level-up effect ends. If updateFromServer is true, inventory is
	/// reloaded before the notices are requested; if false, the notices are requested straight
	/// away. Either path ends in the Popup action.
	/// </summary>
	IEnumerator WaitAndPopup(bool updateFromServer)
	{
		TownSceneMain sceneMain = (TownSceneMain)(SystemManager.Instance.sceneMain);
		while ( sceneMain.isLevelUpEffectShowing )
		{
			yield return null;
		}
		
		if ( updateFromServer == true )
		{
			m_actionAfterUpdate = ActionAfterUpdate.Popup;
			DoRequestInventory();
		}
		else
		{
			m_actionAfterUpdate = ActionAfterUpdate.Popup;
			ReadyForBoxInfoRequest();
		}		
	}
	
	
	private void DoRequestInventory()
	{
		PacketDef packet;
		// When requests are not allowed or no packet is available, nothing is sent and no callback
		// will follow.
		if ( !IsOkToRequest || !SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenList, out packet) ) return;
		
		BeginQueryState(true);
		( (RequestInvenSR)packet ).RequestInven( RecvInventory );
	}
	
	/// <summary>
	/// Equip data is rebuilt only when a wing open flagged it. If the inventory packet is rejected,
	/// only a warning is logged, and the chain stops there with no notice request and no popup.
	/// </summary>
	private void RecvInventory(object recvData, int resultCode)
	{        
		if ( !IsOkToReceiveData ) return;
		EndQueryState();
		
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		ReceiveInvenList[] invenList = (ReceiveInvenList[])recvData;
		
		if( userInfo.SetupInvenItemsWithRecvPacket(invenList) )
		{
			m_itemMgr.InitializeInvenFromUserInfo(userInfo);
			
			DebugUtil.Warning("m_needUpdateEquip : " + m_needUpdateEquip);
			
			if(m_needUpdateEquip == true)
			{
				userInfo.SetupEquipItemsWithRecvPacket(invenList);
				m_itemMgr.InitializeEquipFromUserInfo(userInfo, false);
				m_needUpdateEquip = false;
			}
			
			ReadyForBoxInfoRequest();
		}
		else
		{
			DebugUtil.Warning("TreasureBoxMenuController : inventory list from server is not valid");
		}
	}
	
	private void ReadyForBoxInfoRequest()
	{		
		// This placeholder is sized to the box list and is replaced wholesale by the server's
		// array in ResponseBoxInfo.
		m_boxInfos = new RecvTreasureNotice[ m_boxData.Length ];
		
		DoRequestBoxInfo();
	}
	
	private void DoRequestBoxInfo()
	{
		PacketDef packet;
		if ( !IsOkToRequest || !SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TreasureNotice, out packet) ) return;
		
		BeginQueryState(true);
		( (TreasureNoticeSR)packet ).RequestTreasureNotice( ResponseBoxInfo );
	}
	
#region Receive
	
	private void ResponseBoxInfo(object recvData, int resultCode)
	{
		if ( !IsOkToReceiveData ) return;
		EndQueryState();
		
		if ( resultCode == 0 )
		{	
			RecvDataDefault data = (RecvDataDefault)recvData;
			// The notice payload arrives as JSON text inside the default response and is mapped
			// into an array.
			m_boxInfos = midetorJSON.MapToObject<RecvTreasureNotice[]>( data.data );
			
			// Re-arms the hold so a first-time list build waits until the panel is ready.
			m_holdListCreation = true;
			StartCoroutine( SetupDataFromInven() );
			
			switch ( m_actionAfterUpdate )
			{
				case ActionAfterUpdate.Popup:
					if ( !m_panelOpen )
					{
						ShowPopup();	
					}
					break;
					
				case ActionAfterUpdate.TreasureBoxOpen:
					
					// No popup transition happens in this branch, so the hold is released here to
					// let the rows build.
					m_holdListCreation = false;
				
					ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
				
					ClientItemData newItem;
				
					TreasureOpenPanelController.Parameter param;
				
					if ( m_openingBoxType == TreasureBoxMenuView.Data.BoxType.Standard )
					{
						// Standard boxes are consumed by m_openingBoxGUID, which is -1 for cash
						// boxes and 0 otherwise, and carry no equip index. Wing boxes take their
						// equip index from the wing response.
						newItem = ItemToolTipController.ConsumeTreasureBox(m_openingBoxGUID, m_recvData, false);
						param.equipCIdx = -1;
					}
					else
					{
						newItem = ItemToolTipController.ConsumeWingBox(m_recvWingData, m_openingPayType);
						param.equipCIdx = m_recvWingData.eqCIdx;
					}
				
					param.boxCode = m_openingBoxCode;
					param.iconCode = m_iconCode;
					// The displayed cost is 1 with a coupon; otherwise it is the item table's
					// m_evolRate for the box cast to int.
					param.cost = m_usingCoupon ? 1 : (int)itemTbl.GetItem((uint)m_openingBoxCode).m_evolRate;
				
					DynamicUISystem dynamicUI = UIPanelManager.instance.GetComponent<DynamicUISystem>();
				
					dynamicUI.DoLoadUI(UIPanelFactory.ProductType.TreasureBoxResult, this, param, newItem, m_invenFull);
					break;
			}
			
		}
		else
		{
			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true);
		}
	}
	
	private void ShowPopup()
	{
		// The transition delegate releases m_holdListCreation, so the first row build happens
		// after the panel has slid in.
		m_panelOpen = true;
		gameUIManager.activePanel = this;
		m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
		UIPanelManager.instance.BringIn(m_mainPanel);		
		
		gameUIManager.SetInvisiblePanelForMenu( false, this );
		
		NpcManager npcMgr = SystemManager.Instance.characterSceneMain.npcMgr;
		
		npcMgr.HideNameCards(true);
	}
	
	private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
	{
		m_holdListCreation = false;
	}
	
	/// <summary>
	/// On the first run it waits for the hold, then two more frames, then builds the rows. Every
	/// run then sums nps per item code across the inventory. For example, two stacks of code 500
	/// with nps 3 and 2 give a count of 5.
	/// </summary>
	private IEnumerator SetupDataFromInven()
	{
		if ( !m_listCreated )
		{
			while (m_holdListCreation) yield return null;
			yield return null;
			yield return null;			
			
			BuildList();
		}
		
		Dictionary<int, int> m_itemCount 				= new Dictionary<int, int>();
		Dictionary<int, int> m_codeToBoxInfoInd  		= new Dictionary<int, int>();
		
		ClientItemData item = null;
		
		m_itemMgr.ReadyInvenEnum(0);
		while ( m_itemMgr.GetNextInven(ref item) )
		{
			int code = item.code;
			if ( !m_itemCount.ContainsKey(code) )
			{
				m_itemCount[code] = 0;
			}
			
			m_itemCount[code] += item.nps;
		}
		
		int infoCount = m_boxInfos.Length;
		for (int i=0; i<infoCount; ++i)
		{
			// Notices are keyed by grade, and their grade is matched against box codes below. With
			// duplicate grades, the later index wins.
			m_codeToBoxInfoInd[ m_boxInfos[i].grade ] = i;
		}
		
		int codeCount = m_boxData.Length;
		for (int i=0; i<codeCount; ++i)
		{
			int boxCode = m_boxData[i].code;
			int boxCount = 0;
			m_itemCount.TryGetValue(boxCode, out boxCount);
			
			// A box with no matching notice gets a default-constructed notice and a count of 0.
			RecvTreasureNotice info = new RecvTreasureNotice();
			int infoInd = 0;
			if ( m_codeToBoxInfoInd.TryGetValue(boxCode, out infoInd) )
			{
				info = m_boxInfos[infoInd];
			}
			
			// m_views[i] pairs with m_boxData[i] because BuildList creates exactly one view per
			// entry, in the same order.
			m_views[i].UpdateData(m_boxData[i], boxCount, info);
		}
		
		m_viewList.RepositionItems();
	}
	
	/// <summary>
	/// Replaces any existing rows with one instantiated row per configured box and subscribes to
	/// each row's open event.
	/// </summary>
	private void BuildList()
	{
		BeginQueryState(false);
		
		m_viewList.ClearList(true);
		m_views.Clear();
		
		GameObject itemPrefab = FileSystemUtil.Load(m_viewListItemPath) as GameObject;
		int dataCount = m_boxData.Length;
		for (int i=0; i<dataCount; ++i)
		{
			UIListItemContainer uiItem = m_viewList.CreateItem(itemPrefab) as UIListItemContainer;
			
			TreasureBoxMenuView view = uiItem.GetComponentInChildren<TreasureBoxMenuView>();
			
			view.BoxOpen += new TreasureBoxMenuView.OpenCB(OnBoxOpenTriggered);
			
			m_views.Add( view );
		}
		
		itemPrefab = null;
		// Blocks later rebuilds, so each row's BoxOpen handler is subscribed only once.
		m_listCreated = true;
		
		EndQueryState();
	}
	
#endregion
	
	// TreasureOpen
	private void DoRequestTreasureOpen(TreasureBoxMenuView.Data.BoxType boxType, TreasureBoxMenuView.Data.PayType payType, int boxCode, string iconCode, bool isCashBox, bool usingCoupon)
	{
		if ( !IsOkToRequest )
		{
			return;
		}
		
		NetworkSRManager networkSRMgr = SystemManager.Instance.networkSRMgr;
		
		// Opening details are stored before the request and read back by ResponseTreasureOpen and
		// ResponseBoxInfo. A GUID of -1 marks a cash box.
		m_openingBoxGUID = isCashBox ? -1 : 0;
		m_openingBoxCode = boxCode;
		m_openingBoxType = boxType;
		m_openingPayType = payType;
		m_iconCode		 = iconCode;
		m_usingCoupon = usingCoupon;
		
		PacketDef packet;
		// If the packet lookup fails for the given box type, nothing is sent and no query state
		// begins.
		if ( boxType == TreasureBoxMenuView.Data.BoxType.Standard && networkSRMgr.GetPacket(Packet_id.TreasureOpen, out packet) )
		{
			BeginQueryState(true);

			ReqTreasureOpen param;
			
			param.boxIdx = m_openingBoxGUID;
			param.bCode = m_openingBoxCode;
			
			PcInfo pc = SystemManager.Instance.characterSceneMain.mainPC as PcInfo;
			
			param.cLevel = pc.Level;
			param.jobCode = (int)(pc.Job);
			param.isKey = usingCoupon ? 1 : 0;
			
			( (TreasureOpenSR)packet ).RequestTreasureOpen( ResponseTreasureOpen, param );
		}
		else if ( boxType == TreasureBoxMenuView.Data.BoxType.Wing && networkSRMgr.GetPacket(Packet_id.BoxWingOpen, out packet) )
		{
			BeginQueryState(true);
			( (TreasureWingOpenSR)packet ).RequestTreasureWingOpen( ResponseTreasureOpen, m_openingBoxCode );
		}
	}
	
#region Receive
	
	private void ResponseTreasureOpen(object recvData, int resultCode)
	{
		if ( !IsOkToReceiveData ) return;
		EndQueryState();
		
		GlobalUIManager globalUIMgr = GlobalUIManager.instance;
		MessageController msgCtrl = globalUIMgr.MessageBox;
		
		// All result fields are reset first, so a failed or non-zero response never leaves data
		// from an earlier open.
		m_recvData = new RecvTreasureOpen();
		m_recvWingData = new RecvTreasureWingOpen();
		m_success = false;
		m_invenFull = false;
		m_subResultCode = -1;
		
		if ( resultCode == 0 )
		{
			int subResultCode = 0;
			
			switch ( m_openingBoxType )
			{
				case TreasureBoxMenuView.Data.BoxType.Standard:
					m_recvData = (RecvTreasureOpen)recvData;
					subResultCode = m_recvData.ErrorNumber;
					break;
					
				case TreasureBoxMenuView.Data.BoxType.Wing:
					m_recvWingData = (RecvTreasureWingOpen)recvData;
					subResultCode = m_recvWingData.ErrorNumber;
					int userCIdx = SystemManager.Instance.userInfo.cIdx;
					DebugUtil.Warning(string.Format("userCIdx : {0}, eqCIdx : {1}", userCIdx, m_recvWingData.eqCIdx));
					
					// The equip reload is flagged only when the wing is equipped on the current
					// user's character.
					if(m_recvWingData.eqCIdx == userCIdx) SetEquipUpdate();
					break;
			}
			
			switch ( subResultCode )
			{
				case 0:
					m_success = true;
					break;
					
				// For a wing box, -300 is a failure with a message. For a standard box it counts
				// as success with m_invenFull set, so the result still shows and the
				// inventory-full handling follows.
				case -300:
					if (m_openingBoxType == TreasureBoxMenuView.Data.BoxType.Wing)
					{
						m_invenFull = true;
						m_success = false;
						
						msgCtrl.Popup(1115, MSG_BTN_STYLE.OK);
					}
					else
					{
						m_invenFull = true;
						m_success = true;						
					}
					
					break;
					
				case -1:
					// The recharge prompt depends on whether a cash box was being opened.
					if ( m_openingBoxGUID == -1 )
					{
						msgCtrl.Popup(1109, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{new MsgBtnCB(globalUIMgr.ChargePanel.PopupCaramel), null}); // IDS_MESSAGE_1109
					}
					else
					{
						msgCtrl.Popup(1105, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{new MsgBtnCB(globalUIMgr.ChargePanel.PopupKey), null}); // IDS_MESSAGE_1105
					}
					
					
					m_subResultCode = subResultCode;
					m_success = false;						
					break;
					
				case -11:
					// The prompt is chosen by pay type; other pay types show no prompt.
					switch (m_openingPayType)
					{
						case TreasureBoxMenuView.Data.PayType.Caramel:
							msgCtrl.Popup(1109, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{new MsgBtnCB(globalUIMgr.ChargePanel.PopupCaramel), null});
							break;
							
						case TreasureBoxMenuView.Data.PayType.Coin:
							msgCtrl.Popup(1113, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{new MsgBtnCB(globalUIMgr.ChargePanel.PopupLeaf), null});
							break;
					}
					
					m_subResultCode = subResultCode;
					m_success = false;
					break;
					
				case -3: // dbquery error
				default:
					m_subResultCode = subResultCode;
					m_success = false;
					break;
			}
		}
		else
		{
			m_success = false;
		}

		// On success, inventory is reloaded, and the TreasureBoxOpen action makes the notice
		// response show the result. Otherwise the transport result code goes to the global error
		// popup and the sub-result code is logged.
		if ( m_success == true )
		{
			m_actionAfterUpdate = ActionAfterUpdate.TreasureBoxOpen;
			DoRequestInventory();
		}
		else
		{
			msgCtrl.PopupGlobalError(resultCode, false);
			DebugUtil.Log( string.Format("ResponseTreasureOpen error with resultCode : {0}, ErrorNumber : {1}", resultCode, m_subResultCode ));
		}
	}
	
	public void UpdateInventory()
	{
		DoRequestInventory();
	}
	
	public void UpdateFromServer()
	{
		DoRequestInventory();
	}
	
	public void UpdateEquip()
	{
		
	}

	
#endregion
	
#region UI Event
	/// <summary>
	/// Reverses ShowPopup: clears the open flag and the active panel, moves back, restores the
	/// hidden menu panels and shows the NPC name cards again.
	/// </summary>
	private void OnCloseBtn()
	{
		CancelInvoke();
		
		m_panelOpen = false;
		gameUIManager.activePanel = null;
		
		UIPanelManager.instance.MoveBack();
		
		gameUIManager.SetInvisiblePanelForMenu( true, this );
		
		NpcManager npcMgr = SystemManager.Instance.characterSceneMain.npcMgr;
		npcMgr.HideNameCards(false);
		
		// The web view flag is one-shot: it is reset to 0 after the view is shown, and the
		// connected server type picks which address is opened.
		if( PlayerPrefs.GetInt("ShowWebView", 0) == 1 )
		{
			NetworkSRManager.ServerType connectTo = SystemManager.Instance.networkSRMgr.connectTo;
			if( connectTo == NetworkSRManager.ServerType.Global_Live )
			{
				SystemUtil.ShowWebView("http://203.0.113.10:50900/promotion/banner");
			}
			else
			{
				SystemUtil.ShowWebView("http://203.0.113.11:50900/promotion/banner_test");
			}
			
			PlayerPrefs.SetInt("ShowWebView", 0);
			DebugUtil.Log("Show Web View");
		}
	}
	
	/// <summary>
	/// Subscribed to each row's BoxOpen in BuildList.
	/// </summary>
	private void OnBoxOpenTriggered(TreasureBoxMenuView.Data.BoxType boxType, TreasureBoxMenuView.Data.PayType payType, int boxCode, string iconCode, bool isCashBox, bool usingCoupon)
	{
		DoRequestTreasureOpen( boxType, payType, boxCode, iconCode, isCashBox, usingCoupon );
	}
	
#endregion
}
