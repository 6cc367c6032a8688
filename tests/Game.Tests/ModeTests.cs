using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// Other modes — each entered from its town menu (the mission list's guard, door and infinite dungeon stages, the boss rush list's dungeon) and played
// by the joystick and attack button, the expedition (search) of a cleared stage.
public class ModeTests
{
	internal const string MissionList = "UIManager/MissionListPanel/MissionListPanelController/";

	// The mission list's expedition tab (its first cleared stage selected) and start: a ticket for the stage's explore drop and leaf, the same on both sides.
	[Fact]
	public void ExpeditionOfAClearedStageSpendsATicketForItsDropAndLeaf()
	{
		UserInfoSystem user = TownTests.InTown("mode-search", "Seeker", 5, before: a => a.Chars[0].Missions[101] = StageMissionState.Cleared);	// as the mission tests play it
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("mode-search"));
		int drops = ItemSession.Server(s => me.Items.Count(i => i.Code == 1002)), leaf = user.leaf;
		TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
		Player.Press(MissionList + "m_expeditionTab");
		Player.Press(MissionList + "m_pageManager/ExpeditionPage/m_expeditionStartBtn");
		System.Collections.Generic.List<float> bar = new System.Collections.Generic.List<float>();	// the run's progress bar as it shows, frame by frame, until its clear panel
		Assert.True(EngineLoop.RunUntil(() =>
		{
			string screen = Device.Screen();
			Match value = Regex.Match(screen, "/m_progressBar  UIProgressBar value (\\S+)");
			if (value.Success) bar.Add(float.Parse(value.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture));
			return screen.Contains("ExpeditionClearController/Ok");
		}, 600));
		Assert.Equal(0f, bar[0]);
		Assert.Equal(bar.OrderBy(v => v), bar);							// rising (a NaN would sort to the front)
		Assert.True(bar.Count(v => v > 0f && v < 1f) > 3, string.Join(" ", bar));
		Player.Press("UIManager/ExpeditionClearPanel/ExpeditionClearController/Ok");		// the run's clear panel
		int tickets = TicketRechargeSyncTimer.c_ticketMax - SystemConstants.Cost.expeditionTicket;
		Assert.Equal((tickets, tickets), (user.ticket, ItemSession.Server(s => me.Ticket)));
		Assert.Equal((drops + 1, user.leaf), ItemSession.Server(s => (me.Items.Count(i => i.Code == 1002), me.Leaf)));	// mission 101's explore drop, the leaf it paid
		Assert.True(user.leaf > leaf);
	}

	// A level 5 character in town with the missions before the one given cleared on the server, that mission started from the list with Mina helping.
	internal static void FromList(string uid, int mCode)
	{
		TownTests.InTown(uid, "Moder", 5);
		ItemSession.Server(s => { MissionTests.Opened(mCode)(s.AccountByUid(uid)); return mCode; });
		MissionTests.StartFromList(GameServer.ServerState.Missions[mCode][0], GameServer.ServerState.Missions[mCode][1], "Mina");
	}

	// The guard mission (chapter 2's first stage, level "101": three trees to keep alive, the waves of Xml/MobGen), run until wave 1 has spawned its two mobs (at 0 s and 2 s).
	static Protection_Guard_Rule GuardMission(string uid)
	{
		FromList(uid, 201);
		Assert.Equal("101", Application.loadedLevelName);
		Protection_Guard_Rule rule = Object.FindObjectOfType<Protection_Guard_Rule>();
		Assert.True(EngineLoop.RunUntil(() => rule.missionState == MissionState.Running && Mobs().Length == 2, 900));
		return rule;
	}

	static NpcInfo[] Mobs()
	{
		return SystemManager.Instance.missionSceneMain.npcMgr.m_Generator.GetComponentsInChildren<NpcInfo>().Where(n => n.charIdentity == Char_Identity.Mob).ToArray();
	}

	// The wave's two mobs beaten by the attack button: no wave after the last, the mission is cleared.
	[Fact]
	public void GuardMissionSpawnsItsMobGenWaveAndClearsWhenTheLastWaveIsBeaten()
	{
		Protection_Guard_Rule rule = GuardMission("mode-guard");
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		MissionTests.Beat(Mobs()[0]);
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		MissionTests.Beat(Mobs().Single(n => n.alive));
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
		MissionTests.Won(ItemSession.Server(s => s.AccountByUid("mode-guard")), 201);
		MissionTests.ClearPanel();
		Assert.Equal(MissionState.Success, rule.missionState);
	}

	// The PC runs off, away from the trees: the wave's mobs beat a tree down (a lord's rush, when one comes, stunning none: they are protected actors), and the mission fails.
	[Fact]
	public void GuardMissionFailsWhenATreeFalls()
	{
		Protection_Guard_Rule rule = GuardMission("mode-tree");
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(-20f, 0f, 0f), 1f);
		ProtectedActor[] trees = Object.FindObjectsOfType<ProtectedActor>();
		bool stunned = false;
		Assert.True(EngineLoop.RunUntil(() => (stunned |= trees.Any(t => t.GetComponent<Stun>() != null)) | UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionFailPanel", 3000));
		Assert.Equal((3, false), (trees.Length, stunned));
		Assert.Contains(Object.FindObjectsOfType<NpcInfo>(), n => n.name.StartsWith("Tree") && !n.alive);
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_gotoTownBtn");		// the fail panel's pause lifted on the way to town
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain, 600));
		Assert.Equal(MissionState.Fail, rule.missionState);
	}

	// The door mission (chapter 2's second stage, level "102"): the start trigger the PC stands on starts its turret, whose beams open the door to
	// the wave behind it; a wave mob beaten by the attack button doesn't clear it, the boss does, and the timer stops.
	[Fact]
	public void DoorMissionRunsItsWavesFromTheDoorAndClearsOnlyWhenItsOneTargetFalls()
	{
		FromList("mode-door", 202);
		Assert.Equal("102", Application.loadedLevelName);
		Defeat_Door_Rule rule = Object.FindObjectOfType<Defeat_Door_Rule>();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		Assert.True(EngineLoop.RunUntil(() => Mobs().Length == 3, 1800));		// the boss and the wave's two
		MissionTests.Beat(Mobs().First(n => n.name != "Boss"));
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		MissionTests.Beat(GameObject.Find("Boss").GetComponent<NpcInfo>());
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
		EngineLoop.Run(1);
		Assert.False(((GameTimer)typeof(Defeat_Door_Rule).GetField("m_gameTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(rule)).IsRunning);
		MissionTests.Won(ItemSession.Server(s => s.AccountByUid("mode-door")), 202);
	}

	// The PC left to the door mission's waves falls between drillings: the fail panel's pause keeps the wave timer off (no wave behind it), the resurrect's resume too.
	[Fact]
	public void DoorMissionsFailPanelPausesItsWavesAsTheyWere()
	{
		FromList("mode-door-fall", 202);
		Defeat_Door_Rule rule = Object.FindObjectOfType<Defeat_Door_Rule>();
		GameTimer waves = rule.GetComponent<GameTimer>();
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionFailPanel", 6000));
		Assert.Equal((MissionState.Pause, false), (rule.missionState, waves.IsRunning));
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_resurrectBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.userInfo.user.alive && rule.missionState == MissionState.Running; }, 300));
		Assert.False(waves.IsRunning);
	}

	// The town's boss rush list merges the server's list into the table's dungeons; a dungeon's enter, with Mina helping, starts its boss event (level 07_BossEvent);
	// a minion beaten goes back to its dropship, alive again, to drop later.
	[Fact]
	public void BossRushDungeonEntersTheBossEventWhichClearsWhenItsBossesFallNotItsMinions()
	{
		TownTests.InTown("mode-boss", "Bossy", 5);
		TownTests.Press(null, "BossRushBtn");
		BossRushListItem row = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (row = Object.FindObjectOfType<BossRushListItem>()) != null; }, 3000));
		BossRushData dungeon = SystemManager.Instance.bossRushData.GetBossRushData(10001);
		Assert.Equal((5, 1, true), (dungeon.m_levelReq, dungeon.m_remainEnterCount, dungeon.m_available));
		TownTests.Press(row, "m_infoBtn");																// its info popup: the boss's name, closed
		BossRushInfoPanelController info = Object.FindObjectOfType<BossRushInfoPanelController>();
		Assert.True(EngineLoop.RunUntil(() => info.PanelActivated, 60));
		Assert.Equal(dungeon.m_name, info.transform.Find("m_title").GetComponent<UIStateToggleBtn>().Text);
		TownTests.Press(info, "CloseBtn");
		TownTests.Press(row, "m_enterBtn");
		MissionTests.Helper("Mina");
		Assert.Equal("07_BossEvent", Application.loadedLevelName);
		Assert.Equal(10001, ItemSession.Server(s => s.AccountByUid("mode-boss").Chars[0].LogMission));	// its boss 2, its minion 1
		Defeat_List_Rule rule = Object.FindObjectOfType<Defeat_List_Rule>();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		System.Collections.IDictionary field = (System.Collections.IDictionary)typeof(BossEventSceneMain).GetField("m_fieldSubordinates", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SystemManager.Instance.missionSceneMain);
		Assert.True(EngineLoop.RunUntil(() => rule.GetTargetHP(0) > 0 && field.Count == 2, 600));	// the boss, and two of the minions' pool dropped on the field
		NpcInfo boss = Object.FindObjectsOfType<NpcInfo>().Single(n => rule.CheckValid(n));
		NpcInfo minion = null;																// a minion landed on the field from its dropship
		Assert.True(EngineLoop.RunUntil(() => (minion = Object.FindObjectsOfType<NpcInfo>().FirstOrDefault(n => n.name.StartsWith("Mob_Pig") && n.alive && n.transform.position.y < 0.1f)) != null, 120));
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try { MissionTests.Beat(minion); Assert.True(EngineLoop.RunUntil(() => minion.transform.position.y > 10f, 300)); EngineLoop.Run(2); }	// beaten, it goes back to its dropship, once
		finally { System.Console.SetError(err); }
		Assert.DoesNotContain("can't find", log.ToString());
		Assert.True(minion.alive);
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		MissionTests.Beat(boss);
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
	}

	// The infinite dungeon (chapter 1's third stage, level "203") cleared by play: the stick runs the PC into its wave, the attack button beats its pigs.
	[Fact]
	public void InfiniteDungeonIsClearedWhenItsWaveIsBeaten()
	{
		FromList("mode-deep-win", 103);
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(7f, 0f, 0f), 1f);
		Assert.True(EngineLoop.RunUntil(() => Mobs().Length == 2, 120));
		foreach (NpcInfo pig in Mobs()) MissionTests.Beat(pig);
		MissionTests.Won(ItemSession.Server(s => s.AccountByUid("mode-deep-win")), 103);
	}

	[Fact]
	public void InfiniteDungeonDressesTheSharedGroundInItsColourAndGivesItBackOnQuitting()
	{
		FromList("mode-deep", 103);												// chapter 1's third stage, level "203"
		InfiniteDungeonSceneMain main = Object.FindObjectOfType<InfiniteDungeonSceneMain>();
		Assert.True(EngineLoop.RunUntil(() => main.isInitialized, 300));
		System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		Material tile = (Material)typeof(InfiniteDungeonSceneMain).GetField("m_tileMaterial", own).GetValue(main);
		InfiniteDungeonEnvData green = ((InfiniteDungeonEnvData[])typeof(InfiniteDungeonSceneMain).GetField("m_environmentData", own).GetValue(main))[(int)InfiniteDungeonColorType.Green];
		Assert.Equal(Color.green, RenderSettings.fogColor);
		Assert.Same(green.m_textures[1], tile.GetTexture("_MainTex1"));
		Assert.Same(green.m_lightMap, tile.GetTexture("_LightMap"));
		Assert.Equal("Tile_MainTex2", tile.GetTexture("_MainTex2").name);		// the slot the tile keeps
		Player.Press("GameUIManager/InfoPanel/m_pauseBtn");					// the HUD's pause, the pause panel's quit: the give-up reported, back to town
		Player.Press("UIManager/PausePanel/PausePanelController/m_quitBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain; }, 600));
		Assert.Equal("Tile_MainTex1", tile.GetTexture("_MainTex1").name);		// the shared material has its own textures back
		Assert.Equal("Tile_LightMap", tile.GetTexture("_LightMap").name);
	}

	// The hidden shrine (mission 207, level "107"): off its way, the guardians' pop trigger brings a pair gunner that shoots, a totem no hit brings down and a barricade that never moves.
	[Fact]
	public void TheHiddenShrinesGuardiansComeOffItsWay()
	{
		MissionTests.Play("mode-shrine", 207);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 15);				// through the way in's cutscene
		Assert.True(EngineLoop.RunUntil(() => !SystemManager.Instance.scenemaRunning, 600));
		CombatTests.Walk(pc, new Vector3(10f, 0f, -8f), 1f);
		Assert.True(EngineLoop.RunUntil(() => Mobs().Any(n => n is NoneCharCtrlerNpcInfo), 300));
		ImmortalNpcInfo totem = Mobs().OfType<ImmortalNpcInfo>().Single();
		NoneCharCtrlerNpcInfo wall = Mobs().OfType<NoneCharCtrlerNpcInfo>().Single();
		Assert.IsType<EnemyPairPistol>(Mobs().OfType<RangedNpcInfo>().Single().GetWeapon(0));
		Assert.IsType<NoAnimatedActorFSMAgent>(wall.fsmAgent);
		Vector3 at = wall.transform.position;
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<BaseBullet>().Length > 0, 900));
		for (int i = 0; i < 20; i++)
		{
			CombatTests.Walk(pc, totem.transform.position, 1.8f);
			Assert.Null(Device.Press("UIManager/RightButton"));
			EngineLoop.Run(10);
		}
		Assert.True(totem.alive);
		Assert.Equal(at, wall.transform.position);
	}
}
