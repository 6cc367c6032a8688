using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 8: other modes — the boss rush list and entry, the expedition (search) of a cleared stage.
public class ModeTests
{
	static int MissionStart(int mCode)
	{
		var start = ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = mCode }));
		return start.code == 0 ? ((RecvMissionStartData[])start.data)[0].logIdx : start.code;
	}

	[Fact]
	public void BossRushPanelMergesTheServersListAndEntryNeedsItsLevel()
	{
		TownTests.InTown("mode-boss", "Bossy");
		TownTests.Press(null, "BossRushBtn");		// the town's boss rush quick menu
		BossRushPanelController panel = Object.FindObjectOfType<BossRushPanelController>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain.GameUIMgr.activePanel == panel; }, 3000));
		BossRushData dungeon = SystemManager.Instance.bossRushData.GetBossRushData(1);
		Assert.Equal(5, dungeon.m_levelReq);
		Assert.Equal(1, dungeon.m_remainEnterCount);
		Assert.True(dungeon.m_available);
		Assert.Equal(200, MissionStart(10000 + dungeon.m_code));
	}

	[Fact]
	public void ExpeditionNeedsAClearedStageAndSpendsATicketForItsDrop()
	{
		GameServer.Account me = ItemSession.Join("Search");
		var refused = ItemSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1));
		Assert.NotEqual(0, refused.code);
		int logIdx = MissionStart(1);
		ReqMissionEndData end = new ReqMissionEndData { mCode = 1, logIdx = logIdx, mResult = 0, items = "" };
		Assert.Equal(0, ItemSession.Call<MissionEndSR>(Packet_id.MissionEnd, (sr, cb) => sr.RequestMissionEnd(cb, end)).code);
		int tickets;
		lock (GameServer.LocalGameServer.EnsureStarted().State) tickets = me.Ticket;

		var search = ItemSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1));
		Assert.Equal(0, search.code);
		SearchDropData drop = ((SearchEndData)search.data).drop.Single();
		lock (GameServer.LocalGameServer.EnsureStarted().State)
		{
			Assert.Equal(tickets - SystemConstants.Cost.expeditionTicket, me.Ticket);
			Assert.Equal(me.Ticket, ((SearchEndData)search.data).result.stamina);		// the tickets left, as the expedition panel reads them
			Assert.Contains(me.Items, i => i.Code == drop.code);
		}
		while (ItemSession.Server(s => me.Ticket) > 0)
			Assert.Equal(0, ItemSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1)).code);
		Assert.Equal(-2, ItemSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1)).code);	// the mission list's ticket prompt (2002)
	}

	// Loads guard level "301" (three trees to keep alive, the waves of Xml/MobGen) and runs until wave 1 has spawned its two mobs (at 0 s and 2 s).
	static Protection_Guard_Rule GuardMission()
	{
		ItemSession.Join("Guard");
		Application.LoadLevel("301");
		EngineLoop.Run(2);
		Protection_Guard_Rule rule = Object.FindObjectOfType<Protection_Guard_Rule>();
		Assert.True(EngineLoop.RunUntil(() => rule.missionState == MissionState.Running && Mobs().Length == 2, 900));
		return rule;
	}

	static NpcInfo[] Mobs()
	{
		return SystemManager.Instance.missionSceneMain.npcMgr.m_Generator.GetComponentsInChildren<NpcInfo>().Where(n => n.charIdentity == Char_Identity.Mob).ToArray();
	}

	[Fact]
	public void GuardMissionSpawnsItsMobGenWaveAndClearsWhenTheLastWaveIsBeaten()
	{
		Protection_Guard_Rule rule = GuardMission();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		ArenaTests.Kill(Mobs()[0]);
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		ArenaTests.Kill(Mobs().Single(n => n.alive));
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);	// no wave after the last: cleared
		Assert.True(EngineLoop.RunUntil(() => rules.missionSuccess == MissionRuleManager.MissionSuccessState.Dialog, 300));
		Assert.Equal(MissionState.Success, rule.missionState);
	}

	[Fact]
	public void GuardMissionFailsWhenATreeFalls()
	{
		Protection_Guard_Rule rule = GuardMission();
		NpcInfo tree = GameObject.Find("Tree1").GetComponent<NpcInfo>();
		ArenaTests.Kill(tree, Mobs()[0].m_combatAgent);							// a mob's hit takes the tree's last HP
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionFailPanel", 30));
		SystemManager.Instance.sceneMain.pause = false;
		Assert.Equal(MissionState.Fail, rule.missionState);
	}

	[Fact]
	public void DoorMissionRunsItsWavesFromTheDoorAndClearsOnlyWhenItsOneTargetFalls()
	{
		ItemSession.Join("Door");
		Application.LoadLevel("302");
		EngineLoop.Run(2);
		Defeat_Door_Rule rule = Object.FindObjectOfType<Defeat_Door_Rule>();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		Assert.True(EngineLoop.RunUntil(() => rule.missionState == MissionState.Running, 300));	// the PC, at the start, stands on the start trigger
		rule.DoWaveOnOff(true);													// a turret's beam opens the door: the wave comes in
		Assert.True(EngineLoop.RunUntil(() => Mobs().Length == 3, 300));		// the boss and the wave's two
		ArenaTests.Kill(Mobs().First(n => n.name != "Boss"));
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		ArenaTests.Kill(GameObject.Find("Boss").GetComponent<NpcInfo>());
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
		EngineLoop.Run(1);
		Assert.False(((GameTimer)typeof(Defeat_Door_Rule).GetField("m_gameTimer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(rule)).IsRunning);
	}

	[Fact]
	public void BossEventListsTheBossRushBossesAndClearsWhenTheyFallNotItsMinions()
	{
		ItemSession.Join("Event");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.bossRushData.loadState == XML_LOAD_STATE.LOADED, 300));
		SceneController.Instance.m_select_mCode = 1;							// the boss rush dungeon entered (its boss 2, its minion 1)
		Application.LoadLevel("07_BossEvent");
		EngineLoop.Run(2);
		Defeat_List_Rule rule = Object.FindObjectOfType<Defeat_List_Rule>();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		System.Collections.IDictionary field = (System.Collections.IDictionary)typeof(BossEventSceneMain).GetField("m_fieldSubordinates", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(SystemManager.Instance.missionSceneMain);
		Assert.True(EngineLoop.RunUntil(() => rule.GetTargetHP(0) > 0 && field.Count == 2, 600));	// the boss, and two of the minions' pool dropped on the field
		NpcInfo boss = Object.FindObjectsOfType<NpcInfo>().Single(n => rule.CheckValid(n));
		ArenaTests.Kill(Object.FindObjectsOfType<NpcInfo>().First(n => n.name.StartsWith("Mob_Pig")));
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		ArenaTests.Kill(boss);
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
	}

	[Fact]
	public void InfiniteDungeonDressesTheSharedGroundInItsColourAndGivesItBackOnLeaving()
	{
		ItemSession.Join("Deep");
		Application.LoadLevel("08_InfiniteDungeon");
		EngineLoop.Run(2);
		InfiniteDungeonSceneMain main = Object.FindObjectOfType<InfiniteDungeonSceneMain>();
		Assert.True(EngineLoop.RunUntil(() => main.isInitialized, 300));
		System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
		Material tile = (Material)typeof(InfiniteDungeonSceneMain).GetField("m_tileMaterial", own).GetValue(main);
		InfiniteDungeonEnvData green = ((InfiniteDungeonEnvData[])typeof(InfiniteDungeonSceneMain).GetField("m_environmentData", own).GetValue(main))[(int)InfiniteDungeonColorType.Green];
		Assert.Equal(Color.green, RenderSettings.fogColor);
		Assert.Same(green.m_textures[1], tile.GetTexture("_MainTex1"));
		Assert.Same(green.m_lightMap, tile.GetTexture("_LightMap"));
		Assert.Equal("Tile_MainTex2", tile.GetTexture("_MainTex2").name);		// the slot the tile keeps
		Application.LoadLevel("03_Loading");
		EngineLoop.Run(2);
		Assert.Equal("Tile_MainTex1", tile.GetTexture("_MainTex1").name);		// the shared material has its own textures back
		Assert.Equal("Tile_LightMap", tile.GetTexture("_LightMap").name);
	}
}
