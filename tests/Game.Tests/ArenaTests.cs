using System.Linq;
using Xunit;

// Job 9: arena — match start (enemy PC, ticket), end, ranking, rewards, tickets.
public class ArenaTests
{
	static RankingData[] Ranking(bool global)
	{
		var list = SocialSession.Call<ArenaRankingSR>(Packet_id.ArenaRanking, (sr, cb) => sr.RequestArenaRanking(cb, global));
		Assert.Equal(0, list.code);
		return midetorJson.midetorJSON.MapToObject<RankingData[]>(((RecvRankingData)list.data).rank);
	}

	static (object data, int code) End(int score)
	{
		ReqArenaEnd end = new ReqArenaEnd { score = score, killPC = 1, logIdx = (int)SystemManager.Instance.arenaData.logIdx, cLevel = 1, endType = 0, rTime = 60 };
		return SocialSession.Call<ArenaEndSR>(Packet_id.ArenaEnd, (sr, cb) => sr.RequestArenaEnd(cb, end));
	}

	[Fact]
	public void MatchSpendsATicketMeetsAnEnemyPcAndItsEndRaisesKeyPointsAndRank()
	{
		SocialSession.Join("Arena");
		UserInfoSystem user = SystemManager.Instance.userInfo;
		int tickets = user.ticket, keys = user.arenaKey;
		var start = SocialSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 }));
		Assert.Equal(0, start.code);
		ArenaDataRepository arena = SystemManager.Instance.arenaData;
		arena.OnReceiveArenaStart((ReceiveEnemyData)start.data);
		ArenaEnemyPcInfo enemy = arena.enemyPcInfoList.Single();
		Assert.NotEqual(user.uIdx, enemy.m_uIdx);
		Assert.Equal(2, enemy.m_skills.Count);
		Assert.Equal(tickets - SystemConstants.Cost.arenaTicket, user.ticket);

		var end = End(500);
		Assert.Equal(0, end.code);
		RecvArenaEnd result = (RecvArenaEnd)end.data;
		Assert.Equal(keys + 1, result.dbKey);
		Assert.Equal(500, result.dbAp);
		Assert.Equal(user.uIdx, Ranking(false)[0].uIdx);
		Assert.NotEqual(0, End(500).code);
	}

	[Fact]
	public void RankingRewardIsMailedOnce()
	{
		SocialSession.Join("ArenaRwd");
		Assert.NotEqual(0, SocialSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
		SocialSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 }));
		Assert.Equal(0, SocialSession.Call<ArenaEndSR>(Packet_id.ArenaEnd, (sr, cb) => sr.RequestArenaEnd(cb, new ReqArenaEnd { score = 100, logIdx = LastLog() })).code);
		var info = SocialSession.Call<ArenaRewardInfoSR>(Packet_id.ArenaRewardList, (sr, cb) => sr.RequestRewardInfo(cb, false));
		Assert.Equal(1, ((ServerArenaRewardInfo)info.data).isReward);
		Assert.Equal(0, SocialSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
		RecvMailData[] mails = (RecvMailData[])SocialSession.Call<MailListSR>(Packet_id.MailList, (sr, cb) => sr.RequestMailList(cb)).data;
		Assert.Contains(mails, m => m.name == "Arena");
		Assert.NotEqual(0, SocialSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
	}

	static int LastLog()
	{
		lock (GameServer.LocalGameServer.EnsureStarted().State)
			return GameServer.LocalGameServer.EnsureStarted().State.Char(SystemManager.Instance.userInfo.cIdx).ArenaLog;
	}

	[Fact]
	public void TicketGoesOnceADayToAFriendAsMail()
	{
		GameServer.Account me = SocialSession.Join("ArenaTkt");
		int friend = me.Friends[0];
		Assert.Equal(0, SocialSession.Call<ArenaTicketSendSR>(Packet_id.ArenaTicketSend, (sr, cb) => sr.RequestArenaTicketSend(cb, friend)).code);
		Assert.Equal(-20, SocialSession.Call<ArenaTicketSendSR>(Packet_id.ArenaTicketSend, (sr, cb) => sr.RequestArenaTicketSend(cb, friend)).code);
		var sent = SocialSession.Call<ArenaTicketSendListSR>(Packet_id.ArenaTicketCheck, (sr, cb) => sr.RequestArenaTicketSendList(cb));
		Assert.Equal(friend, ((RecvArenaTicketSendInfo[])sent.data).Single().toIdx);
		lock (GameServer.LocalGameServer.EnsureStarted().State)
			Assert.Contains(GameServer.LocalGameServer.EnsureStarted().State.Account(friend).Mails, m => m.FromIdx == me.UIdx && m.Type == RecvMailType.Ticket);
	}
}
