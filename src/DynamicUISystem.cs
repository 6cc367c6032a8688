/*
 * Opens UI panels by DynamicPanels index and loads on demand the prefab packs that contain panels
 * not yet present. DoLoadUI looks for the controller in m_panels and initializes it at once if
 * found. Otherwise it starts a spinner and an asynchronous pack load, carrying the request in a
 * DynamicCB_Param. The matching pack callback stores the pack's controllers in their m_panels
 * slots, unpacks the panels into UIPanelManager, waits three frames, then looks the controller up
 * again and runs the per-panel Response method with the original arguments.
 */
using UnityEngine;
using System.Collections;

public class DynamicUISystem : MonoBehaviour
{
	/// <summary>
	/// These names reuse existing DynamicPanels values under other names.
	/// </summary>
	public enum LoadVal { ArenaDungeonDetailPopup = DynamicPanels.Arena, TreasureBoxInfo = DynamicPanels.TreasureQuick, RecommendItemDetailPopup = DynamicPanels.RecommendItemPanel }
	/// <summary>
	/// Indexed by DynamicPanels value. The pack callbacks write fixed slots, so the array must be
	/// long enough for every index they assign.
	/// </summary>
	[SerializeField] private BasePanelController[] m_panels;

	[SerializeField] private string m_inventoryPanelPackPath;
	[SerializeField] private string m_itemShopPanelPackPath;
	[SerializeField] private string m_evolutionPanelPackPath;
	[SerializeField] private string m_skillPanelPackPath;
	[SerializeField] private string m_friendListPanelPackPath;

	/// <summary>
	/// CitizenMenu and CitizenMenu_01 share the CitizenMenu_01 slot. Indices outside the array
	/// return null, which DoLoadUI treats as not loaded yet.
	/// </summary>
	public BasePanelController GetPanelFromIndex(int index)
	{
		if(index == (int)DynamicPanels.CitizenMenu) index = (int)DynamicPanels.CitizenMenu_01;

		var panel = (BasePanelController)null;
		if( index >= 0 && index < m_panels.Length )
		{
			panel = m_panels[index];
		}

		return panel;
	}

	/// <summary>
	/// param1 to param3 are passed through untyped and cast by that panel's Response method, so
	/// callers must pass exactly the expected types, including boxed bools and ints. Negative
	/// indices are ignored.
	/// </summary>
	public void DoLoadUI(int index, object caller, object param1 = null, object param2 = null, object param3 = null)
	{
		if(index < 0) return;

		var ctrlerInst = GetPanelFromIndex(index);
		if(ctrlerInst == null)
		{
			var fsutil = FileSystemUtil.Instance;
			var panelPackPath = (string)null;
			var callback = (FileSystemUtil.LoadGameObjAfterLoadCallBack)null;
			// Several panels share one pack, so loading any of them fills every slot in that pack.
			// For example, asking for Item_Tooltip loads the inventory pack and also stores the
			// Inventory and TreasureBoxOpen controllers.
			switch((DynamicPanels)index)
			{
				// ÀÎ¹æ
				case DynamicPanels.Inventory:
				case DynamicPanels.Item_Tooltip:
				case DynamicPanels.TreasureBoxOpen:
					panelPackPath = m_inventoryPanelPackPath;
					callback = OnInventoryPanelPackLoadCB;
					break;
	
				// »óÁ¡
				case DynamicPanels.Item_Shop:
				case DynamicPanels.Item_Shop_Tooltip:
					panelPackPath = m_itemShopPanelPackPath;
					callback = OnItemShopPanelPackLoadCB;
					break;

				//ÁøÈ­ ½Ã½ºÅÛ
				case (DynamicPanels.Evolution):
					panelPackPath = m_evolutionPanelPackPath;
					callback = OnEvolutionPanelPackLoadCB;
					break;

				case DynamicPanels.SkillList:
					panelPackPath = m_skillPanelPackPath;
					callback = OnSkillPanelPackLoadCB;
					break;

				//Ä£±¸
				case DynamicPanels.FriendList:
				case (DynamicPanels.ArenaFriendInfo):
				case (DynamicPanels.CitizenMenu_01):
				case (DynamicPanels.CitizenMenu):
					panelPackPath = m_friendListPanelPackPath;
					callback = OnFriendListPanelPackLoadCB;
					break;

				// A panel that has no pack mapping and no cached controller is only logged; the
				// request is dropped.
				default:
					DebugUtil.Warning("DynamicUISystem : UI is not yet ready. id = " + (DynamicPanels)index, false);
					break;
			}
			if(!string.IsNullOrEmpty(panelPackPath))
			{
				// The request arguments travel through the asynchronous load and return as loadval
				// in the pack callback.
				var info = new DynamicCB_Param();
				info.caller = caller;
				info.type = (DynamicPanels)index;
				info.param1 = param1;
				info.param2 = param2;
				info.param3 = param3;

				// The spinner started here is stopped in ProcessLoadedPanelPack once the pack has
				// arrived.
				GlobalUIManager.instance.SpinnerPanel.StartSpinner(false);
				fsutil.CoInstanceLoadGameObj(panelPackPath, callback, info);
			}
		}
		else
		{
			InitializeUI((DynamicPanels)index, ctrlerInst, caller, param1, param2, param3);
		}
	}

