using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Tutorial: sequences and bubble texts from their XML, input blocking, status to the server: the tutorial level, the first town states, then each
// town stage from the state its earlier play left (equip, friend missions, skill learn, expedition, item level-up, evolution to the end state).
public class TutorialTests
{
	const string Story = "GlobalUIManager(Clone)/m_storyPanel/m_dialogueBox";

	// The story's box tapped once its line is the one given (the text table's row).
	static void Tap(int line)
	{
		string[] text = DefaultDBAccessor.Instance.XmlTextTable.GetPreloadedRow(line).text.Split('\n');
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); GameObject box = GameObject.Find(Story);
			return box != null && box.activeInHierarchy && box.GetComponent<UIStateToggleBtn>().Text.Contains(text[text.Length - 1]); }, 900), line + Device.Screen());
		EngineLoop.Run(5);
		Player.Press(Story);
	}

	// A new character's Start on the tutorial prompt plays the tutorial level by touches: the zoom cutscene, the walk with the stick to the stone (the screen blocked
	// but for the stick), a pig beaten with the attack button, the other with the skill; 101 is committed and the rule sends the player to town.
	// The first town entry runs state 201: its dialogue tapped through, only the mission list NPC open, its first mission picked; 201 is committed and 202 runs.
	[Fact]
	public void TheTutorialLevelIsPlayedByTouchesAndLeadsToTownWhoseFirstEntryRunsTheFirstStateAndCommitsIt()
	{
		UserInfoSystem user = CharacterTests.FirstCharacter("tut-town", "Tutti");
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		TutorialManager tutorial = SystemManager.Instance.tutorialManager;
		Tap(12);
		Tap(101);
		Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "1-MoveToTheStone", 60));
		Assert.True(Field<UIPanel>(GlobalUIManager.instance.TutorialInputBlocker, "m_mainPanel").Shown);	// the stick framed, its arrow on
		CombatTests.Walk(user.user, new Vector3(8f, 0f, 0f), 0.5f);
		Tap(102);
		Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "1-Attack" && !SystemManager.Instance.pause, 60));	// the attack button framed, the game on
		for (int i = 0; i < 60 && tutorial.UserDefinedChunkID != null; i++) { Device.Press("UIManager/RightButton"); EngineLoop.Run(10); }
		Tap(103);
		Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "1-Skill", 60));
		NpcInfo pig = Assert.Single(Object.FindObjectsOfType<NpcInfo>(), n => n.alive && n.parameter.curHP == n.parameter.maxHP);	// the attack's pig beaten, the other unhurt, turned to with a touch of the stick
		Vector3 way = (pig.transform.position - user.user.transform.position).normalized;
		Device.Drag(new Vector2(200f, 200f), new Vector2(200f + way.x * 50f, 200f + way.z * 50f), 2);
		Assert.Null(Device.Press("GameUIManager/SkillIconManager/Slot0"));				// the one cast his MP allows beats it
		Assert.True(EngineLoop.RunUntil(() => !pig.alive && tutorial.UserDefinedChunkID == null, 60));
		Tap(104);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain; }, 900));
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "FriendBonusPanel"; }, 900));
		Assert.Equal(101, ItemSession.Server(s => s.Char(user.cIdx).Tut));
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");	// the friends' bonus box received and closed: the town's tutorial check follows
		Assert.True(EngineLoop.RunUntil(() => tutorial.MajorState == 201, 300));
		Tap(10);
		Tap(8);
		Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "2-Access", 120));
		Assert.Equal(MENU_TYPE.MissionList, tutorial.availableNpcMenu);

		TownTests.Npc(MENU_TYPE.MissionList);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return tutorial.UserDefinedChunkID == "2-MissionList"; }, 600));
		MissionListPanelController missions = Object.FindObjectOfType<MissionListPanelController>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return Field<UIStateToggleBtn>(missions, "m_firstMissionBtn") != null; }, 600));
		EngineLoop.Run(2);																// the blocker over all but the first mission, a frame on
		Player.Press(Field<UIStateToggleBtn>(missions, "m_firstMissionBtn"));
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return tutorial.MajorState == 202; }, 600));
		Assert.Equal(MENU_TYPE.None, tutorial.availableNpcMenu);
		Assert.Equal(201, user.tutorialStateFromServer);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)																// the commit stored, the wallet answered
			Assert.Equal((201, state.Account(user.uIdx).Caramel), (state.Char(user.cIdx).Tut, user.caramel));

		// 202: the mission's start, the helper select's start, then its first row, framed with the arrow (the others under the blocker), no exception logged: 202 is committed
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try
		{
			Player.Press("UIManager/MissionListPanel/MissionListPanelController/m_pageManager/MissionPage/m_missionStartBtn");
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return tutorial.UserDefinedChunkID == "2-FriendStart"; }, 600));	// the helper select in, its start framed
			FriendMissionSelectListController helpers = Object.FindObjectOfType<FriendMissionSelectListController>();
			TownTests.Press(helpers, "m_startButton");
			Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "2-FriendList", 60));
			string first = Device.Path(helpers.GetComponentInChildren<UIListItemContainer>().transform);
			Assert.Contains("m_arrow", Device.Screen());
			Assert.NotNull(Device.Press(first + "#2"));
			Player.Press(first);
		}
		finally { System.Console.SetError(err); }
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => s.Char(user.cIdx).Tut) == 202; }, 600));
		Assert.False(tutorial.InTutorialMode);

		// 202 to 301 by play: the first mission (101) won (the character's exp just short of level 2 on the server), its clear taken back to town at
		// level 2, where the town's check leads on to the equip stage
		ItemSession.Server(s => s.Char(user.cIdx).Exp = GameServer.ServerState.ExpFor(2) - 1);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is MissionSceneMain && ((MissionSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		Won(101, () => { CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(7f, 0f, 0f), 1f); foreach (NpcInfo pig in MissionTests.Popped()) MissionTests.Beat(pig); });
		Step("3-Access");
		Assert.Equal(301, tutorial.MajorState);
	}

	// A tutorial mission won by the play given, its clear taken back to town: the server holds it cleared, the town's tutorial check runs on the mission.
	static void Won(int mCode, System.Action play)
	{
		play();
		MissionTests.Won(ItemSession.Server(s => s.Account(SystemManager.Instance.userInfo.uIdx)), mCode);
		Player.Press("UIManager/MissionClear/MissionClearController/m_OKBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		Assert.Equal(mCode, SystemManager.Instance.tutorialManager.LastClearedMission);
	}

	// The story's boxes tapped through until the tutorial waits on the step given.
	static void Step(string step)
	{
		Until(() => SystemManager.Instance.tutorialManager.UserDefinedChunkID == step, step);
	}

	// The story's boxes tapped through until the server holds the tutorial state given.
	static void Stored(int state)
	{
		Until(() => ItemSession.Server(s => s.Char(SystemManager.Instance.userInfo.cIdx).Tut) == state, "state " + state);
	}

	static void Until(System.Func<bool> done, string what)
	{
		TutorialManager tutorial = SystemManager.Instance.tutorialManager;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); if (done()) return true;
			GameObject box = GameObject.Find(Story); if (box != null && box.activeInHierarchy) { EngineLoop.Run(5); Device.Press(Story); } return false; }, 1200),
			what + " not reached; at " + tutorial.MajorState + " " + tutorial.UserDefinedChunkID + Device.Screen());
	}

	// A character whose server state is the one an earlier play left, at the level given, joined from character select with the tutorial's
	// prompt answered Start: in town, its friends' bonus taken, the town's tutorial check runs. The earlier play's missions are cleared (the
	// tutorial's first, the second from stage 5 on, the third from stage 7 on) and the item the commit of that state handed out, where one was, is in its bag.
	static UserInfoSystem At(string uid, int state, int level, int given = 0)
	{
		int now = GameServer.LocalGameServer.EnsureStarted().Now;
		ItemSession.Server(s => { GameServer.Account a = s.NewAccount(uid, now); a.LastVisitDay = now / 86400; a.AddChar(s, "Tut" + state, 1, level).Tut = state;
			MissionTests.Opened(state < 500 ? 102 : state < 700 ? 103 : 201)(a); return given == 0 ? null : s.AddItem(a, given, 1); });
		CharacterTests.CharSelect(uid);
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/Tut" + state);
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn");
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");
		return SystemManager.Instance.userInfo;
	}

	// Equip (3-…) from 301, which the first mission's clear at level 2 leads to: the bag's NPC, the tutorial's weapon received, its slot and equip
	// framed, the bag closed; then the friend mission (4-…): the second mission framed, its helper row, its start commits 401 and the mission runs;
	// its three potions picked up win it, and back in town at level 3 the town's check leads on to skill learn (501).
	[Fact]
	public void TheEquipStageEquipsTheTutorialsWeaponAndTheFriendMissionStageStartsTheSecondMission()
	{
		UserInfoSystem user = At("tut-3", 301, 2, 211999);
		Step("3-Access");
		TownTests.Npc(MENU_TYPE.Inventory);
		Step("3-GetItem");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");		// the item given: OK
		Step("3-SelectItem");
		Slot();
		Step("3-Equip");
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_equipBtn");
		Step("3-Close");
		Assert.NotEqual(0, ItemSession.Server(s => s.AccountByUid("tut-3").Items.Single(i => i.Code == 211999).EquipCIdx));
		TownTests.Press(Object.FindObjectOfType<InventoryCtrler>(), "CloseBtn");
		FriendMission(4, "m_secondMissionBtn");
		Assert.Equal(102, SceneController.Instance.m_select_mCode);
		ItemSession.Server(s => s.Char(user.cIdx).Exp = GameServer.ServerState.ExpFor(3) - 1);
		Won(102, () => { for (int i = 0; i < 3; i++) CombatTests.Walk(SystemManager.Instance.userInfo.user, GameObject.Find("Potion" + i).transform.position, 0.5f); });
		Step("5-Access");
		Assert.Equal(501, SystemManager.Instance.tutorialManager.MajorState);
	}

	// Skill learn (5-…) from 501: the skill NPC, the first row's caramel button framed, the skill learned free, the panel closed, 503 stored; the
	// friend mission (6-…) then frames the mission list's third mission, chapter 1's third (103), and starts it with its helper: 601 is committed; its
	// pigs beaten win it, and back in town at level 4 the town's check leads on to the expedition (701).
	[Fact]
	public void TheSkillStageLearnsTheFirstSkillFreeAndLeadsToTheThirdMission()
	{
		UserInfoSystem user = At("tut-5", 501, 3);
		Step("5-Access");
		TownTests.Npc(MENU_TYPE.SkillList);
		Step("5-SkillLearn");
		EngineLoop.Run(2);
		Assert.Equal(0f, Field<UIScrollList>(Object.FindObjectOfType<SkillPanelController>(), "m_skillList").ScrollPosition);	// the framed first row in view: the list at its top
		Player.Press(Object.FindObjectOfType<SkillPanelController>().GetComponentInChildren<SkillListItem>().transform.Find("BuyButtonC"));
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return GlobalUIManager.instance.MessageBox.isShown; }, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Step("5-Close");
		Assert.Equal((2, 10), ItemSession.Server(s => (s.Char(user.cIdx).Skills[101], s.Account(user.uIdx).Caramel)));
		TownTests.Press(Object.FindObjectOfType<SkillPanelController>(), "m_closeButton");
		Step("6-Access");
		Assert.Equal(503, ItemSession.Server(s => s.Char(user.cIdx).Tut));
		FriendMission(6, "m_thirdMissionBtn");
		Assert.Equal(103, SceneController.Instance.m_select_mCode);
		ItemSession.Server(s => s.Char(user.cIdx).Exp = GameServer.ServerState.ExpFor(4) - 1);
		Won(103, () => { CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(7f, 0f, 0f), 1f); foreach (NpcInfo pig in MissionTests.Popped()) MissionTests.Beat(pig); });
		Step("7-Access");
		Assert.Equal(701, SystemManager.Instance.tutorialManager.MajorState);
	}

	const string MissionList = "UIManager/MissionListPanel/MissionListPanelController/";

	// The expedition (7-…) from 701: the mission list's NPC, its expedition tab, the first stage, the start, the result's OK: 703 stored.
	[Fact]
	public void TheExpeditionStageSendsTheFirstExpedition()
	{
		UserInfoSystem user = At("tut-7", 701, 4);
		Step("7-Access");
		TownTests.Npc(MENU_TYPE.MissionList);
		Step("7-Tab");
		Player.Press(MissionList + "m_expeditionTab");
		Step("7-Select");
		EngineLoop.Run(2);
		Player.Press(MissionList + "m_pageManager/ExpeditionPage/m_expeditionInfos0/m_cover");
		Step("7-Start");
		Player.Press(MissionList + "m_pageManager/ExpeditionPage/m_expeditionStartBtn");
		Step("7-Result");
		Player.Press("UIManager/ExpeditionClearPanel/ExpeditionClearController/Ok");
		Stored(703);
		Assert.False(SystemManager.Instance.tutorialManager.InTutorialMode);
	}

	// Resurrection (8-…) at the first death in a mission: after the expedition (703, level 4), the black furnace's boss rush entered with the random helper (a stranger of his level or lower),
	// the player standing by its boss until he falls; the fail panel's resurrect button framed with its line (the town button refuses the tap), its press brings him
	// back free, and the server stores that he died once, its tutorial state kept.
	[Fact]
	public void TheFirstDeathInAMissionFramesTheResurrectButtonWhichResurrectsFree()
	{
		UserInfoSystem user = At("tut-8", 703, 4);
		EngineLoop.Run(60);												// the town's tutorial check run, then the arena list it brings up closed
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "ArenaPanel"; }, 600));
		EngineLoop.Run(5);
		Player.Press("UIManager/ArenaPanel/ArenaPanelController/CloseBtn");
		TownTests.Press(null, "BossRushBtn");
		BossRushListItem row = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (row = Object.FindObjectsOfType<BossRushListItem>().FirstOrDefault(r => r.GetComponentsInChildren<SpriteText>().Any(t => t.Text == "검은 용광로"))) != null; }, 3000));
		TownTests.Press(row, "m_enterBtn");
		MissionTests.Helper(null);
		CombatTests.Walk(user.user, new Vector3(11f, 0f, 2f), 1.8f);
		ArenaTests.Lose();
		Step("8-Resurrection");
		const string Fail = "UIManager/MissionFailPanel/MissionFailController/";
		EngineLoop.Run(2);
		Assert.Contains(Fail + "m_resurrectTutorialText  SpriteText  \"" + DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(8031).text + "\"", Device.Screen());	// the free resurrection told
		Assert.NotNull(Device.Press(Fail + "m_gotoTownBtn"));
		Player.Press(Fail + "m_resurrectBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => s.Char(user.cIdx).Die) == 1; }, 300));
		Assert.True(user.user.alive && !SystemManager.Instance.sceneMain.pause);
		Assert.Equal((703, 10), ItemSession.Server(s => (s.Char(user.cIdx).Tut, s.Account(user.uIdx).Caramel)));
	}

	// Item level-up (9-…) at level 5 after the expedition: the bag's NPC, the enchant weapon handed out at level 4, its slot, level-up and yes
	// framed, the result's OK: the weapon at level 5 and 904 stored.
	[Fact]
	public void TheItemLevelUpStageRaisesTheTutorialsWeaponToLevelFive()
	{
		UserInfoSystem user = At("tut-9", 703, 5);
		Step("9-Access");
		TownTests.Npc(MENU_TYPE.Inventory);
		Step("9-GetItem");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Step("9-SelectItem");
		Slot();
		Step("9-LevelUp");
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_lvUpBtn");
		Step("9-Upgrade");
		ItemLvUpCtrler lvUp = Object.FindObjectOfType<ItemLvUpCtrler>();
		TownTests.Press(lvUp, "m_PhaseBack0/m_yesBtn");
		Step("9-Confirm");
		TownTests.Press(lvUp, "m_PhaseBack2/m_OkBtn");
		Stored(904);
		Assert.Equal(5, ItemSession.Server(s => s.AccountByUid("tut-9").Items.Single(i => i.Code == 121999).Level));
	}

	// Evolution (10-…) at level 7 after the item level-up: the evolution NPC, the evolution weapon received (1002 on to 1003, no 1007), put on the anvil
	// (only the evolve takes a tap: the confirm's close and its views' slots blocked) and started, the caramel helper added free, the finish now (its timer on,
	// the complete not shown), the result's OK: the evolved weapon in the bag and the tutorial's end state stored.
	[Fact]
	public void TheEvolutionStageEvolvesTheTutorialsWeaponAndEndsTheTutorial()
	{
		UserInfoSystem user = At("tut-10", 904, 7);
		Step("10-Access");
		TownTests.Npc(MENU_TYPE.Evolution);
		Step("10-GetItem");
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try { TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0"); Step("10-Select"); }
		finally { System.Console.SetOut(console); }
		Assert.Contains("last state : 1002", log.ToString());
		Assert.DoesNotContain("10-InvenFull", log.ToString());				// 1002 on to 1003: the town's game UI holds the evolution panel the check looks for
		EvolutionPanel panel = Object.FindObjectOfType<EvolutionPanel>();
		EngineLoop.Run(5);
		Assert.Contains(panel.GetComponentsInChildren<UIIconSlot>(), slot => Device.Press(Device.Path(slot.transform)) == null);	// the framed slot
		Step("10-PutOnAnvil");
		EngineLoop.Run(2);
		Assert.Contains("is under GlobalUIManager(Clone)/m_inputBlocker/", Device.Press("UIManager/EvolutionPack(Clone)/EvolutionConfirmPanel/m_dialogCloseButton"));	// the confirm's close blocked
		EvolutionConfirmController confirm = Object.FindObjectOfType<EvolutionConfirmController>();
		foreach (UIIconSlot slot in confirm.GetComponentsInChildren<UIIconSlot>())	// and its ingredients' slots
			Assert.Contains("is under GlobalUIManager(Clone)/m_inputBlocker/", Device.Press(Device.Path(slot.transform)));
		TownTests.Press(confirm, "m_evolveBtn");
		Step("10-StartEvolution");
		TownTests.Press(panel, EvolutionTests.Ingredients + "m_startBtn");
		Step("10-Friend");
		TownTests.Press(panel, EvolutionTests.Waiting + "m_addFriendButtons0");
		Step("10-CaramelFriend");
		EvolutionFriendController help = Object.FindObjectOfType<EvolutionFriendController>();
		TownTests.Press(help, "m_addCashFriendBtn");
		Step("10-FriendClose");
		TownTests.Press(help, "m_closeBtn");
		Step("10-Complete");
		EngineLoop.Run(2);
		Assert.StartsWith("no control on screen", Device.Press(Device.Path(panel.transform.Find(EvolutionTests.Waiting + "m_evCompleteBtn"))));	// the evolution not yet done: the finish now, its caramel asked
		TownTests.Press(panel, EvolutionTests.Waiting + "m_evImmediateBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Step("10-ResultConfirm");
		TownTests.Press(Object.FindObjectOfType<EvolutionResultController>(), "m_okBtn");
		Stored(TutorialManager.c_tutorialEndState);
		Assert.Single(ItemSession.Server(s => s.AccountByUid("tut-10").Items.Where(i => i.Code == 131999).ToArray()));
		Assert.False(SystemManager.Instance.tutorialManager.InTutorialMode);
	}

	// A friend mission stage (4 or 6): the mission list's NPC, the mission framed, its start, the helper select's framed row, its start: the state is committed and the mission is in.
	static void FriendMission(int stage, string mission)
	{
		Step(stage + "-Access");
		TownTests.Npc(MENU_TYPE.MissionList);
		Step(stage + "-MissionSelect");
		MissionListPanelController missions = Object.FindObjectOfType<MissionListPanelController>();
		EngineLoop.Run(2);
		Player.Press(Field<UIStateToggleBtn>(missions, mission));
		Step(stage + "-MissionList-Next");
		TownTests.Press(missions, "m_pageManager/MissionPage/m_missionStartBtn");
		Step(stage + "-FriendList");
		Player.Press(Object.FindObjectOfType<FriendMissionSelectListController>().GetComponentInChildren<UIListItemContainer>());	// the framed row's mark
		Step(stage + "-MissionStart");
		TownTests.Press(Object.FindObjectOfType<FriendMissionSelectListController>(), "m_startButton");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is MissionSceneMain && ((MissionSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		Assert.Equal(stage * 100 + 1, ItemSession.Server(s => s.Char(SystemManager.Instance.userInfo.cIdx).Tut));
	}

	// The bag's slot the blocker leaves open, tapped (the others refuse the tap).
	static void Slot()
	{
		EngineLoop.Run(5);
		Assert.Contains(Object.FindObjectOfType<InventoryCtrler>().GetComponentsInChildren<UIIconSlot>(), slot => Device.Press(Device.Path(slot.transform)) == null);
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
