using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 8: other modes — the boss rush list and entry, the expedition (search) of a cleared stage.
public class ModeTests
{
	static int MissionStart(int mCode)
	{
		var start = SocialSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = mCode }));
		return start.code == 0 ? ((RecvMissionStartData[])start.data)[0].logIdx : start.code;
	}

	[Fact]
	public void BossRushPanelMergesTheServersListAndEntryNeedsItsLevel()
	{
		SocialSession.Join("Boss");
		GameUIManager ui = new GameObject("GameUIManager").AddComponent<GameUIManager>();
		BossRushPanelController panel = SocialSession.Panel<BossRushPanelController>();
		PlayerBoot.Set(panel, "m_dungeonList", new GameObject("DungeonList").AddComponent<UIScrollList>());
		PlayerBoot.Set(panel, "m_bossRushInfo", SocialSession.Panel<BossRushInfoPanelController>());
		EngineLoop.Run(1);
		panel.Popup();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ui.activePanel == panel; }, 3000));
		BossRushData dungeon = SystemManager.Instance.bossRushData.GetBossRushData(1);
		Assert.Equal(5, dungeon.m_levelReq);
		Assert.Equal(1, dungeon.m_remainEnterCount);
		Assert.True(dungeon.m_available);
		Assert.Equal(200, MissionStart(10000 + dungeon.m_code));
	}

	[Fact]
	public void ExpeditionNeedsAClearedStageAndSpendsATicketForItsDrop()
	{
		GameServer.Account me = SocialSession.Join("Search");
		var refused = SocialSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1));
		Assert.NotEqual(0, refused.code);
		int logIdx = MissionStart(1);
		ReqMissionEndData end = new ReqMissionEndData { mCode = 1, logIdx = logIdx, mResult = 0, items = "" };
		Assert.Equal(0, SocialSession.Call<MissionEndSR>(Packet_id.MissionEnd, (sr, cb) => sr.RequestMissionEnd(cb, end)).code);
		int tickets;
		lock (GameServer.LocalGameServer.EnsureStarted().State) tickets = me.Ticket;

		var search = SocialSession.Call<SearchEndSR>(Packet_id.SearchEnd, (sr, cb) => sr.RequestSearch(cb, 1));
		Assert.Equal(0, search.code);
		SearchDropData drop = ((SearchEndData)search.data).drop.Single();
		lock (GameServer.LocalGameServer.EnsureStarted().State)
		{
			Assert.Equal(tickets - SystemConstants.Cost.expeditionTicket, me.Ticket);
			Assert.Contains(me.Items, i => i.Code == drop.code);
		}
	}
}
