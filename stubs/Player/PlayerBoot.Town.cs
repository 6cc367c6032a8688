// The start's town scene (04_Town) and the panel packs it loads: their boot objects and prefab parts, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// 04_Town and 04_Town_2: camera, sound, the UI with its quick menus, and TownSceneMain with what it looks up; the main PC comes from CharFactory.
	static void Town()
	{
		Sound();
		UIPanelManager panels = Scene(SCENE_ID.Town);
		TownSceneMain main = Object.FindObjectOfType<TownSceneMain>();
		Set(main, "m_loadingScreen", Child<GUITexture>(main.gameObject, "LoadingScreen").gameObject.AddComponent<LoadingScreen>());
		Set(main, "m_friendBonusBox", Panel<FriendBonusCtrler>(Child<UIPanel>(panels.gameObject, "FriendBonusPanel"), 2));	// the friends' bonus box, a panel of the scene
		Set(main, "m_NpcMgr", main.npcMgr);	// the scene's own: its NPC manager, the main camera's vibration and fog (what the getters find)
		Set(main, "m_CamVib", main.CamVib);
		Set(main, "m_fogImpact", main.fogImpact);
		Link(main, 3);
		for (int i = 0; i < 10; i++) Child<Transform>(main.citizenPosProvider.gameObject, "CitizenPos" + i).position = Quaternion.Euler(0f, 36f * i, 0f) * new Vector3(0f, 0f, 14f);	// the citizens' spots, spread in a ring beyond the menu NPCs
		FriendBonusCtrler bonus = (FriendBonusCtrler)Get(main, "m_friendBonusBox");
		Set(bonus, "m_listItemPath", Prefab("Prefabs/UI/Town/FriendBonusListItem", typeof(FriendBonusListItem)));
		Presses(bonus, false, "OnReceiveExpBonus");
		foreach (string splash in new string[] { "m_levelUpPanel", "m_newTownPanel" }) Splash((LevelUpPanel)Get(main, splash));
		TownInfoController info = (TownInfoController)Get(main, "m_townInfoController");
		Set(info, "m_fbImgDownLoader", Child<FbImgDownLoader>(info.gameObject, "m_fbImgDownLoader"));	// the info bar's own Facebook portrait, not a friend slot's
		Label<HeroLeafText>((Component)Get(info, "m_leafMoney"));	// the info bar's money and gauges
		Label<HeroCaramelText>((Component)Get(info, "m_Caramel"));
		Gauge<HeroStaminaGage>(info.gameObject, "StaminaGage");
		Gauge<HeroTicketGage>(info.gameObject, "TicketGage");
		Presses(info, false, "OnInvenQuickBtn", "OnTreasureBtn", "OnMissionQuickBtn", "OnBossRushBtn", "OnOptionBtn", "OnUserInfoBtn");
		((UIStateToggleBtn)Get(Get(info, "m_userInfoPanel"), "m_picToPublic")).states = new string[] { "False", "True" };	// the profile's picture shown to all, or not
		foreach (string popup in new string[] { "m_userInfoPanel:OnOKBtn", "m_newTownPanel:OnMigrateBtn" })	// the profile and new town popups, hidden until asked for
		{
			BasePanelController panel = (BasePanelController)Get(info, popup.Split(':')[0]);
			panel.deactiveRendererWhenStart = true;
			Presses(panel, false, popup.Split(':')[1], "OnCloseBtn");
		}
		ItemIcons();
		GameObject levelUp = Resources.Load("EffectPrefab/LevelUp") as GameObject;
		if (levelUp.GetComponent<LevelUpEventController>() == null) Set(levelUp.AddComponent<LevelUpEventController>(), "m_levelUpSoundEffect", new AudioClip { name = "LevelUp" });	// the level-up's effect with its sound
		DynamicUISystem dynamic = panels.gameObject.AddComponent<DynamicUISystem>();
		BasePanelController[] scenePanels = new BasePanelController[(int)DynamicPanels.Max];
		TreasureBoxMenuController boxes = Panel<TreasureBoxMenuController>(Child<UIPanel>(panels.gameObject, "TreasureBoxMenuPanel"), 2);
		Set(boxes, "m_viewListItemPath", Prefab("Prefabs/UI/Scene/04/TreasureBoxMenuItem", typeof(TreasureBoxMenuView)));
		TreasureBoxMenuView.Data box = new TreasureBoxMenuView.Data();
		box.code = 3001;
		TreasureBoxMenuView.Data wing = new TreasureBoxMenuView.Data { boxType = TreasureBoxMenuView.Data.BoxType.Wing, code = 3002, defaultPayType = TreasureBoxMenuView.Data.PayType.Caramel, isCashBox = true };
		Set(boxes, "m_boxData", new TreasureBoxMenuView.Data[] { box, wing });	// the box the bag holds, opened with a key; the wing box, bought with caramel
		scenePanels[(int)DynamicPanels.TreasureQuick] = boxes;
		Presses(boxes, false, "OnCloseBtn");
		TreasureBoxInfoController boxInfo = Panel<TreasureBoxInfoController>(Child<UIPanel>(panels.gameObject, "TreasureBoxInfoPanel"), 2);	// a box's info popup, which its row's info button finds under the panels
		boxInfo.deactiveRendererWhenStart = true;
		Presses(boxInfo, false, "OnCloseBtn");
		// the boss rush list (its row prefab, its info popup), the options with their pages, the arena's review prompt: panels of the scene
		BossRushInfoPanelController rushInfo = Panel<BossRushInfoPanelController>(Child<UIPanel>(panels.gameObject, "BossRushInfoPanel"), 2);
		rushInfo.deactiveRendererWhenStart = true;	// hidden until a boss's info is asked for
		Fill(rushInfo, "m_itemViews", 3);	// the items the boss may drop
		Presses(rushInfo, false, "OnCloseBtn");
		scenePanels[(int)DynamicPanels.BossRushPanel] = Panel<BossRushPanelController>(Child<UIPanel>(panels.gameObject, "BossRushPanel"), 2);
		Presses(scenePanels[(int)DynamicPanels.BossRushPanel], false, "OnCloseBtn");
		BossRushListItem rush = (Resources.Load(Prefab("Prefabs/UI/Scene/04/BossRushListItem", typeof(BossRushListItem))) as GameObject).GetComponent<BossRushListItem>();
		if (((System.Array)Get(rush, "m_difficulties")).Length == 0)
		{
			Fill(rush, "m_difficulties", 3, true);
			Link((Component)Get(rush, "m_bossRushImg"), 1, true);	// the boss picture's sprite
		}
		OptionPanelController option = Child<OptionPanelController>(Child<UIPanel>(panels.gameObject, "OptionPanel").gameObject, "OptionPanelController");
		UIPanelManager pages = Child<UIPanelManager>(option.gameObject, "Pages");
		string[] pageNames = { "Menu", "GraphicsAndSound", "Account", "Game", "Account_IxtaNo" };
		for (int i = 0; i < pageNames.Length; i++) Child<UIPanel>(pages.gameObject, pageNames[i]).index = i;
		Set(option, "m_mainPanel", option.transform.parent.GetComponent<UIPanel>());
		Set(option, "m_pageManager", pages);
		Set(option, "m_unsubscribePanel", Child<UIPanel>(panels.gameObject, "UnsubscribePanel"));
		GameObject sound = pages.transform.Find("GraphicsAndSound").gameObject;
		foreach (UIRadioBtn radio in Fill(option, "m_radioTextureOption", 3))	// the texture sizes, a group of their own on the graphics page
		{
			radio.transform.parent = sound.transform;
			radio.radioGroup = 1;
			Button(radio, option, "OnTextureOptionChanged");
		}
		scenePanels[(int)DynamicPanels.Option] = Link(option, 1);
		Buttons(option.gameObject, option, "CloseBtn:OnCloseButton");
		Buttons(pages.transform.Find("Menu").gameObject, option, "GraphicsAndSoundBtn:OnGraphicsAndSoundOptionButton", "AccountBtn:OnAccountOptionButton",
			"GameBtn:OnGameOptionButton", "LanguageSelectBtn:OnLanguageSelectBtn");
		Buttons(sound, option, "BGMDecBtn:OnDecBGMVolume", "BGMIncBtn:OnIncBGMVolume", "SFXDecBtn:OnDecSFXVolume", "SFXIncBtn:OnIncSFXVolume");
		Buttons(pages.transform.Find("Account").gameObject, option, "UnsubscribeBtn:OnUnsubscribeBtn", "QuitBtn:OnQuitButton", "SNSLogoutBtn:OnSNSLogoutBtn");
		Buttons(pages.transform.Find("Game").gameObject, option, "NoticeBtn:OnNoticeBtn", "EventBtn:OnEventBtn", "GameInquiryBtn:OnGameInquiryBtn",
			"FansiteBtn:OnFansiteBtn", "FacebookBtn:OnFacebookButton");	// the game page's links, each opening its page in the browser
		Buttons(pages.transform.Find("Account_IxtaNo").gameObject, option, "ImprintBtn:OnImprint_IxtaNo", "PolicyBtn:OnPolicy_IxtaNo",
			"CustomerServiceBtn:OnCustomerService_IxtaNo");
		Buttons(((UIPanel)Get(option, "m_unsubscribePanel")).gameObject, option, "OKBtn:OnUnsubscribeConfirmed", "CloseBtn:OnUnsubCloseBtn");
		Keyed(Child<SpriteText>(((UIPanel)Get(option, "m_unsubscribePanel")).gameObject, "Text"), 8028);	// its question: unsubscribe?
		Nest(option, "Pages/Game", "m_appCenterID", "m_clientVer");	// the game page: the user's ID and the version
		Nest(option, "Pages/Account", "m_appCenterID_gf", "m_clientVer_gf");	// their copies on the account page
		Nest(option, "Pages/GraphicsAndSound", "m_sliderSFXVolume", "m_sliderBGMVolune");	// the volumes on the sound page
		SuggestReviewPanelController review = Panel<SuggestReviewPanelController>(Child<UIPanel>(panels.gameObject, "SuggestReviewPanel"), 1);
		Buttons(review.gameObject, review, "OKBtn:OnOKBtn", "CancelBtn:OnCancelBtn");
		Set(main.npcMgr, "m_useSectorCollide", false);	// the NPCs' sectors without a ground test (the stand-in's physics finds no ground)
		Object.FindObjectOfType<GameUIManager>().gameObject.AddComponent<TutorialNotifyer>();	// the tutorial's notices to the panels
		GameObject hud = new GameObject("BaseUI");	// the HUD: the move stick (the lower left of the screen) and the action button with the Button2D following its taps
		Child<Joystick>(hud, "LeftJoyStick");
		Child<UIButton>(hud, "RightButton").gameObject.AddComponent<Button2D>();
		TownHud(info, hud, panels);
		// the expedition's run and its clear (its drops' row prefab), panels of the scene the mission list links
		UIPanel clearPanel = Child<UIPanel>(panels.gameObject, "ExpeditionClearPanel");
		ExpeditionClearController clear = Child<ExpeditionClearController>(clearPanel.gameObject, "ExpeditionClearController");
		Set(clear, "m_mainPanel", clearPanel);
		Set(clear, "m_townInfoPanel", info);	// the town's info, linked before the rest: no blank of its own
		Link(clear, 1);
		Set(clear, "m_listItem_Path", Prefab("Prefabs/UI/Town/ExpeditionDropItem", typeof(ItemStatCompIcon)));
		Presses(clear, false, "OnOk");
		ExpeditionPanelController run = Panel<ExpeditionPanelController>(Child<UIPanel>(panels.gameObject, "ExpeditionPanel"), 1);
		Set(run, "m_charModels_Path", FriendModels());
		string[] timings = { "m_timeStartDelay", "m_timeEachStep", "m_timeDelayBetweenSteps", "m_itemShowingTime", "m_timeEndDelay" };
		float[] seconds = { 0.5f, 1f, 0.3f, 0.8f, 1f };
		for (int i = 0; i < timings.Length; i++) Set(run, timings[i], seconds[i]);	// its run's steps, in seconds, as the scene held them
		MissionListPanelController missions = Panel<MissionListPanelController>(Child<UIPanel>(panels.gameObject, "MissionListPanel"), 2);
		missions.deactiveRendererWhenStart = true;	// hidden until its NPC opens it
		Relink((Component)Get(missions, "m_DescTbl"), "m_missionDescScript", null);	// the town's description table writes no mission's running description
		string[] page = { "MissionPage", "ExpeditionPage" };
		for (int i = 0; i < page.Length; i++)	// the mission and expedition pages, each brought in by its tab
		{
			UIPanelTab tab = (UIPanelTab)Get(missions, i == 0 ? "m_missionTab" : "m_expeditionTab");
			tab.panelManager = (UIPanelManager)Get(missions, "m_pageManager");
			tab.panel = Child<UIPanel>(tab.panelManager.gameObject, page[i]);
			tab.panel.index = i;
			Button(tab, missions, i == 0 ? "OnMissionTab" : "OnExpeditionTab");
		}
		Presses(missions, false, "OnPrevChapter", "OnNextChapter", "OnCloseBtn", "OnExpeditionDrop_1", "OnExpeditionDrop_2", "OnExpeditionDrop_3", "OnExpeditionDrop_4", "OnExpeditionDrop_5");
		foreach (string slots in new string[] { "m_kakaoImgDownLoader", "m_fbImgDownLoader", "m_friendNames", "m_expeditionInfos" }) Fill(missions, slots, 3);
		Fill(missions, "m_itemIconHolder", 5);
		foreach (MissionInfo expedition in (MissionInfo[])Get(missions, "m_expeditionInfos")) Button(expedition.CoverBtn, expedition, "OnCorver");	// each expedition's stage picked by its button
		Relink(missions, "m_firstExpeditionBtn", ((MissionInfo[])Get(missions, "m_expeditionInfos"))[0].CoverBtn);	// the first one's, which the tutorial frames
		foreach (string slots in new string[] { "m_kakaoImgDownLoader", "m_fbImgDownLoader" })
			foreach (Component loader in (System.Array)Get(missions, slots)) Link(loader.gameObject.AddComponent<PortraitLoader>(), 1);	// a friend's picture on each
		foreach (string table in new string[] { "m_DescTbl", "m_ChapterTbl" })	// the stage and chapter names' tables, preloaded as the scene's tables were
		{
			Set(Get(missions, table), "m_preload", true);
			((IdbTbl)Get(missions, table)).RePreload();
		}
		GameObject row = Resources.Load("Prefabs/UI/Town/MissionListItem") as GameObject;	// the list's row: a mission button with its marks (the list sets its controller)
		if (row.GetComponent<MissionInfo>() == null)
		{
			row.AddComponent<UIListItemContainer>();
			MissionInfo stage = row.AddComponent<MissionInfo>();
			foreach (string part in new string[] { "m_stateButton", "m_clearMark", "m_newMark", "m_lockImg", "m_cover" }) Set(stage, part, Child(row, part, typeof(UIStateToggleBtn), true));
			foreach (string part in new string[] { "m_missionNumber", "m_subDesc" }) Set(stage, part, Child(row, part, typeof(SpriteText), true));
			Set(stage, "m_isListItem", true);
		}
		Set(missions, "m_missionListItemPath", "Prefabs/UI/Town/MissionListItem");
		MissionPages(missions);
		scenePanels[(int)DynamicPanels.MissionList] = missions;
		Notified(missions);
		Menus(panels, main, scenePanels);
		Set(dynamic, "m_panels", scenePanels);
		Set(dynamic, "m_inventoryPanelPackPath", Pack("Prefabs/UI/Packs/InventoryPack", "InventoryPanel", typeof(InventoryCtrler), "ItemTooltip", typeof(ItemToolTipController), "TreasureOpenPanel", typeof(TreasureOpenPanelController)));
		Set(dynamic, "m_itemShopPanelPackPath", Pack("Prefabs/UI/Packs/ItemShopPack", "ItemShopPanel", typeof(ItemShopController), "ItemShopTooltip", typeof(ItemShopTooltipController)));
		ItemShopTooltipController shopTip = (Resources.Load("Prefabs/UI/Packs/ItemShopPack") as GameObject).GetComponentsInChildren<ItemShopTooltipController>(true)[0];
		Button((UIButton)Get(Get(shopTip, "m_dialogalign"), "m_dialogCloseButton"), panels, "MoveBack");	// the shop tooltip's close backs out of it alone, as a popup's close does
		Set(dynamic, "m_evolutionPanelPackPath", Pack("Prefabs/UI/Packs/EvolutionPack", "EvolutionPanel", typeof(EvolutionPanel)));
		Set(dynamic, "m_skillPanelPackPath", Pack("Prefabs/UI/Packs/SkillPack", "SkillPanel", typeof(SkillPanelController)));
		Set(dynamic, "m_friendListPanelPackPath", Pack("Prefabs/UI/Packs/FriendListPack", "FriendsPanel", typeof(FriendListController), "FriendSearchPanel", typeof(FriendSearchController),
			"SearchFriendInfoPanel", typeof(SearchFriendInfoController), "TownFriendInfoPanel", typeof(TownFriendInfoController), "ArenaFriendInfoPanel", typeof(OtherFriendsPanelController)));
		Hud(info, scenePanels);
		// the friend view: the main camera's temp view and the plane a friend's model stands on
		Link(Camera.main.gameObject.AddComponent<TempViewCamCtrler>(), 1);
		new GameObject("FriendModelPlane").tag = "FriendModelPlane";
	}

	// The skill list's row prefab: the skill's row with its icon sprite and its leaf and caramel buy buttons (each a button with its price).
	static string SkillItem()
	{
		string path = Prefab("Prefabs/UI/Town/SkillListItem", typeof(SkillListItem));
		SkillListItem row = (Resources.Load(path) as GameObject).GetComponent<SkillListItem>();
		BuyButton leaf = (BuyButton)Get(row, "m_leafBuyButton"), caramel = (BuyButton)Get(row, "m_caramelBuyButton");
		if (leaf.GetComponent<UIButton>() != null) return path;
		((Component)Get(row, "m_skillIcon")).gameObject.AddComponent<SimpleSprite>();
		foreach (BuyButton buy in new BuyButton[] { leaf, caramel })
		{
			buy.gameObject.AddComponent<UIButton>().transform.localPosition = Beside(row.gameObject);	// a place of its own on the row
			Child(buy.gameObject, "Price", typeof(SpriteText), true);
		}
		leaf.Type = BuyButton.PurchaseType.Leaf;
		caramel.Type = BuyButton.PurchaseType.Caramel;
		caramel.name = "BuyButtonC";		// the name the skill tutorial finds it by
		return path;
	}

	// The friend list's row prefab: its state panels (one per play status) and its back's toggle.
	static string FriendItem()
	{
		string path = Prefab("Prefabs/UI/Town/FriendListItem", typeof(FriendListItem));
		FriendListItem row = (Resources.Load(path) as GameObject).GetComponent<FriendListItem>();
		if (((System.Array)Get(row, "m_statePanels")).Length > 0) return path;
		Fill(row, "m_statePanels", 3, true);
		Link((Component)Get(row, "m_back"), 1, true);
		Child(row.gameObject, "Radio", typeof(MeshRenderer), true);	// the row's radio mark, which the tutorial frames
		return path;
	}

	// A panel pack prefab DynamicUISystem loads: its panels (name, controller type), each controller on a child of its panel, with its parts, linked.
	static string Pack(string path, params object[] panels)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab.GetComponent<PanelPackPrefab>() != null) return path;
		UIPanel[] packed = new UIPanel[panels.Length / 2];
		Component[] ctrls = new Component[packed.Length];
		for (int i = 0; i < packed.Length; i++)
		{
			packed[i] = (UIPanel)Child(prefab, (string)panels[2 * i], typeof(UIPanel), true);
			ctrls[i] = Child(packed[i].gameObject, ((System.Type)panels[2 * i + 1]).Name, (System.Type)panels[2 * i + 1], true);
			Set(ctrls[i], "m_mainPanel", packed[i]);
		}
		Set(prefab.AddComponent<PanelPackPrefab>(), "m_panels", packed);
		foreach (Component ctrl in ctrls) Parts(ctrl, prefab);
		Fronts(prefab);
		Hidden(prefab);
		return path;
	}

	// What a pack panel holds beyond its links: icon grids, slot rows, its dialogs (linked after it), list row prefabs, buttons pressing handlers
	// of other names, button switches.
	static void Parts(Component ctrl, GameObject pack)
	{
		MonoBehaviour script = (MonoBehaviour)ctrl;
		System.Collections.Generic.List<Component> dialogs = new System.Collections.Generic.List<Component>();
		if (ctrl is InventoryCtrler)
		{
			Set(ctrl, "m_inven", Grid<InventoryItemIconMananger>(ctrl, "Inven", 4, 5, "OnInvenIconClick_", typeof(ItemStatCompIcon)));
			EquipItemIconmanager equip = Grid<EquipItemIconmanager>(ctrl, "Equip", 10, 1, null);	// the worn items' column, a slot for each place
			UIIconSlot[] worn = equip.GetComponentsInChildren<UIIconSlot>(true);
			for (int i = 0; i < worn.Length; i++) Button(worn[i], equip, "OnInvenIconClick_" + (i + 1));
			Set(ctrl, "m_equip", equip);
			foreach (InventoryLockItem row in Fill(ctrl, "m_invenLocks", 5, true))
			{
				Object.DestroyImmediate(((Component)Get(row, "m_blocker")).gameObject);	// the lock's blocker is the row itself, whose renderer and collider the lock turns off
				row.transform.localPosition = Beside(ctrl.gameObject);
				Set(row, "m_blocker", row.gameObject.AddComponent<UIStateToggleBtn>());
				row.gameObject.AddComponent<Collider>();
			}
			Presses(script, true, "OnCloseBtn", "OnPrevPageBtn", "OnNextPageBtn");
			dialogs.Add(Dialog<ItemLvUpCtrler>(pack, ctrl, "m_levelUpCtrler", "ItemLvUpPanel", 0));
			Presses((MonoBehaviour)dialogs[0], true, "OnNoBtn");
			dialogs.Add(Dialog<ItemSellQuantityPanel>(pack, ctrl, "m_sellQtyCtrler", "ItemSellPanel", 0));
			Presses((MonoBehaviour)dialogs[1], true, "OnDecreaseBtn", "OnIncreaseBtn", "OnMinBtn", "OnMaxBtn", "OnConfirmBtn");
		}
		if (ctrl is ItemToolTipController) Presses(script, true, "OnCloseBtn", "OnTreasureOpenBtn", "OnBreakLimitBtn", "OnLvUpTo4Btn");
		if (ctrl is EvolutionPanel)
		{
			Set(ctrl, "m_inven", Grid<EvolutionItemIconManager>(ctrl, "Inven", 4, 4, "OnInvenIconClick_"));
			Fill(ctrl, "m_ingredientView", 2, true);
			foreach (string slots in new string[] { "m_friendPortraits", "m_kakaoImgDownLoader", "m_fbImgDownLoader" }) Fill(ctrl, slots, 3, true);
			foreach (UIButton ask in Fill(ctrl, "m_addFriendButtons", 3, true)) Button(ask, script, "OnFriendBtn");
			UIButton start = (UIButton)Child(ctrl.gameObject, "m_startBtn", typeof(UIButton), true);
			Set(ctrl, "m_startBtn", start);
			Button(start, script, "OnEvStartBtn");
			Presses(script, true, "OnCloseBtn", "OnPrevPageBtn", "OnNextPageBtn", "OnWeaponTab", "OnArmorTab", "OnIngredientTab");
			dialogs.Add(Dialog<EvolutionFriendController>(pack, ctrl, "m_friendPopup", "EvolutionFriendPanel", 0));
			foreach (string slots in new string[] { "m_friendPortraits", "m_kakaoImgDownLoader", "m_fbImgDownLoader", "m_friendSlotNames", "m_friendSNSNames" }) Fill(dialogs[0], slots, 3, true);	// its helpers' slots
			Set(dialogs[0], "m_listItemPath", Prefab("Prefabs/UI/Scene/04/EvolutionFriendListItem", typeof(EvolutionFriendListItem)));
			EvolutionFriendListItem asking = (Resources.Load("Prefabs/UI/Scene/04/EvolutionFriendListItem") as GameObject).GetComponent<EvolutionFriendListItem>();
			Button((UIButton)Get(asking, "m_sendHelpBtn"), asking, "OnSendHelp");	// a friend's row asks its help
			dialogs.Add(Dialog<EvolutionResultController>(pack, ctrl, "m_resultPopup", "EvolutionResultPanel", 0));
			dialogs.Add(Dialog<EvolutionConfirmController>(pack, ctrl, "m_confirmPopup", "EvolutionConfirmPanel", 0));
			dialogs[2].transform.parent = Child(dialogs[2].transform.parent.gameObject, "Dialog", typeof(Transform), true).transform;	// its layout two levels up
		}
		if (ctrl is SkillPanelController)
		{
			Set(ctrl, "m_listItemPath", SkillItem());
			Presses(script, true, "OnChargeLeaf", "OnChargeCaramel");	// its leaf and caramel charge buttons
		}
		if (ctrl is ItemShopController)
		{
			Set(ctrl, "m_shopItems", Grid<ShopItemIconManager>(ctrl, "ShopItems", 4, 4, "OnInvenIconClick_"));
			Presses(script, true, "OnCloseBtn", "OnPrevPageBtn", "OnNextPageBtn", "OnTapAll", "OnTapWeapon", "OnTapArmor", "OnTapPotion", "OnTapEtc");
		}
		if (ctrl is TreasureOpenPanelController)
		{
			// the box model (one for every box code) on the panel's placer, lit by its light, both found by tag
			System.Array models = System.Array.CreateInstance(Field(ctrl, "m_treasureBoxPath").FieldType.GetElementType(), 1);
			models.SetValue(System.Activator.CreateInstance(models.GetType().GetElementType(), true), 0);
			Set(models.GetValue(0), "path", "Prefabs/UI/Scene/04/TreasureBoxModel");
			Set(ctrl, "m_treasureBoxPath", models);
			Child(ctrl.gameObject, "TreasureBoxModelPlacer", typeof(Transform), true).tag = "TreasureBoxModelPlacer";
			Child(ctrl.gameObject, "TreasureBoxLight", typeof(Light), true).tag = "TreasureBoxLight";
			dialogs.Add(Dialog<TreasureResultPanelController>(pack, ctrl, "m_resultPanel", "TreasureResultPanel", 0));
		}
		if (ctrl is BaseFriendViewPanel) Set(ctrl, "m_charModels_Path", FriendModels());
		if (ctrl is BaseFriendInfoPanel)
		{
			Set(ctrl, "m_equipIconManager", Grid<FriendInfoEquipIconManager>(ctrl, "Equip", 1, 7, null));
			TownSkillIconManager skills = (TownSkillIconManager)Child(ctrl.gameObject, "Skills", typeof(TownSkillIconManager), true);
			for (int i = 0; i < 9; i++)	// three by three, each slot with its level text
			{
				UIIconSlot slot = Link((UIIconSlot)Child(skills.gameObject, "Slot" + i, typeof(UIIconSlot), true), 2, true);
				Button(slot, skills, "OnIcon" + (i / 3 + 1) + (i % 3 + 1));
				Child(slot.gameObject, "Level", typeof(SpriteText), true);
			}
			Set(ctrl, "m_skillIconManager", skills);
			GameObject icon = Resources.Load("Data/Common/Prefabs/UI/Icons/EmptySkillIcon") as GameObject;	// a learned skill's icon: its sprite, the skill's picture loaded on it
			if (icon.GetComponent<SkillIconLoader>() == null) icon.AddComponent<SimpleSprite>().gameObject.AddComponent<SkillIconLoader>();
		}
		if (ctrl is BaseFriendSearchPanel)
		{
			FriendSearchAccountItem account = (Resources.Load(Prefab((string)Get(ctrl, "m_accountListItemPath"), typeof(FriendSearchAccountItem))) as GameObject).GetComponent<FriendSearchAccountItem>();
			Switch(account, "m_followBtnSwitch", "m_followBtn", "m_unfollowBtn");
			Prefab((string)Get(ctrl, "m_characterListItemPath"), typeof(FriendSearchCharacterItem));
			Presses(script, true, "OnCloseBtn");
		}
		if (ctrl is FriendSearchController) Presses(script, true, "OnSearchBtn");
		if (ctrl is SearchFriendInfoController) Set(ctrl, "m_mainPanel", Child(ctrl.transform.parent.gameObject, "InfoPanel", typeof(UIPanel), true));	// within the panel the manager brings in
		if (ctrl is FriendListController)
		{
			Set(ctrl, "m_friendlistItem_Path", FriendItem());
			Presses(script, true, "OnFollowingFriendsBtn", "OnNormalFriendsBtn", "OnFacebookFriendsBtn", "OnRandomFriendsBtn", "OnSearchBtn", "OnInfoBtn", "OnFollowBtn", "OnCloseBtn");
			Set(ctrl, "m_buttonsDisabledOnEmptyList", new UIButton[] { Control(ctrl, "InfoBtn") });
		}
		Link(ctrl, 4, true);
		Notified(ctrl);
		foreach (Component dialog in dialogs)
		{
			Notified(dialog);
			if (dialog is EvolutionConfirmController) Own(dialog, "m_itemFrom", "m_itemTo", "m_ingredientView");
			if (dialog is EvolutionResultController) Own(dialog, "m_itemView", "m_ingredients");
			if (dialog is EvolutionResultController) Set(dialog, "m_align", dialog.transform.parent.GetComponent<DialogComponentAlign>());	// its own dialog's layout, which it aligns
			if (dialog is TreasureResultPanelController) Own(dialog, "m_resultItem");
			Link(dialog, 3, true);
			if (dialog is ItemLvUpCtrler) LvUpPhases(dialog);
			if (dialog is EvolutionFriendController) Button(Control(dialog, "m_addCashFriendBtn"), (MonoBehaviour)dialog, "OnImmediateFriend");
			if (dialog is EvolutionResultController || dialog is BaseTreasureResultController) Button(Control(dialog, "m_okBtn"), (MonoBehaviour)dialog, "OnCloseBtn");
		}
		if (ctrl is ItemToolTipController)	// each place on the tooltip shows one of its buttons at a time
		{
			Switch(ctrl, "m_equipBtnSwitch", "m_equipBtn", "m_unEquipBtn", "TreasureOpenBtn");
			Switch(ctrl, "m_lvUpBtnSwitch", "m_lvUpBtn", "BreakLimitBtn");
			Switch(ctrl, "m_resetBtnSwitch", "m_ResetBtn", "LvUpTo4Btn");
			Button(Control(ctrl, "m_ResetBtn"), script, "OnLvResetBtn");
			TooltipParts(ctrl);
		}
		if (ctrl is FriendListController) Switch(ctrl, "m_followBtnSwitch", "FollowBtn", "m_unfollowBtn");
		if (ctrl is EvolutionPanel)
		{
			Switch(ctrl, "m_completeBtnSwitch", "m_evImmediateBtn", "m_evCompleteBtn");
			EvolutionPages(ctrl);
			Component orig = (Component)Get(ctrl, "m_origItemView");
			Nest(orig, "m_anvilImage", "m_itemImage");	// the item put on the anvil, drawn on it: a tap on it reaches the anvil
			Button((UIStateToggleBtn)Get(orig, "m_anvilImage"), script, "OnClickProcessingItem");
			EvolutionConfirmController confirm = (EvolutionConfirmController)Get(ctrl, "m_confirmPopup");
			foreach (string press in new string[] { "Evolve:OnEvStartBtn", "Cancel:OnEvCancelBtn", "Unlock:OnEvUnlockBtn" })
				Button(Control(confirm, "m_" + press.Split(':')[0].ToLower() + "Btn"), confirm, press.Split(':')[1]);
			Switch(confirm, "m_confirmBtnSwitch", "m_evolveBtn", "m_cancelBtn", "m_unlockBtn");
			Nest(confirm, "m_hideOnProgress", "m_cancelBtn");	// the cancel, out of view while the evolution runs
		}
	}

	// A panel that takes the tutorial's steps (its class answers them) gets its notices, as the scene wired it.
	static void Notified(Component panel)
	{
		if (panel.GetType().GetMethod("OnTutorialNotify").DeclaringType != typeof(BasePanelController)) Set(panel, "m_receiveTutorialNotify", true);
	}

	// Views a dialog holds of its own (where Link would link the panel's of the same type): each a linked child, two of an array, each a row of its own
	// below the dialog's controls.
	static void Own(Component dialog, params string[] fields)
	{
		int row = 0;
		foreach (string field in fields)
		{
			if (Field(dialog, field).FieldType.IsArray) Fill(dialog, field, 2, true);
			else Set(dialog, field, Link(Child(dialog.gameObject, field, Field(dialog, field).FieldType, true), 1, true));
			foreach (Component view in Field(dialog, field).FieldType.IsArray ? (Component[])Get(dialog, field) : new Component[] { (Component)Get(dialog, field) })
				view.transform.localPosition = new Vector3(0f, -40f * ++row, 0f);
		}
	}

	// A button of a script: its field (m_...) or its child of that name.
	static UIButton Control(Component script, string name)
	{
		return name.StartsWith("m_") ? (UIButton)Get(script, name) : script.transform.Find(name).GetComponent<UIButton>();
	}

	// A ButtonSwitch of a script as the prefab held it: the buttons it shows one at a time, in order.
	static void Switch(Component script, string field, params string[] buttons)
	{
		Component own = (Component)Get(script, field);
		if (own.transform.parent != script.transform) Set(script, field, own = Child(script.gameObject, field, typeof(ButtonSwitch), true));	// its own, not another script's that Link found in the prefab
		Set(own, "m_buttons", System.Array.ConvertAll(buttons, b => Control(script, b)));
	}

	// The friends' model paths a view indexes by job (the view loads each from the path's PC folder: a blank model with its animation and costume changer).
	static string[] FriendModels()
	{
		string[] paths = new string[4];
		for (int job = 1; job <= 4; job++)
		{
			Model("Prefabs/Char/Friend/PC/PC_" + job);
			paths[job - 1] = "Prefabs/Char/Friend/PC_" + job;
		}
		return paths;
	}

	// The items' art the item table names: a blank ItemIcon prefab for each icon, a blank Weapon for each arm model.
	static void ItemIcons()
	{
		foreach (ItemTableData item in ((System.Collections.IDictionary)Get(SystemManager.Instance.itemTbl, "m_itemDict")).Values)
		{
			GameObject icon = Resources.Load(FileSystemUtil.itemIconPath + item.m_iconDataPath) as GameObject;
			if (icon.GetComponent<ItemIcon>() == null) Link(icon.AddComponent<ItemIcon>(), 1, true);
			GameObject arm = item.m_equip_slot == cItemEquipStyle.ItemEquipStyle.arm ? Resources.Load("Data/Common/Prefabs/Char/Item/" + item.m_graphicDataPath) as GameObject : null;
			if (arm != null) JobArm(arm, (int)item.m_job_limit);	// a hunter's pistols, a mage's staff (PlayerBoot.Arms.cs)
		}
	}

	// An item icon grid of a panel prefab: rows x columns of linked icon slots (each with the parts given, a press calling click + row + column).
	static T Grid<T>(Component panel, string name, int rows, int cols, string click, params System.Type[] parts) where T : TownItemIconManager
	{
		T grid = (T)Child(panel.gameObject, name, typeof(T), true);
		Set(grid, "m_rowCount", rows);
		Set(grid, "m_colCount", cols);
		for (int i = 0; i < rows * cols; i++)
		{
			UIIconSlot slot = Link((UIIconSlot)Child(grid.gameObject, "Slot" + i, typeof(UIIconSlot), true), 2, true);
			if (click != null) Button(slot, grid, click + (i / cols + 1) + (i % cols + 1));
			foreach (System.Type part in parts) Link(Child(slot.gameObject, part.Name, part, true), 1, true);
		}
		return Link(grid, 2, true);
	}

	// A splash of the town (level-up, new town): its SNS buttons inside its panel, hidden until shown, with its delay and show time.
	static void Splash(LevelUpPanel splash)
	{
		Transform panel = ((Component)Get(splash, "m_lvupPanel")).transform;
		SNSButtonSelector sns = (SNSButtonSelector)Get(splash, "m_snsButtons");
		if (sns.transform.parent != splash.transform) Set(splash, "m_snsButtons", sns = Child<SNSButtonSelector>(splash.gameObject, "m_snsButtons"));	// its own, not the other splash's
		sns.transform.parent = panel;
		SnsButtons(sns, (UIButton)Get(splash, "m_sendMsgBtn"), (UIButton)Get(splash, "m_sendMsgBtn_facebook"));
		Set(splash, "m_showingPreDelay", 0.5f);
		Set(splash, "m_showingSeconds", 2.5f);
	}

	// An SNSButtonSelector's buttons, each under it, shown for its SNS: the Kakao one, the Facebook one.
	static void SnsButtons(SNSButtonSelector selector, params AutoSpriteControlBase[] buttons)
	{
		System.Type type = Field(selector, "m_snsBtnPairs").FieldType.GetElementType();
		System.Array pairs = System.Array.CreateInstance(type, buttons.Length);
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].transform.parent = selector.transform;
			pairs.SetValue(System.Activator.CreateInstance(type, true), i);
			Set(pairs.GetValue(i), "buttonObject", buttons[i].gameObject);
			Set(pairs.GetValue(i), "snsType", (SNSType)i);
		}
		Set(selector, "m_snsBtnPairs", pairs);
		selector.gameObject.SetActive(false);	// enabled again with its pairs: it shows the SNS's own
		selector.gameObject.SetActive(true);
	}

	// A count shown on a control: its counter script, with the label it writes.
	static T Label<T>(Component on) where T : PointText
	{
		if (on.GetComponentInChildren<SpriteText>() == null) Child<SpriteText>(on.gameObject, "Text");
		return on.gameObject.AddComponent<T>();
	}

	// A gauge: a bar with its label (its values), or a recharging count on a toggle with its bar below (the bar's label the time to the next charge).
	static T Gauge<T>(GameObject parent, string name) where T : StatUpdate
	{
		bool bar = typeof(Gage).IsAssignableFrom(typeof(T));
		GameObject go = (bar ? (Component)Child<UIProgressBar>(parent, name) : Child<UIStateToggleBtn>(parent, name)).gameObject;
		go.SetActive(false);
		if (!bar) Child<SpriteText>(go, "Count");
		Child<SpriteText>(bar ? go : Child<UIProgressBar>(go, "Bar").gameObject, "Text");
		T gauge = go.AddComponent<T>();
		go.SetActive(true);
		return gauge;
	}
}
