using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 6: mission — started from the town's mission list with a helper; a rescue mission's rule, its win and lose branches through MissionRuleManager.
public class MissionTests
{
	// From the town's mission list: the chapter's page, the stage, Start; in the helper select the row of the friend named, Start; runs until the mission level is in.
	internal static void StartFromList(int chapter, int stage, string helper)
	{
		MissionListPanelController list = TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
		for (int i = 0; i < 2; i++) TownTests.Press(list, "PrevChapter");
		for (int i = 1; i < chapter; i++) TownTests.Press(list, "NextChapter");
		list.transform.Find("m_missionList").GetComponentsInChildren<MissionInfo>()[stage - 1].CoverBtn.Press();
		TownTests.Press(list, "m_missionStartBtn");
		Helper(helper);
	}

	// The helper select (after a mission's or a boss rush dungeon's start): the row of the friend named, Start; runs until the level is in.
	internal static void Helper(string nick)
	{
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "FriendMissionSelectPanel", 300));
		FriendMissionSelectListController helpers = Object.FindObjectOfType<FriendMissionSelectListController>();
		helpers.GetComponentsInChildren<UIListItemContainer>().Single(row => ((FriendIdPair)row.Data).data.nick == nick).Press();
		TownTests.Press(helpers, "m_startButton");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is MissionSceneMain; }, 600));
		EngineLoop.Run(2);
	}

	// Waits for the clear panel, which the server's answer to the clear brings in and which pauses the mission, then lifts the pause.
	internal static void ClearPanel()
	{
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain.pause; }, 300));
		SystemManager.Instance.sceneMain.pause = false;
	}

	// A level 5 character's first mission (level "201": its scene holds a rescue rule, 2 rescues needed, 3 lost allowed), Mina helping.
	static Collect_Rescue_Rule RescueMission(string uid)
	{
		TownTests.InTown(uid, "Rescuer", 5);
		StartFromList(1, 1, "Mina");
		return Object.FindObjectOfType<Collect_Rescue_Rule>();
	}

	[Fact]
	public void RescueMissionClearsOnItsLastRescue()
	{
		Collect_Rescue_Rule rule = RescueMission("msn-clear");
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		Assert.Equal(MissionState.Running, rule.missionState);
		rule.IncRescueCount();
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		rule.IncRescueCount();
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);		// countdown, victory, then the clear panel
		Assert.True(EngineLoop.RunUntil(() => rules.missionSuccess == MissionRuleManager.MissionSuccessState.Dialog, 300));
		ClearPanel();
		Assert.Equal(MissionState.Success, rule.missionState);
		Assert.True(rules.isMissionEnd());
	}

	[Fact]
	public void AMissionStartedFromTheListWithAHelperSpendsStaminaAndItsClearOpensTheNext()
	{
		Collect_Rescue_Rule rule = RescueMission("msn-start");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-start"));
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.Equal("201", Application.loadedLevelName);
		Assert.Equal(30 - 5, user.selectedChar.stamina);
		Assert.Equal(30 - 5, ItemSession.Server(s => me.Chars[0].Stamina));
		Assert.Equal("Mina", user.charInfoSystem.friendsManager.GetSelectedFriend().nick);
		rule.IncRescueCount();
		rule.IncRescueCount();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => me.Chars[0].Missions[1]) == StageMissionState.Cleared; }, 1000));
		Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[2]));
	}

	// The helper list shows a recommended helper's stamina (-2, -3 in the list; -1, -2 to the server) as the login's Where answer gives it: a start with one charges that much.
	[Fact]
	public void ARecommendedHelpersStartCostsTheStaminaTheHelperListShows()
	{
		GameServer.Account me = ItemSession.Join("Rcmd");
		int mCode = ItemSession.Server(s => me.Chars[0].Missions.First(m => m.Value == StageMissionState.Open).Key), stamina = ItemSession.Server(s => me.Chars[0].Stamina);
		foreach ((int helper, int cost) in new[] { (-1, SystemConstants.Cost.rcmdFriendStamina), (-2, SystemConstants.Cost.uberRcmdFriendStamina) })
		{
			var start = ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = mCode, friend_cIdx = helper }));
			Assert.Equal(0, start.code);
			Assert.Equal(stamina -= cost, ((RecvMissionStartData[])start.data)[0].stamina);
		}
	}

	[Fact]
	public void RescueMissionFailsAtItsLimitAndShowsTheFailPanel()
	{
		Collect_Rescue_Rule rule = RescueMission("msn-fail");
		rule.IncDisableRescue();
		rule.IncDisableRescue();
		Assert.Equal(MissionState.Running, rule.missionState);
		rule.IncDisableRescue();
		Assert.Equal("MissionFailPanel", UIPanelManager.instance.CurrentPanel.name);
		Assert.True(SystemManager.Instance.sceneMain.pause);						// the fail panel pauses the mission
		rule.IncRescueCount();													// an ended mission counts no more rescues
		Assert.Equal(0, rule.rescueCount);
		SystemManager.Instance.sceneMain.pause = false;
		Assert.Equal(MissionState.Fail, rule.missionState);
	}

	[Fact]
	public void SuccessWaitsWhileThePlayerIsDeadAndRunsOnResurrection()
	{
		Collect_Rescue_Rule rule = RescueMission("msn-dead");
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		rule.IncRescueCount();
		PcInfo user = SystemManager.Instance.userInfo.user;
		CombatNotifyInfo hit = new CombatNotifyInfo();									// a hit as an attacker's agent delivers it
		hit.notifyType = CombatNotifyType.OnDamage;
		hit.damage = Mathf.CeilToInt(user.parameter.curHP);
		user.m_combatAgent.OnDamage(hit);
		EngineLoop.Run(2);
		Assert.False(user.alive);
		Assert.Equal(ActorStateID.DEAD, user.fsmAgent.GetCurState().ID);
		rule.IncRescueCount();
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);	// held back while dead
		SystemManager.Instance.DoResurrectPC();										// as the fail panel's resurrection does
		rules.RecheckMissionSuccess();
		Assert.True(user.alive);
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
	}
}
