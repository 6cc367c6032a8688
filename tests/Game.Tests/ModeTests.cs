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
			Assert.Contains(me.Items, i => i.Code == drop.code);
		}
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
}
