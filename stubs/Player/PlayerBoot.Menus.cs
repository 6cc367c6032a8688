// The start's town menus: the panels of the town scene DynamicUISystem finds in its slots (helper select, arena, arena invite, mailbox), the town's arena button and mail notice, and the menu NPCs, as the scene and prefab files held them.
using UnityEngine;

public static partial class PlayerBoot
{
	// The town's menu panels in their slots of DynamicUISystem.m_panels.
	static void Menus(UIPanelManager panels, TownSceneMain main, BasePanelController[] scenePanels)
	{
		// the helper select before a mission or a boss rush dungeon: its popup on a panel of the scene, the friend list with a row for each helper kind
		UIPanel select = Child<UIPanel>(panels.gameObject, "FriendMissionSelectPanel");
		FriendMissionSelectListController helpers = Child<FriendMissionSelectListController>(select.gameObject, "FriendMissionSelectListController");
		Set(helpers, "m_mainPanel", Child<UIPanel>(select.gameObject, "FriendMissionSelectPopup"));
		Set(helpers, "m_missionListCtrler", scenePanels[(int)DynamicPanels.MissionList]);
		foreach (string rows in new string[] { "m_friendlistItem_Path", "m_randomFriendItemPath", "m_rcmdFriendItemPath", "m_uberRcmdFriendItemPath" }) Set(helpers, rows, FriendItem());
		Set(helpers, "m_charModels_Path", FriendModels());
		helpers.deactiveRendererWhenStart = true;
		Link(helpers, 2);
		Button((UIButton)Get(helpers, "m_startButton"), helpers, "OnStartBtn");
		Button((UIStateToggleBtn)Get(helpers, "m_levelCheckBox"), helpers, "OnCheckFriendLevelFilter");
		Presses(helpers, false, "OnCloseBtn");
		scenePanels[(int)DynamicPanels.FriendMissionSelect] = helpers;
		Notified(helpers);
		SkillPrefab(FileSystemUtil.m_FriendSkillPath, 101);	// the helpers' active skill, which a started mission's helper loads
		// the arena, opened by the town's arena button: the paged ranking (a row for each player, the last row's invite), its tabs, the reward info popup, the recommended weapon and armour
		ArenaRewardInfoPanelCtrler rewards = Panel<ArenaRewardInfoPanelCtrler>(Child<UIPanel>(panels.gameObject, "ArenaRewardInfoPanel"), 2);
		foreach (RewardForRankingView bracket in Fill(rewards, "m_views", 3))	// a bracket's own rewards
		{
			ArenaRewardView view = (ArenaRewardView)Get(bracket, "m_rewardView");
			if (view.transform.parent != bracket.transform) Set(bracket, "m_rewardView", view = Link(Child<ArenaRewardView>(bracket.gameObject, "m_rewardView"), 1));
			Fill(view, "m_icons", 3);
		}
		Presses(rewards, false, "OnCloseBtn");
		rewards.deactiveRendererWhenStart = true;
		UIPanel arenaPanel = Child<UIPanel>(panels.gameObject, "ArenaPanel");
		arenaPanel.gameObject.SetActive(false);	// built before its parts wake (the recommended views are counted on waking)
		ArenaPanelController arena = Panel<ArenaPanelController>(arenaPanel, 2);
		Set(Get(arena, "m_pagedList"), "m_itemPerPage", 10);
		Set(arena, "m_rankingListItemPath", Prefab("Prefabs/UI/Scene/04/ArenaRankingItem", typeof(ArenaRankingItem)));
		Link((Component)Get((Resources.Load("Prefabs/UI/Scene/04/ArenaRankingItem") as GameObject).GetComponent<ArenaRankingItem>(), "m_back"), 1, true);	// the row's back with its toggle
		Set(arena, "m_friendInviteItemPath", Prefab("Prefabs/UI/Scene/04/ArenaFriendInviteItem", typeof(ArenaFriendInviteItem)));
		RecommendItemGroup recommend = (RecommendItemGroup)Get(arena, "m_recommendGroup");
		foreach (ArenaRecommendItemView view in Fill(recommend, "m_recommendView", 2)) Presses(view, false, "OnBuyBtn", "OnInfoBtn");	// each with its buy and info buttons
		RecommendItemGroup.ViewOption[] options = { new RecommendItemGroup.ViewOption(), new RecommendItemGroup.ViewOption() };
		options[1].type = RecommendItemGroup.ItemType.Armor;
		Set(recommend, "m_viewOptions", options);
		Button((UIRadioBtn)Get(arena, "m_friendRankingTab"), arena, "OnFriendRankingTab");
		Button((UIRadioBtn)Get(arena, "m_globalRankingTab"), arena, "OnGlobalRankingTab");
		Presses(arena, false, "OnStartBtn", "OnCloseBtn", "OnRewardInfoBtn");
		Label<TicketText>(Child<UIStateToggleBtn>(arena.gameObject, "Ticket"));	// the tickets a fight spends, the keys it wins
		Label<ArenaKeyText>((Component)Get(arena, "m_key"));
		arena.deactiveRendererWhenStart = true;
		arenaPanel.gameObject.SetActive(true);
		scenePanels[(int)DynamicPanels.Arena] = arena;
		TownInfoController info = (TownInfoController)Get(main, "m_townInfoController");
		Presses(info, false, "OnArenaBtn");
		// the SNS friends to invite, opened by the town's invite button and the arena list's last row: a page of friends, the three invitation rewards
		UIPanel invitePanel = Child<UIPanel>(panels.gameObject, "ArenaFriendPanel");
		ArenaFriendPanelController invite = Child<ArenaFriendPanelController>(invitePanel.gameObject, "ArenaFriendPanelController");
		Set(invite, "m_mainPanel", invitePanel);
		Set(invite, "m_pagedList", Link(Child<PagedScrollList>(invite.gameObject, "m_pagedList"), 1));	// its own list, not the arena's
		Set(Link(invite, 2).GetComponentInChildren<PagedScrollList>(), "m_itemPerPage", 10);
		Set(invite, "m_friendListItemPath", Prefab("Prefabs/UI/Scene/04/ArenaFriendListItem", typeof(ArenaFriendListItem)));
		Fill(invite, "m_rewardView", 3);
		InviteGroups(invite);
		Presses(invite, false, "OnCloseBtn");
		PortraitClip();
		invite.deactiveRendererWhenStart = true;
		scenePanels[(int)DynamicPanels.ArenaFriendInvite] = invite;
		// the mailbox: its list with a row prefab (sender, text, the item's icon, the get / accept / ticket buttons the mail's type switches between, delete)
		MailboxController mail = Panel<MailboxController>(Child<UIPanel>(panels.gameObject, "MailboxPanel"), 2);
		MailListItem row = (Resources.Load(Prefab("Prefabs/UI/Scene/04/MailListItem", typeof(MailListItem))) as GameObject).GetComponent<MailListItem>();
		if (((System.Array)Get(Get(row, "m_buttonSwitch"), "m_buttons")).Length == 0)
		{
			Set(Get(row, "m_buttonSwitch"), "m_buttons", new UIButton[] { (UIButton)Get(row, "m_getButton"), (UIButton)Get(row, "m_acceptButton"), (UIButton)Get(row, "m_ticketButton") });
			Link((Component)Get(row, "m_iconSlot"), 1, true);
		}
		Presses(mail, false, "OnCloseBtn");
		Keyed((Component)Get(mail, "m_noMessageIcon"), 8029).transform.parent.gameObject.SetActive(false);	// "no mail", off until the list is empty
		mail.deactiveRendererWhenStart = true;
		scenePanels[(int)DynamicPanels.MailBox] = mail;
		// the menu NPCs in a ring around the start, one for each menu, with the icon of their name card (the card's prefab: its menu and lock icons, its bubble)
		GameObject card = Resources.Load("Prefabs/UI/Town/MenuNPCNameCard") as GameObject;
		if (card.GetComponent<MenuNPCNameCard>() == null) ((Component)Get(Link(card.AddComponent<MenuNPCNameCard>(), 1, true), "m_menuIcon")).gameObject.AddComponent<MeshRenderer>();
		Set(main.npcMgr, "m_menuNPCNameCard_UI_Path", "Prefabs/UI/Town/MenuNPCNameCard");
		MenuNPCNameCard.Icon[] icons = { MenuNPCNameCard.Icon.Mission, MenuNPCNameCard.Icon.Skill, MenuNPCNameCard.Icon.Inventory, MenuNPCNameCard.Icon.Shop, MenuNPCNameCard.Icon.Friend, MenuNPCNameCard.Icon.Mailbox, MenuNPCNameCard.Icon.Evolution };
		NpcInfo mailNpc = null;
		for (MENU_TYPE menu = MENU_TYPE.MissionList; menu <= MENU_TYPE.Evolution; menu++)
		{
			GameObject npc = new GameObject(menu + "Npc");
			npc.SetActive(false);
			npc.transform.parent = main.npcMgr.transform;
			npc.transform.position = Quaternion.Euler(0f, 360f / 7 * (int)menu, 0f) * new Vector3(0f, 0f, 8f);
			Manuable menuable = Npc<NpcInfo>(npc, 1, Char_Identity.Npc).gameObject.AddComponent<Manuable>();
			Set(menuable, "m_menuType", menu);
			Set(menuable, "m_menuIcon", icons[menu - MENU_TYPE.MissionList]);
			npc.SetActive(true);
			if (menu == MENU_TYPE.MailBox) mailNpc = npc.GetComponent<NpcInfo>();
		}
		// the town's notices (mail, skill, evolution): a tap on the mail notice opens the mailbox NPC's menu
		NoticeIconController notices = (NoticeIconController)Get(info, "m_noticeIconCtrl");
		UIStateToggleBtn[] notes = (UIStateToggleBtn[])Get(notices, "m_icons");
		if (notes.Length == 0) notes = (UIStateToggleBtn[])Fill(notices, "m_icons", 3);
		Button(notes[(int)TownNoticeIcon.Mail], mailNpc, "RequestMenu");
	}

