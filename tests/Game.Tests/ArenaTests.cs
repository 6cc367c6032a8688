using System.Linq;
using Xunit;

// Arena — the town's arena list (ranking), its start (enemy PC, ticket), the fight's end, rewards, tickets.
public class ArenaTests
{
	// A character in town (level 5 unless given), the arena list the town's arena button opens (the player's row, then the friends'), its Start: the fight's
	// scene (06_Arena), run until the fight starts (its waves loaded, the countdown over).
	internal static Arena_Rule ArenaFight(string uid, int level = 5, System.Action<GameServer.Account> before = null)
	{
		TownTests.InTown(uid, "Arenix", level, before: before);
		ArenaPanelController arena = TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ArenaRankingItem>().Length == 3, 300));
		Assert.Equal(new[] { "Joon", "Mina" }, UnityEngine.Object.FindObjectsOfType<ArenaRankingItem>().Where(r => !r.isUser).Select(r => r.nickname).OrderBy(n => n));
		TownTests.Press(arena, "StartBtn");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UnityEngine.Object.FindObjectOfType<Arena_Rule>() != null; }, 600));
		Arena_Rule rule = UnityEngine.Object.FindObjectOfType<Arena_Rule>();
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => rule.missionState == MissionState.Running, 600));
		return rule;
	}

	// The list's reward info popup (the player has arena points): its receive button mails the ranking reward, once.
	[Fact]
	public void RankingRewardIsMailedOnce()
	{
		TownTests.InTown("arena-rwd", "Rewardy", 5);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("arena-rwd"));
		ItemSession.Server(s => me.ArenaScore = 100);		// a fight's score on the ranking
		ArenaPanelController arena = TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<ArenaRankingItem>() != null, 300));	// the list in, its slide over
		TownTests.Press(arena, "RewardInfoBtn");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel.name == "ArenaRewardInfoPanel"; }, 300));
		ArenaRewardInfoPanelCtrler rewards = UnityEngine.Object.FindObjectOfType<ArenaRewardInfoPanelCtrler>();
		Assert.True(rewards.RewardGetBtnEnabled);
		TownTests.Press(rewards, "m_receiveRewardBtn");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Mails.Any(m => m.Name == "Arena")); }, 300));
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => !rewards.RewardGetBtnEnabled, 60));
		Assert.Single(ItemSession.Server(s => me.ArenaRewardsTaken.ToArray()));
	}

	// A player whose SNS friend plays too: the friend's row in the arena list sends a ticket (the popup's yes), which the friend gets as mail; the row
	// then shows it sent. Its message goes out through the Kakao bridge, which tells so; a GameForge build's is a Facebook post, whose publish permission
	// the player refuses (the plug-in's stand-in cancels): no notice says that it went out.
	[Theory]
	[InlineData("KakaoTalk", 720000000, true)]
	[InlineData("GameForge", 730000000, false)]
	public void TicketGoesOnceADayToAFriendAsMail(string service, long me, bool told)
	{
		me += System.Environment.TickCount % 10000000;
		FB.Logout(); FacebookAndroid.logout();		// a device of its own: no Facebook session of another test's device kept
		System.Environment.SetEnvironmentVariable("GAME_SERVICE", service);
		GameServer.Account friend;
		try { friend = FriendTests.KakaoPlayer(me, "Ticketer", 5); } finally { System.Environment.SetEnvironmentVariable("GAME_SERVICE", null); }
		GameServer.Account mine = ItemSession.Server(s => s.AccountByUid(me.ToString()));
		TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		ArenaRankingItem row = null;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<ArenaRankingItem>().FirstOrDefault(r => r.uIdx == friend.UIdx)) != null, 300));
		TownTests.Press(row, "m_sendTicket");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => friend.Mails.Any(m => m.FromIdx == mine.UIdx && m.Type == RecvMailType.Ticket)); }, 300));
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => row.Account.ArenaTicketSent, 60));
		Assert.Equal(new[] { friend.UIdx }, ItemSession.Server(s => mine.TicketsSentTo.ToArray()));
		UnityEngine.EngineLoop.Run(60);
		Assert.Equal(told, Device.Screen().Contains("\"메시지를 보냈습니다.\""));
	}

	// The player stands still: the foes' hits take his HP, and the fight is lost (he dies, or an arena fight's minute runs out first).
	internal static void Lose()
	{
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Arena_Rule arena = UnityEngine.Object.FindObjectOfType<Arena_Rule>();
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => !pc.alive || (arena != null && arena.missionState == MissionState.TimeOut), 20000));
	}

	// The fight won by touches: the joystick brings the PC to the nearest foe (the enemy PC when its wave comes), the attack button beats it, until the
	// last mob of the last wave gives the rule its clear; the end reports the score with a win's end type (a key) and the ranking's rise leads back to town.
	// The ranking's score is the best fight's (an earlier one's 100 before): the list shows the rise's.
	[Fact]
	public void ArenaFightWonByTouchesReportsTheScoreWithAKeyAndItsRiseLeadsBackToTown()
	{
		Arena_Rule rule = ArenaFight("arena-win", 12, a => a.ArenaPoint = a.ArenaScore = 100);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("arena-win"));
		int keys = ItemSession.Server(s => me.ArenaKey);
		NpcGenerator spawned = SystemManager.Instance.missionSceneMain.npcMgr.m_Generator;
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		PcInfo pc = SystemManager.Instance.userInfo.user;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => spawned.GetComponentsInChildren<EnemyPCInfo>().Length == 1, 600));	// the enemy PC's wave (10 s)
		float hp = 0f, bonus = spawned.GetComponentInChildren<EnemyPCInfo>().addArenaTime;
		System.TimeSpan shown = Clock();
		for (int i = 0; i < 600 && rules.missionSuccess != MissionRuleManager.MissionSuccessState.Free; i++)
		{
			shown = Clock();
			NpcInfo foe = spawned.GetComponentsInChildren<NpcInfo>().Where(n => n.alive).OrderBy(n => UnityEngine.Vector3.Distance(n.transform.position, pc.transform.position)).FirstOrDefault();
			if (foe != null && foe.parameter.curHP == hp)	// not hit by the last tap (too near, or turned away): a step back, and in again facing it
				CombatTests.Walk(pc, foe.transform.position + (pc.transform.position - foe.transform.position).normalized * 2f, 0.5f);
			if (foe != null) CombatTests.Walk(pc, foe.transform.position, 1.2f);
			hp = foe != null ? foe.parameter.curHP : 0f;
			Assert.Null(Device.Press("UIManager/RightButton"));
			UnityEngine.EngineLoop.Run(10);
		}
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
		Assert.True(rule.enemyPcKillCount >= 1);
		UnityEngine.EngineLoop.Run(30);
		Assert.True(Clock() <= shown + System.TimeSpan.FromSeconds(bonus), Clock() + " after " + shown);	// the winning kill stops the clock (a rival's kill adds its bonus)
		int cIdx = SystemManager.Instance.userInfo.cIdx;
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => s.Char(cIdx).ArenaLog) == 0; }, 1000));
		Assert.Equal(100 + rule.totalScore, ItemSession.Server(s => me.ArenaPoint));			// the end request carried the fight's score, which the result shows
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => Device.Screen().Contains("m_arenaTotalScore  SpriteText  \"" + rule.totalScore + "\""), 60));
		Assert.Equal(keys + 1, ItemSession.Server(s => me.ArenaKey));						// and a win's end type: a won fight earns a key
		ResultToTown(true, rule.totalScore);
		TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ArenaRankingItem>().Any(r => r.isUser && r.transform.Find("m_score").GetComponent<UIStateToggleBtn>().Text == rule.totalScore.ToString()), 300));
	}

	// The list's start spends a ticket on a fight with another player's PC; standing still loses it.
	[Fact]
	public void ArenaFightLostWhenThePlayerFallsReportsTheFail()
	{
		ArenaFight("arena-lost");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("arena-lost"));
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.Equal("06_Arena", UnityEngine.Application.loadedLevelName);
		Assert.Equal(ItemSession.Server(s => s.TicketMax) - SystemConstants.Cost.arenaTicket, user.ticket);
		Assert.Equal(user.ticket, ItemSession.Server(s => me.Ticket));
		ArenaEnemyPcInfo enemy = SystemManager.Instance.arenaData.enemyPcInfoList.Single();
		Assert.NotEqual(user.uIdx, enemy.m_uIdx);
		Assert.Equal(3, enemy.m_skills.Count);		// Mina's learned: the common strike and her fighter's two
		int keys = ItemSession.Server(s => me.ArenaKey), cIdx = user.cIdx;
		Lose();
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => s.Char(cIdx).ArenaLog) == 0; }, 1000));
		Assert.Equal(keys, ItemSession.Server(s => me.ArenaKey));								// a lost fight's end type earns no key
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, SystemManager.Instance.missionSceneMain.m_RuleMgr.missionSuccess);
		ResultToTown(false);
	}

	// The fight's time left on the HUD.
	static System.TimeSpan Clock()
	{
		return System.TimeSpan.Parse("0:" + System.Text.RegularExpressions.Regex.Match(Device.Screen(), "m_timeLeft/m_timeLeft  UIStateToggleBtn state \\d  \"([0-9:]+)\"").Groups[1].Value);
	}

	// The result panel's OK, then the ranking's rise (showing the score given) when the score passed another player's: back to town.
	static void ResultToTown(bool rise, int score = 0)
	{
		Player.Press("UIManager/ArenaResultPanel/ArenaResultPanelController/OK");
		Assert.True(!rise || UnityEngine.EngineLoop.RunUntil(() => Device.Screen().Contains("/m_score  SpriteText  \"" + score + "\""), 300));
		if (rise) Player.Press("UIManager/RankingChangePanel/RankingchangePanelController/m_okBtn");
		Assert.True(UnityEngine.EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain; }, 600));
	}
}
