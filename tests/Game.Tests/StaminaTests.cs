using UnityEngine;
using Xunit;

// Stamina, tickets and server time — starts short of stamina or tickets show their charge prompts; the recharge timers, synced to the server's last checks on its clock, give them back.
public class StaminaTests
{
	// A character with 4 stamina and no ticket, each counted by the server 10 s before its next recharge (spending them takes six missions and five fights),
	// and a cleared stage: the arena's start shows its ticket prompt (4052) and the expedition's its own (2002), both from the client's count; the mission's
	// start with a helper is refused by the server (-2), which the list shows as the stamina prompt (2101). Ten seconds on, both timers have given one back.
	[Fact]
	public void StartsShortOfStaminaOrTicketsShowTheirPromptsAndTheTimersGiveThemBackOnTheServersClock()
	{
		int now = GameServer.LocalGameServer.EnsureStarted().Now;
		UserInfoSystem user = TownTests.InTown("stamina-short", "Tired", 5, before: a =>
		{
			(a.Chars[0].Stamina, a.Chars[0].LastStaminaCheck, a.Ticket, a.LastTicketCheck) = (4, now - 300 + 10, 0, now - 600 + 10);
			a.Chars[0].Missions[101] = StageMissionState.Cleared;
		});
		PcParameter stats = (PcParameter)user.user.parameter;
		Assert.True(EngineLoop.RunUntil(() => stats.stamina == 4, 60));				// the town's stamina check
		ArenaPanelController arena = TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<ArenaRankingItem>() != null, 300));	// the list in, its slide over
		TownTests.Press(arena, "StartBtn");
		Player.Sees((int)PopupIndex.ARENA_2);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns1");
		TownTests.Press(arena, "CloseBtn");
		MissionTests.Stage(1, 1);
		MissionTests.Pick(null, BaseFriendListPanel.c_cIdx_randomFriend);
		TownTests.Press(Object.FindObjectOfType<FriendMissionSelectListController>(), "m_startButton");
		Player.Sees(2101);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns1");
		TownTests.Press(Object.FindObjectOfType<FriendMissionSelectListController>(), "CloseBtn");
		Player.Press(ModeTests.MissionList + "m_expeditionTab");
		Player.Press(ModeTests.MissionList + "m_pageManager/ExpeditionPage/m_expeditionStartBtn");
		Player.Sees(2002);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns1");
		Assert.Equal((4, 0), ItemSession.Server(s => (s.AccountByUid("stamina-short").Chars[0].Stamina, s.AccountByUid("stamina-short").Ticket)));

		Assert.Equal("ok", Device.Command("wait 10"));									// the phone left ten seconds: both clocks on
		Assert.Equal((5, 1), (stats.stamina, user.ticket));
	}
}
