using UnityEngine;
using Xunit;

// Job 21: stamina, tickets and server time — stamina check, server clock, starts refused when short, resurrect refused without a mission.
public class StaminaTests
{
	[Fact]
	public void StaminaCheckAnswersTheServersStaminaOnTheServersClock()
	{
		UserInfoSystem user = CharacterTests.FirstCharacter("stamina-check", "Sora");
		RecvCheckStamina stamina = new RecvCheckStamina();
		int code = 1;
		NetworkTests.Packet<CheckStaminaSR>(Packet_id.CheckStamina).RequestStamina((data, rc) => { stamina = (RecvCheckStamina)data; code = rc; });
		Assert.True(EngineLoop.RunUntil(() => code != 1, 300));

		Assert.Equal(0, code);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Character ch = state.AccountByUid("stamina-check").Chars[0];
			Assert.Equal(ch.Stamina, stamina.stamina.stamina);
			Assert.Equal(ch.LastStaminaCheck, stamina.stamina.lastStaminaCheck);
		}
		int now = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.InRange(SystemManager.Instance.serverTime.CurrentServerTime, now - 5, now + 5);
		Assert.False(SystemManager.Instance.ticketRechargeTimer.isRunning);
	}

	// A ticket spent at the arena comes back after the recharge time: the next login starts the timer from the server's last ticket check.
	[Fact]
	public void SpentTicketRechargesAfterTheRechargeTime()
	{
		UserInfoSystem user = CharacterTests.FirstCharacter("stamina-ticket", "Tiko");
		int code = 1;
		ReqEnemyData enemy = new ReqEnemyData();
		enemy.level = 1;
		NetworkTests.Packet<ArenaStartSR>(Packet_id.Arena_Start).RequestArenaStart((data, rc) => code = rc, enemy);
		Assert.True(EngineLoop.RunUntil(() => code != 1, 300));
		ReqLoginData login = new ReqLoginData();
		login.uid = "stamina-ticket";
		code = 1;
		NetworkTests.Packet<LoginSR>(Packet_id.Login).RequestLogin((data, rc) => code = rc, login);
		Assert.True(EngineLoop.RunUntil(() => code != 1, 300));
		Assert.Equal(TicketRechargeSyncTimer.c_ticketMax - 1, user.ticket);
		TicketRechargeSyncTimer timer = SystemManager.Instance.ticketRechargeTimer;
		Assert.True(timer.isRunning);

		Assert.False(EngineLoop.RunUntil(() => user.ticket == TicketRechargeSyncTimer.c_ticketMax, 30 * (int)SystemConstants.Time.ticketRecharge - 300));
		Assert.True(EngineLoop.RunUntil(() => user.ticket == TicketRechargeSyncTimer.c_ticketMax, 600));
		EngineLoop.Run(1);
		Assert.False(timer.isRunning);
	}

	// Short of stamina or tickets, a start is refused with -2: the code the mission list turns into its stamina prompt (2101).
	[Fact]
	public void StartsShortOfStaminaOrTicketsAreRefusedWithTheStaminaPromptsCode()
	{
		GameServer.Account me = ItemSession.Join("Tired");
		int Mission() => ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = 1 })).code;
		int Arena() => ItemSession.Call<ArenaStartSR>(Packet_id.Arena_Start, (sr, cb) => sr.RequestArenaStart(cb, new ReqEnemyData { level = 1 })).code;
		for (int i = 0; i < 6; i++)					// 30 stamina, 5 a start
			Assert.Equal(0, Mission());
		Assert.Equal(-2, Mission());
		for (int i = 0; i < TicketRechargeSyncTimer.c_ticketMax; i++)
			Assert.Equal(0, Arena());
		Assert.Equal(-2, Arena());
		Assert.Equal((0, 0), ItemSession.Server(s => (me.Chars[0].Stamina, me.Ticket)));
	}

	[Fact]
	public void ResurrectWithoutAMissionIsRefusedAndCostsNothing()
	{
		UserInfoSystem user = CharacterTests.FirstCharacter("stamina-resurrect", "Ruiko");
		int caramel = user.caramel;
		int code = 0;
		ReqResurrectData req = new ReqResurrectData();
		req.logIdx = 12345;
		NetworkTests.Packet<ResurrectSR>(Packet_id.Resurrect).RequestResurrectOpen((data, rc) => code = rc, req);
		Assert.True(EngineLoop.RunUntil(() => code != 0, 300));
		Assert.NotEqual(PacketDef.c_resultCodeConnectFailed, code);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.Equal(caramel, state.AccountByUid("stamina-resurrect").Caramel);
	}
}
