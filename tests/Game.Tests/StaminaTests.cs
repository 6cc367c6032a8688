using UnityEngine;
using Xunit;

// Job 21: stamina, tickets and server time — stamina check, server clock, resurrect refused without a mission.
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