	// The prefab of a reward's icon (and a token mail's): a PortraitLoader.
	static void PortraitClip()
	{
		GameObject clip = Resources.Load("Prefabs/UI/Common/PortraitLoaderClip") as GameObject;
		if (clip.GetComponent<PortraitLoader>() == null) Link(clip.AddComponent<PortraitLoader>(), 1, true);
	}

	// Jalvizo_chapter4_tutorial, the first start's tutorial level: the mission level's objects with TutorialRule (which sends the player to town when the tutorial state ends) and the scene's start of tutorial state 101.
	static void Tutorial()
	{
		Mission(typeof(MissionSceneMain));
		MissionSceneMain main = Object.FindObjectOfType<MissionSceneMain>();
		TutorialRule rule = main.gameObject.AddComponent<TutorialRule>();
		main.gameObject.AddComponent<MissionRuleManager>();
		main.gameObject.AddComponent<TutorialSceneTest>();
		// the rule's parts: the zoom cutscene (the camera in to the hero and back, fired by the rule alone), the stick's back, the attack button, the first skill's slot,
		// and the stone of the sun ahead, where the player's walk moves the tutorial on and two pigs pop (each death one step: the attack's, the skill's)
		Npcs(main.npcMgr);
		TutorialScenematicTrigger zoom = Placed(main.gameObject, "ZoomIn", Vector3.zero).AddComponent<TutorialScenematicTrigger>();
		zoom.gameObject.AddComponent<Collider>();
		Set(zoom, "m_ignoreContact", true);
		ScenemaControllInfo shot = new ScenemaControllInfo();
		shot.cameraCtrl = new CameraTriggerControllInfo();
		shot.cameraCtrl.m_lookType = CameraTriggerLookType.hero;
		shot.actorCtrl = new ScenemaActorControllInfo();
		Set(shot.actorCtrl, "m_controllType", ActorControllType.hero);	// the hero, standing, with nothing to say
		Set(shot.actorCtrl, "m_controllInfos", new ActorControllUnit[0]);
		zoom.ctrlInfos = new ScenemaControllInfo[] { shot };
		foreach (string path in new string[] { "m_movePath", "m_lookPath" }) Set(zoom, path, new Transform[] { Child<Transform>(zoom.gameObject, path + 0), Child<Transform>(zoom.gameObject, path + 1) });
		zoom.gameObject.SetActive(true);
		Set(rule, "m_scenemaTrigger", zoom);
		UIStateToggleBtn back = Child<UIStateToggleBtn>(Object.FindObjectOfType<Joystick>().gameObject, "JoystickBack");
		back.gameObject.AddComponent<MeshRenderer>();
		Set(rule, "m_joystickBack", back);
		Set(rule, "m_attackBtn", Object.FindObjectOfType<Button2D>());
		Set(rule, "m_firstSkill", GameObject.Find("SkillIconManager").transform.Find("Slot0").GetComponent<UIIconSlot>());
		GameObject stone = Placed(main.gameObject, "StoneOfSun", new Vector3(8f, 0f, 0f));
		stone.AddComponent<MeshRenderer>();
		stone.AddComponent<Collider>().isTrigger = true;
		stone.AddComponent<SimpleTutorialTrigger>();
		stone.SetActive(true);
		Set(rule, "m_stoneOfSun", stone);
		GameObject pop = Placed(main.gameObject, "NpcPopTrigger", new Vector3(8f, 0f, 0f));
		pop.AddComponent<MeshRenderer>();
		pop.AddComponent<Collider>().isTrigger = true;
		NpcPopTrigger pigs = pop.AddComponent<NpcPopTrigger>();
		Set(pigs, "observer", pop.AddComponent<TutorialAliveObserver>());
		Set(pigs, "m_bPopAndAttack", true);
		foreach (string none in new string[] { "m_SinglePopList", "m_GroupPopList" }) Set(pigs, none, new Transform[0]);
		Set(pigs, "m_PreCreateNpcs", new NpcCombatAgent[0]);
		NpcPopInfo[] pops = new NpcPopInfo[2];
		for (int i = 0; i < pops.Length; i++)
		{
			pops[i] = new NpcPopInfo();
			pops[i].m_npcID = 1;	// NpcList: Mob_Pig, at its level 1
			pops[i].m_paramID = 4;	// NpcParameter: the tutorial's pig, whose 25 HP fall to the one skill cast a level 1 fighter's MP allows
			pops[i].m_popTransform = Child<Transform>(main.gameObject, "PopPos" + i);
			pops[i].m_popTransform.position = new Vector3(11f, 0f, i * 12f - 6f);	// apart, beyond one swing's reach
		}
		Set(pigs, "m_singlePopInfomations", pops);
		pop.SetActive(true);
	}
}
