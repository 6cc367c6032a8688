using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Mission — started from the town's mission list with a helper; each ordinary mission's rule won by play (defeat every monster, collect, defeat one
// with its end cutscene, defeat a kind, escort, search a region past a cutscene; the rescue's win is CombatTests'), a rescue lost by its own rule, its fail panel's buttons.
public class MissionTests
{
	// From the town's mission list: the chapter's page, the stage, Start; in the helper select the row of the friend named (the random helper's when none), Start;
	// runs until the mission level is in.
	internal static void StartFromList(int chapter, int stage, string helper)
	{
		Stage(chapter, stage);
		Helper(helper);
	}

	// The town's mission list opened, the chapter's page, the stage, Start.
	internal static void Stage(int chapter, int stage)
	{
		MissionListPanelController list = TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
		for (int i = 0; i < 2; i++) TownTests.Press(list, "PrevChapter");
		for (int i = 1; i < chapter; i++) TownTests.Press(list, "NextChapter");
		Player.Press(list.transform.Find("m_pageManager/MissionPage/m_missionList").GetComponentsInChildren<MissionInfo>()[stage - 1].CoverBtn);
		TownTests.Press(list, "m_pageManager/MissionPage/m_missionStartBtn");
	}

	// The helper select (after a mission's or a boss rush dungeon's start): the row of the friend named (the random helper's when none), Start; runs until the level is in.
	internal static void Helper(string nick)
	{
		Pick(nick, BaseFriendListPanel.c_cIdx_randomFriend);
		TownTests.Press(Object.FindObjectOfType<FriendMissionSelectListController>(), "m_startButton");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is MissionSceneMain && ((MissionSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		EngineLoop.Run(2);
	}

	// In the helper select, the row of the friend named, or of the helper kind given (random, recommended, uber recommended) when none; returns the cost it shows.
	internal static string Pick(string nick, int kind)
	{
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "FriendMissionSelectPanel", 300));
		FriendMissionSelectListController helpers = Object.FindObjectOfType<FriendMissionSelectListController>();
		Player.Press(helpers.GetComponentsInChildren<UIListItemContainer>().Single(row => nick == null ? ((FriendIdPair)row.Data).cIdx == kind : ((FriendIdPair)row.Data).data.nick == nick));
		return helpers.transform.Find("m_missionCost").GetComponent<UIStateToggleBtn>().Text;
	}

	// Waits for the clear panel, which the server's answer to the clear brings in and which pauses the mission, and takes it by its OK: back to town.
	internal static void ClearPanel()
	{
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain.pause; }, 300));
		Player.Press("UIManager/MissionClear/MissionClearController/m_OKBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain, 600));
	}

	// The rescue mission (code 203, chapter 2's third stage, level "103": its scene holds a rescue rule, 2 rescues needed, 3 lost allowed), the missions before it
	// cleared, from the list: at level 1 with a level 1 friend of its own helping, or at the level given with the friend named.
	internal static GameServer.Account StartMission(string prefix, int level = 1, string helper = null)
	{
		TownTests.InTown("msn-" + prefix, "Rescuer", level, false, helper == null ? "Buddy" + prefix : null, Opened(203));
		StartFromList(2, 3, helper ?? "Buddy" + prefix);
		return ItemSession.Server(s => s.AccountByUid("msn-" + prefix));
	}

	// The server's record of a player who has cleared the missions before the one given: that one open.
	internal static System.Action<GameServer.Account> Opened(int mCode)
	{
		return a => { foreach (int m in GameServer.ServerState.Missions.Keys.Where(m => m <= mCode)) a.Chars[0].Missions[m] = m < mCode ? StageMissionState.Cleared : StageMissionState.Open; };
	}

	// A level 5 character with the missions before the one given cleared plays that one, started from the list with Mina helping; returns its account.
	internal static GameServer.Account Play(string uid, int mCode)
	{
		TownTests.InTown(uid, "Player", 5, before: Opened(mCode));
		StartFromList(GameServer.ServerState.Missions[mCode][0], GameServer.ServerState.Missions[mCode][1], "Mina");
		return ItemSession.Server(s => s.AccountByUid(uid));
	}

	// The PC walked up to a mob by the joystick, the attack button tapped until it falls (a boss's 500 HP take some 90 taps).
	internal static void Beat(NpcInfo mob)
	{
		PcInfo pc = SystemManager.Instance.userInfo.user;
		for (int i = 0; i < 150 && mob.alive; i++)
		{
			CombatTests.Walk(pc, mob.transform.position, 1.8f);
			Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.Run(10);
		}
		Assert.False(mob.alive, mob.name + " at " + mob.transform.position + " HP " + mob.parameter.curHP + ", the PC at " + pc.transform.position);
	}

	// The mission won: its clear panel comes up, the server records the clear and opens the next mission.
	internal static void Won(GameServer.Account me, int mCode)
	{
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionClear", 900), Device.Screen());
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => me.Chars[0].Missions[mCode]) == StageMissionState.Cleared; }, 300));
		int next = GameServer.ServerState.Missions.Keys.SkipWhile(m => m != mCode).Skip(1).FirstOrDefault();	// the next in the missions' order
		if (next != 0) Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[next]));
	}

	static NpcInfo Mob(string name)
	{
		return GameObject.Find(name).GetComponent<NpcInfo>();
	}

	internal static NpcInfo[] Popped()
	{
		NpcInfo[] pigs = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (pigs = Object.FindObjectsOfType<NpcInfo>().Where(n => n.name.StartsWith("Mob_Pig") && n.alive).ToArray()).Length > 0; }, 120), Device.Screen());
		return pigs;
	}

	// Forest Path (mission 101, level "201", "Defeat every monster"): started from the list with a helper for its stamina; the stick runs the PC into
	// the wave, the attack button beats its pigs, and the clear opens the next mission.
	[Fact]
	public void AnEliminationMissionStartedWithAHelperSpendsStaminaAndIsWonWhenItsWaveIsBeaten()
	{
		TownTests.InTown("msn-Start", "Rescuer", 5);
		StartFromList(1, 1, "Mina");											// a level 5 character: Mina (level 5) may help
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-Start"));
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.Equal("201", Application.loadedLevelName);
		Assert.IsType<Defeat_Elimination_Rule>(SystemManager.Instance.missionSceneMain.m_RuleMgr.rule);
		Assert.Equal((30 - 5, 30 - 5), (user.selectedChar.stamina, ItemSession.Server(s => me.Chars[0].Stamina)));
		Assert.Equal("Mina", user.charInfoSystem.friendsManager.GetSelectedFriend().nick);
		CombatTests.Walk(user.user, new Vector3(7f, 0f, 0f), 1f);
		foreach (NpcInfo pig in Popped()) Beat(pig);
		Won(me, 101);
	}

	// Forest Camp (mission 102, level "202", "Find the lost potions"): each potion walked over counts on the HUD, the third wins.
	[Fact]
	public void ACollectMissionIsWonByWalkingOverItsThreePotions()
	{
		GameServer.Account me = Play("msn-potion", 102);
		Collect_Item_Rule rule = Object.FindObjectOfType<Collect_Item_Rule>();
		for (int i = 0; i < 3; i++)
		{
			CombatTests.Walk(SystemManager.Instance.userInfo.user, GameObject.Find("Potion" + i).transform.position, 0.5f);
			Assert.True(EngineLoop.RunUntil(() => rule.count == i + 1, 30));
			Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\"물약을 모으세요 (" + (i + 1) + "/3)\""), 30));	// the HUD's count
		}
		Won(me, 102);
	}

	// Lord Hill (mission 204, level "104"): the pigs of its wave don't count, the lord does; the clear runs its end cutscene, which hands the PC back.
	[Fact]
	public void ADefeatOneMissionIsWonWhenItsLordFallsAndEndsWithItsCutscene()
	{
		GameServer.Account me = Play("msn-lord", 204);
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		Beat(Mob("Lord"));
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
		Assert.True(EngineLoop.RunUntil(() => rules.missionSuccess == MissionRuleManager.MissionSuccessState.Dialog, 600));
		Assert.False(Camera.main.GetComponent<QuarterViewCamCtrler>().enabled);		// the end cutscene's camera on its way
		Won(me, 204);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<MissionEndScenemaTrigger>() == null, 600));
		Assert.True(Camera.main.GetComponent<QuarterViewCamCtrler>().enabled && SystemManager.Instance.PcControlEnable);
	}

	// Dug Field (mission 205, level "105"): the worker pigs are the kind to beat; the last worker wins.
	[Fact]
	public void ADefeatTypeMissionIsWonWhenEveryWorkerFalls()
	{
		GameServer.Account me = Play("msn-type", 205);
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
			Beat(Mob("Worker" + i));
		}
		Won(me, 205);
	}

	// Merchant Road (mission 206, level "106"): the merchant's keeper beaten, he follows the PC to the camp, and his arrival wins; the end stops every NPC.
	[Fact]
	public void AnEscortMissionIsWonWhenTheFreedMerchantFollowsThePcToTheCamp()
	{
		GameServer.Account me = Play("msn-escort", 206);
		Beat(Mob("Keeper"));
		Prisoner merchant = Object.FindObjectOfType<Prisoner>();
		Assert.True(EngineLoop.RunUntil(() => merchant.IsPrisonBreak, 30));
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try { CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(24f, 0f, 0f), 1f); Won(me, 206); }
		finally { System.Console.SetError(err); }
		Assert.DoesNotContain("ActorFSMSystem ERROR", log.ToString());		// the end stops the merchant and the pigs in the FSM's own ready transition
		Assert.True(Vector3.Distance(merchant.transform.position, new Vector3(22f, 0f, 0f)) < 3f);
	}

	// Hidden Shrine (mission 207, level "107"): the way in runs a cutscene that shows the shrine and hands back to play, each of its steps played by the hero;
	// the shrine reached wins.
	[Fact]
	public void ASearchMissionShowsItsShrineByACutsceneAndIsWonWhenTheShrineIsReached()
	{
		GameServer.Account me = Play("msn-search", 207);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try
		{
			Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 15);				// the stick pushed right: into the cutscene's trigger
			Assert.True(SystemManager.Instance.scenemaRunning);
			Assert.False(SystemManager.Instance.PcControlEnable);
			Assert.True(EngineLoop.RunUntil(() => !SystemManager.Instance.scenemaRunning, 600));
		}
		finally { System.Console.SetOut(console); }
		Assert.DoesNotContain("Can't find actor", log.ToString());
		Assert.True(SystemManager.Instance.PcControlEnable);
		CombatTests.Walk(pc, GameObject.Find("Shrine").transform.position, 1f);
		Won(me, 207);
	}

	// The helper select lists the recommended helpers (level 20 and below) with the stamina SystemConstants gives them; a start with the
	// random helper loads another player's character by its job as the mission's helper and costs the mission's stamina on both sides.
	[Fact]
	public void TheHelperSelectShowsEachHelpersStaminaAndTheRandomHelperComesAsAnotherPlayersCharacter()
	{
		UserInfoSystem user = TownTests.InTown("msn-random", "Lonely", 1);
		Stage(1, 1);
		Assert.Equal("x" + SystemConstants.Cost.uberRcmdFriendStamina, Pick(null, BaseFriendListPanel.c_cIdx_uberRcmdFriend));
		Assert.Equal("x" + SystemConstants.Cost.rcmdFriendStamina, Pick(null, BaseFriendListPanel.c_cIdx_rcmdFriend));
		Helper(null);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-random"));
		Assert.Equal((25, 25), (user.selectedChar.stamina, ItemSession.Server(s => me.Chars[0].Stamina)));
		FriendsManager friends = user.charInfoSystem.friendsManager;
		Friend helper = friends.GetSelectedFriend();
		GameServer.Character other = ItemSession.Server(s => s.Char(friends.selectFriend_cIdx));
		Assert.NotEqual(me.UIdx, other.UIdx);
		Assert.Equal((other.Nick, other.Job), (helper.nick, (int)helper.job));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FriendInfo>() != null, 60));	// its model, loaded by its job
	}

	// The rescue mission lost by play: the player runs into sight of the rescuables and no further, their pigs beat all three (the limit), the fail panel
	// comes up and its town button reports the failure and goes back to town.
	[Fact]
	public void ARescueMissionIsLostWhenItsRescuablesFallAndTheFailPanelGoesBackToTown()
	{
		GameServer.Account me = StartMission("Lost");
		int mCode = SceneController.Instance.m_select_mCode;
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(14f, 0f, 0f), 1f);		// the rescuables (x 22) in sight: their pigs set on them
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionFailPanel", 1500));
		Assert.True(Object.FindObjectsOfType<SufferingNpcInfo>().All(r => !r.alive));
		Assert.True(SystemManager.Instance.sceneMain.pause);							// the fail panel pauses the mission
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_gotoTownBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain, 600));
		Assert.Equal(0, ItemSession.Server(s => me.Chars[0].LogIdx));					// the mission's log closed, not cleared
		Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[mCode]));
	}

	// The levels' triggers, each sprung by the PC walking into it beside the way, what they move shown on the screen: Lord Hill's rocks fall, Dug Field's
	// zeppelin drops its two pigs, Stone Gate's gate shuts on an ambush of two pigs, Hidden Shrine's fire trap (past its cutscene) burns the PC and turns the camera to it.
	[Fact]
	public void ALevelsTriggersSpringWhenThePcWalksIntoThem()
	{
		Play("lvl-rocks", 204);
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(4f, 0f, -6f), 0.8f);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  MissionSceneMain/FallingRocks/Rock0  FreeFaller  at "), 60), Device.Screen());	// the rocks fall into view
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Rock0").transform.position.y < 0.01f, 120));
		Play("lvl-ship", 205);
		EnemyDropZeppelin ship = Object.FindObjectOfType<EnemyDropZeppelin>();
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(6f, 0f, -6f), 0.8f);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\n  MissionSceneMain/Zeppelin  EnemyDropZeppelin  at "), 120), Device.Screen());	// the zeppelin sails into view
		Assert.All(new[] { 0, 1 }, i => Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(GameObject.Find("DropPig" + i).transform.position, GameObject.Find("DropPos" + i).transform.position) < 0.5f, 600),
			GameObject.Find("DropPig" + i).transform.position + " ship " + ship.transform.position));
		Play("lvl-gate", 202);
		int pigs = Object.FindObjectsOfType<NpcInfo>().Count(n => n.name.StartsWith("Mob_Pig"));
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(5f, 0f, -5f), 0.8f);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<NpcInfo>().Count(n => n.name.StartsWith("Mob_Pig")) == pigs + 2, 120));
		Assert.Contains("\n  MissionSceneMain/AmbushGate  Animation running  at ", Device.Screen());
		Play("lvl-trap", 207);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 15);				// the shrine's cutscene first
		Assert.True(EngineLoop.RunUntil(() => !SystemManager.Instance.scenemaRunning, 600));
		float hp = pc.parameter.curHP;
		CombatTests.Walk(pc, new Vector3(5f, 0f, -8f), 0.8f);
		Assert.True(pc.parameter.curHP < hp);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("FireTrapTrigger").GetComponent<MissionEndScenemaTrigger>() == null, 600));	// its cutscene run to its end
		Assert.True(Camera.main.GetComponent<QuarterViewCamCtrler>().enabled && SystemManager.Instance.PcControlEnable);
	}

	// Above level 1 (a level 10 character, as Joon) the town's exp bar shows the experience within the level and moves forward after the friend bonus,
	// a clear and an expedition; the clear's and the expedition's panels show it against the level's 1000.
	[Fact]
	public void TheExpBarShowsTheExperienceWithinTheLevel()
	{
		TownTests.InTown("msn-exp", "Xpbar", 10);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-exp"));
		System.Func<int> within = () => ItemSession.Server(s => me.Chars[0].Exp - GameServer.ServerState.ExpFor(10));
		System.Func<bool> bar = () => EngineLoop.RunUntil(() => Mathf.Abs(Object.FindObjectOfType<HeroExpGage>().GetComponent<UIProgressBar>().Value - within() / 1000f) < 0.006f, 60);	// the gage's step
		System.Func<string, bool> shows = panel => Device.Screen().Contains(panel + "/m_xpProgress  UIProgressBar value " + (within() / 1000f).ToString("0.00") + "  \"" + within() + " / 1000\"");
		TownTests.FirstPopups();												// the friend bonus
		Assert.True(within() > 0);
		Assert.True(bar(), Device.Screen());
		int bonus = within();
		StartFromList(1, 1, "Mina");
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(7f, 0f, 0f), 1f);
		foreach (NpcInfo pig in Popped()) Beat(pig);
		Won(me, 101);
		Assert.True(EngineLoop.RunUntil(() => shows("UIManager/MissionClear/MissionClearController"), 600), Device.Screen());
		Player.Press("UIManager/MissionClear/MissionClearController/m_OKBtn");
		Player.Press("UIManager/TreasureBoxMenuPanel/TreasureBoxMenuController/CloseBtn");	// the town, its box menu for the clear's chest
		Assert.True(within() > bonus);
		Assert.True(bar(), Device.Screen());
		int clear = within();
		TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
		Player.Press(ModeTests.MissionList + "m_expeditionTab");
		Player.Press(ModeTests.MissionList + "m_pageManager/ExpeditionPage/m_expeditionStartBtn");
		Assert.True(EngineLoop.RunUntil(() => shows("UIManager/ExpeditionClearPanel/ExpeditionClearController"), 600), Device.Screen());
		Player.Press("UIManager/ExpeditionClearPanel/ExpeditionClearController/Ok");
		Assert.True(within() > clear);
		Assert.True(bar(), Device.Screen());
	}

	// The HUD shows the helper (Mina: her name, level and full HP bar); the clear's experience moves the town's exp bar.
	[Fact]
	public void TheHudShowsTheHelperAndTheClearMovesTheTownsExpBar()
	{
		TownTests.InTown("msn-hud", "Huda", 5, before: Opened(101));
		System.Func<float> exp = () => Object.FindObjectOfType<HeroExpGage>().GetComponent<UIProgressBar>().Value;
		float before = exp();
		StartFromList(1, 1, "Mina");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-hud"));
		FriendInfoPanelController helper = Object.FindObjectOfType<FriendInfoPanelController>();
		Assert.True(EngineLoop.RunUntil(() => helper.transform.Find("m_charName").GetComponent<SpriteText>().Text == "Mina", 30), Device.Screen());
		Assert.Equal(("Lv. 5", 1f), (helper.transform.Find("m_charLevel").GetComponent<SpriteText>().Text, helper.transform.Find("m_lifeGauge").GetComponent<UIProgressBar>().Value));
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(7f, 0f, 0f), 1f);
		foreach (NpcInfo pig in Popped()) Beat(pig);
		Won(me, 101);
		Player.Press("UIManager/MissionClear/MissionClearController/m_OKBtn");
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<HeroExpGage>() != null && exp() > before, 600), before + "\n" + Device.Screen());
	}
}