	//¾À¿¡ ¹é±×¶ó¿îµå Ç¥½ÃÇÏ±â À§ÇØ ÆÐ³ÎµéÀ» ³ÖÀ¸¸é ¾î¼öæ«ÇÏ¹Ç·Î Äµ¹éÀ» Äß¿©¼­ ÆÐ³ÎÀ» ¼öÇàÇÑ´Ù.
	public void ProcessLoadedPanelPack(PanelPackPrefab package, object loadval)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();

		package.UnpackToPanelManager(UIPanelManager.instance);
		StartCoroutine(InitializeUI_Late((DynamicCB_Param)loadval));
	}
	IEnumerator InitializeUI_Late(DynamicCB_Param param)
	{
		// Initialization runs only after three frames have passed since unpacking.
		for(int i = 0;i < 3; ++i) yield return null;
		InitializeUI(param);
	}

	void InitializeUI(DynamicCB_Param param)
	{
		// Looks the controller up again by type, so it reads the slot the pack callback has just
		// filled; CitizenMenu resolves to the CitizenMenu_01 slot.
		var ctrlerInst = GetPanelFromIndex((int)param.type);
		InitializeUI(param.type, ctrlerInst, param.caller, param.param1, param.param2, param.param3);
	}

	void InitializeUI(DynamicPanels type, BasePanelController uiObj, object caller, object param1, object param2, object param3)
	{
		// Each case casts the controller to its concrete class and starts that panel's opening
		// call. The cast throws InvalidCastException if the slot holds a different type.
		switch (type)
		{
		case DynamicPanels.MissionList:
			ResponseMissionListMenu(uiObj);
			break;
		case DynamicPanels.SkillList:
			ResponseSkillListMenu(uiObj);
			break;
		case DynamicPanels.Inventory:
			ResponseInventoryMenu(uiObj);
			break;
		case DynamicPanels.Item_Shop:
			ResponseShopMenu(uiObj);
			break;
		case DynamicPanels.FriendList:
			ResponseFriendList(uiObj);
			break;
		case DynamicPanels.MailBox:
			ResponseMailBox(uiObj);
			break;
		case (DynamicPanels.Item_Tooltip):
			ResponseItemTooltip(uiObj, caller, param1, param2, param3);
			break;
		case (DynamicPanels.Item_Shop_Tooltip):
			ResponseShopTooltip(uiObj, caller, param1, param2);
			break;
		case (DynamicPanels.FriendMissionSelect):
			ResponseFriendMissionSelect(uiObj, param1, param2);
			break;
		case (DynamicPanels.Option):
			ResponseOption(uiObj);
			break;
		case (DynamicPanels.Evolution):
			ResponseEvolution(uiObj);
			break;
		case (DynamicPanels.Arena):
			ResponseArena(uiObj);
			break;
		case (DynamicPanels.ArenaFriendInvite):
			ResponseArenaFriend(uiObj);
			break;
		case (DynamicPanels.ArenaFriendInfo):
			ResponseArenaFriendInfo(uiObj, param1, param2);
			break;
		case (DynamicPanels.TreasureQuick):
			ResponseTreasureQuick(uiObj, param1);
			break;
		case (DynamicPanels.TreasureBoxOpen):
			ResponseTreasureBoxOpen(uiObj, param1, param2, param3);
			break;
		case (DynamicPanels.RecommendItemPanel):
			ResponseRecommendItemOpen(uiObj);
			break;
		case (DynamicPanels.BossRushPanel):
			ResponseBossRushOpen(uiObj);
			break;
		case DynamicPanels.CitizenMenu:
		case DynamicPanels.CitizenMenu_01:
			ResponseCitizenMenu01(uiObj, caller, param1, param2);
			break;
		// Types not listed here are only logged, even when their controller exists.
		default:
			DebugUtil.Error("DynamicUISystem:InitializeUI error! unprocessed menu type! : " + type);
			break;
		}
	}
	/// <summary>
	/// Each pack callback fills its slots from the named child panels through the pack indexer,
	/// then hands the pack on. ReturnObj is cleared after the pack has been processed.
	/// </summary>
	public void OnInventoryPanelPackLoadCB(ResourceLoadHadle handle, object loadval)
	{
		var panel = handle.ReturnObj.GetComponent<PanelPackPrefab>();
		m_panels[(int)DynamicPanels.Inventory] = panel["InventoryPanel"].GetComponentInChildren<InventoryCtrler>();
		m_panels[(int)DynamicPanels.Item_Tooltip] = panel["ItemTooltip"].GetComponentInChildren<ItemToolTipController>();
		m_panels[(int)DynamicPanels.TreasureBoxOpen] = panel["TreasureOpenPanel"].GetComponentInChildren<TreasureOpenPanelController>();

		ProcessLoadedPanelPack(panel, loadval);
		handle.ReturnObj = null;
	}
	public void OnItemShopPanelPackLoadCB(ResourceLoadHadle handle, object loadval)
	{
		var panel = handle.ReturnObj.GetComponent<PanelPackPrefab>();
		m_panels[(int)DynamicPanels.Item_Shop] = panel["ItemShopPanel"].GetComponentInChildren<ItemShopController>();
		m_panels[(int)DynamicPanels.Item_Shop_Tooltip] = panel["ItemShopTooltip"].GetComponentInChildren<ItemShopTooltipController>();

		ProcessLoadedPanelPack(panel, loadval);
		handle.ReturnObj = null;
	}
	public void OnEvolutionPanelPackLoadCB(ResourceLoadHadle handle, object loadval)
	{
		var panel = handle.ReturnObj.GetComponent<PanelPackPrefab>();
		m_panels[(int)DynamicPanels.Evolution] = panel["EvolutionPanel"].GetComponentInChildren<EvolutionPanel>();

		ProcessLoadedPanelPack(panel, loadval);
		handle.ReturnObj = null;
	}
	public void OnSkillPanelPackLoadCB(ResourceLoadHadle handle, object loadval)
	{
		var panel = handle.ReturnObj.GetComponent<PanelPackPrefab>();
		m_panels[(int)DynamicPanels.SkillList] = panel["SkillPanel"].GetComponentInChildren<SkillPanelController>();

		ProcessLoadedPanelPack(panel, loadval);
		handle.ReturnObj = null;
	}
	public void OnFriendListPanelPackLoadCB(ResourceLoadHadle handle, object loadval)
	{
		var panel = handle.ReturnObj.GetComponent<PanelPackPrefab>();
		// This pack fills the FriendList, CitizenMenu_01 and ArenaFriendInfo slots; a CitizenMenu
		// request is served through the CitizenMenu_01 slot.
		m_panels[(int)DynamicPanels.FriendList] = panel["FriendsPanel"].GetComponentInChildren<FriendListController>();
		m_panels[(int)DynamicPanels.CitizenMenu_01] = panel["TownFriendInfoPanel"].GetComponentInChildren<TownFriendInfoController>();
		m_panels[(int)DynamicPanels.ArenaFriendInfo] = panel["ArenaFriendInfoPanel"].GetComponentInChildren<OtherFriendsPanelController>();

		ProcessLoadedPanelPack(panel, loadval);
		handle.ReturnObj = null;
	}

	void ResponseMissionListMenu(BasePanelController panelctrl)
	{
		var missionlist = (MissionListPanelController)panelctrl;
		missionlist.DoRequestMissionList();
	}
	void ResponseSkillListMenu(BasePanelController panelctrl)
	{
		var skilllist = (SkillPanelController)panelctrl;
		skilllist.DoRequestSkillPanelOpen();
	}
	void ResponseInventoryMenu(BasePanelController panelctrl)
	{
		var cheInventory = (InventoryCtrler)panelctrl;
		cheInventory.Activate();
		cheInventory.DoRequestInventory(true);
	}
	void ResponseShopMenu(BasePanelController panelctrl)
	{
		var shopCtrler = (ItemShopController)panelctrl;
		shopCtrler.Activate();
		shopCtrler.RequestShopList();
	}
	void ResponseFriendList(BasePanelController panelctrl)
	{
		var friendListCtrler = (FriendListController)panelctrl;
		friendListCtrler.Activate();
		friendListCtrler.OnResponseFirendList();
	}
	void ResponseMailBox(BasePanelController panelctrl)
	{
		var mailctrl = (MailboxController)panelctrl;
		mailctrl.DoRequestMailbox();
	}
	/// <summary>
	/// param1 to param3 arrive in order as the equip flag (bool), item id (int) and old index
	/// (int); unboxing needs exactly those types.
	/// </summary>
	void ResponseItemTooltip(BasePanelController panelctrl, object caller, object isEquip, object iid, object oldIndex)
	{
		var tooltipCtrler = (ItemToolTipController)panelctrl;
		tooltipCtrler.Activate();
		tooltipCtrler.PopUp((IItemToolTipCaller)caller, (bool)isEquip, (int)iid, (int)oldIndex);
	}
	/// <summary>
	/// Here the caller must be a ShopItemIconManager, param1 a ShopItemData and param2 a boxed int.
	/// </summary>
	void ResponseShopTooltip(BasePanelController panelctrl, object caller, object shopData, object oldIndex)
	{
		var tooltipCtrler = (ItemShopTooltipController)panelctrl;
		tooltipCtrler.Activate();
		tooltipCtrler.PopUp((ShopItemIconManager)caller, (ShopItemData)shopData, (int)oldIndex);
	}
	void ResponseFriendMissionSelect(BasePanelController panelctrl, object standalone, object missionCode)
	{
		var ctrl = (FriendMissionSelectListController)panelctrl;
		ctrl.Activate();
		ctrl.OnResponseFirendList((bool)standalone, (int)missionCode);
	}
	void ResponseOption(BasePanelController panelctrl)
	{
		var ctrl = (OptionPanelController)panelctrl;
		ctrl.OnResponseOpen();
	}
	void ResponseEvolution(BasePanelController panelctrl)
	{
		var ctrl = (EvolutionPanel)panelctrl;
		ctrl.DoRequestEvolutionList();
	}
	void ResponseArena(BasePanelController panelctrl)
	{
		var ctrl = (ArenaPanelController)panelctrl;
		ctrl.Popup();
	}
	void ResponseArenaFriend(BasePanelController panelctrl)
	{
		var ctrl = (ArenaFriendPanelController)panelctrl;
		ctrl.Popup();
	}
	/// <summary>
	/// The bool selects the lookup: the account is a nickname string when true and a UserFriendList
	/// otherwise.
	/// </summary>
	void ResponseArenaFriendInfo(BasePanelController panelctrl, object account, object isNicknameSearch)
	{
		var ctrl = (OtherFriendsPanelController)panelctrl;
		if((bool)isNicknameSearch)
		{
			ctrl.DoRequestOtherFriends((string)account);
		}
		else
		{
			ctrl.DoRequestOtherFriends((UserFriendList)account);
		}
	}
	void ResponseTreasureQuick(BasePanelController panelctrl, object updateFromServer)
	{
		var ctrl = (TreasureBoxMenuController)panelctrl;
		ctrl.Popup((bool)updateFromServer);
	}
	/// <summary>
	/// param1 to param3 are the box parameter, the new item data and the inventory-full flag, in
	/// that order.
	/// </summary>
	void ResponseTreasureBoxOpen(BasePanelController panelctrl, object boxCode, object newItem, object invenFull)
	{
		var ctrl = (TreasureOpenPanelController)panelctrl;
		ctrl.Popup((TreasureOpenPanelController.Parameter)boxCode, (ClientItemData)newItem, (bool)invenFull);
	}
	/// <summary>
	/// The caller must be a CitizenCharInfo. If its cIdx is not in the friend list, nothing opens
	/// and no message is given.
	/// </summary>
	void ResponseCitizenMenu01(BasePanelController panelctrl, object caller, object param_profile, object param_skill)
	{
		var charInfo = (CitizenCharInfo)caller;
		var friendManager = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
		var friend = (Friend)null;
		if(friendManager.GetFriend(charInfo.cIdx, out friend)== true)
		{
			var profile = (FriendProfile)param_profile;
			var skill = (FriendProfileSkill[])param_skill;
			var ctrl = (TownFriendInfoController)panelctrl;
			ctrl.DoRequestFriendInfo(friend, profile, skill);
		}
	}

	void ResponseRecommendItemOpen(BasePanelController panelCtrl)
	{
		var ctrl = (RecommendItemPanelController)panelCtrl;
		ctrl.Popup();
	}

	void ResponseBossRushOpen(BasePanelController panelCtrl)
	{
		var ctrl = panelCtrl as BossRushPanelController;
		ctrl.Popup();
	}
}
