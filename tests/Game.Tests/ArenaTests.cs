using System.Linq;
using Xunit;

// Job 9: arena — match start (enemy PC, ticket), end, ranking, rewards, tickets.
public class ArenaTests
{
	static RankingData[] Ranking(bool global)
	{
		var list = ItemSession.Call<ArenaRankingSR>(Packet_id.ArenaRanking, (sr, cb) => sr.RequestArenaRanking(cb, global));
		Assert.Equal(0, list.code);
		return midetorJson.midetorJSON.MapToObject<RankingData[]>(((RecvRankingData)list.data).rank);
	}

	static (object data, int code) End(int score)
	{
		ReqArenaEnd end = new ReqArenaEnd { score = score, killPC = 1, logIdx = (int)SystemManager.Instance.arenaData.logIdx, cLevel = 1, endType = 0, rTime = 60 };
		return ItemSession.Call<ArenaEndSR>(Packet_id.ArenaEnd, (sr, cb) => sr.RequestArenaEnd(cb, end));
	}

	[Fact]
	public void MatchSpendsATicketMeetsAnEnemyPcAndItsEndRaisesKeyPointsAndRank()
	{
		ItemSession.Join("Arena");
		UserInfoSystem user = SystemManager.Instance.userInfo;
		int tickets = user.ticket, keys = user.arenaKey;
		var start = ItemSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 }));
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
		ItemSession.Join("ArenaRwd");
		Assert.NotEqual(0, ItemSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
		ItemSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 }));
		Assert.Equal(0, ItemSession.Call<ArenaEndSR>(Packet_id.ArenaEnd, (sr, cb) => sr.RequestArenaEnd(cb, new ReqArenaEnd { score = 100, logIdx = LastLog() })).code);
		var info = ItemSession.Call<ArenaRewardInfoSR>(Packet_id.ArenaRewardList, (sr, cb) => sr.RequestRewardInfo(cb, false));
		Assert.Equal(1, ((ServerArenaRewardInfo)info.data).isReward);
		Assert.Equal(0, ItemSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
		RecvMailData[] mails = (RecvMailData[])ItemSession.Call<MailListSR>(Packet_id.MailList, (sr, cb) => sr.RequestMailList(cb)).data;
		Assert.Contains(mails, m => m.name == "Arena");
		Assert.NotEqual(0, ItemSession.Call<ArenaRewardGetSR>(Packet_id.ArenaRewardGet, (sr, cb) => sr.RequestRewardGet(cb, false)).code);
	}

	static int LastLog()
	{
		lock (GameServer.LocalGameServer.EnsureStarted().State)
			return GameServer.LocalGameServer.EnsureStarted().State.Char(SystemManager.Instance.userInfo.cIdx).ArenaLog;
	}

	[Fact]
	public void TicketGoesOnceADayToAFriendAsMail()
	{
		GameServer.Account me = ItemSession.Join("ArenaTkt");
		int friend = me.Friends[0];
		Assert.Equal(0, ItemSession.Call<ArenaTicketSendSR>(Packet_id.ArenaTicketSend, (sr, cb) => sr.RequestArenaTicketSend(cb, friend)).code);
		Assert.Equal(-20, ItemSession.Call<ArenaTicketSendSR>(Packet_id.ArenaTicketSend, (sr, cb) => sr.RequestArenaTicketSend(cb, friend)).code);
		var sent = ItemSession.Call<ArenaTicketSendListSR>(Packet_id.ArenaTicketCheck, (sr, cb) => sr.RequestArenaTicketSendList(cb));
		Assert.Equal(friend, ((RecvArenaTicketSendInfo[])sent.data).Single().toIdx);
		lock (GameServer.LocalGameServer.EnsureStarted().State)
			Assert.Contains(GameServer.LocalGameServer.EnsureStarted().State.Account(friend).Mails, m => m.FromIdx == me.UIdx && m.Type == RecvMailType.Ticket);
	}

	// A hit from the player that takes all of the target's HP, as a player's skill delivers it.
	internal static void Kill(BaseCharInfo who, BaseCombatAgent by = null)
	{
		CombatNotifyInfo hit = new CombatNotifyInfo();
		hit.notifyType = CombatNotifyType.OnDamage;
		hit.damage = UnityEngine.Mathf.CeilToInt(who.parameter.curHP);
		hit.caller = by ?? SystemManager.Instance.userInfo.user.m_combatAgent;
		who.m_combatAgent.OnDamage(hit);
	}

	// The arena start request as the arena panel sends it, its answer's scene (06_Arena), run until the fight starts (its waves loaded, the countdown over).
	static Arena_Rule ArenaFight()
	{
		var start = ItemSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 }));
		SystemManager.Instance.arenaData.OnReceiveArenaStart((ReceiveEnemyData)start.data);
		SceneController.Instance.nextSceneName = "06_Arena";
		SceneController.Instance.GotoScene(SCENE_ID.Mission);
		UnityEngine.EngineLoop.Run(2);
		Arena_Rule rule = UnityEngine.Object.FindObjectOfType<Arena_Rule>();
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => rule.missionState == MissionState.Running, 600));
		return rule;
	}

	[Fact]
	public void ArenaFightWithItsEnemyPcKilledAndItsMobsClearedReportsTheScore()
	{
		GameServer.Account me = ItemSession.Join("ArenaFight");
		int keys = ItemSession.Server(s => me.ArenaKey);
		Arena_Rule rule = ArenaFight();
		NpcGenerator spawned = SystemManager.Instance.missionSceneMain.npcMgr.m_Generator;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => spawned.GetComponentsInChildren<EnemyPCInfo>().Length == 1, 600));	// the enemy PC's wave (10 s)
		Kill(spawned.GetComponentInChildren<EnemyPCInfo>());
		Assert.Equal(1, rule.enemyPcKillCount);
		Assert.Equal(500, rule.arenaEnemyScore);
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		foreach (NpcInfo mob in spawned.GetComponentsInChildren<NpcInfo>().Where(n => n.alive)) Kill(mob);
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);		// the last mob of the last wave: the rule's clear
		int cIdx = SystemManager.Instance.userInfo.cIdx;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => s.Char(cIdx).ArenaLog) == 0; }, 1000));
		Assert.Equal(MissionState.Success, rule.missionState);
		Assert.Equal(rule.totalScore, ItemSession.Server(s => me.ArenaPoint));				// the end request carried the fight's score
		Assert.Equal(keys + 1, ItemSession.Server(s => me.ArenaKey));						// and a win's end type: a won fight earns a key
	}

	[Fact]
	public void ArenaFightLostWhenThePlayerFallsReportsTheFail()
	{
		GameServer.Account me = ItemSession.Join("ArenaLost");
		Arena_Rule rule = ArenaFight();
		NpcInfo mob = null;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => (mob = SystemManager.Instance.missionSceneMain.npcMgr.m_Generator.GetComponentInChildren<NpcInfo>()) != null, 300));
		int keys = ItemSession.Server(s => me.ArenaKey), cIdx = SystemManager.Instance.userInfo.cIdx;
		Kill(SystemManager.Instance.userInfo.user, mob.m_combatAgent);						// a mob's hit takes the player's last HP
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => s.Char(cIdx).ArenaLog) == 0; }, 1000));
		Assert.Equal(keys, ItemSession.Server(s => me.ArenaKey));								// a lost fight earns no key
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, SystemManager.Instance.missionSceneMain.m_RuleMgr.missionSuccess);
		SystemManager.Instance.sceneMain.pause = false;										// the result panel pauses the fight
		Assert.Equal(MissionState.Fail, rule.missionState);
	}
}
