using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 6: mission — a rescue mission loaded with the objects its scene holds; its rule's win and lose branches through MissionRuleManager.
public class MissionTests
{
	// Loads mission level "205" (its scene holds a rescue rule: 2 rescues needed, 3 lost allowed) as the level load does; joins the game with a new character first unless already in.
	static Collect_Rescue_Rule RescueMission(bool join = true)
	{
		if (join)
			ItemSession.Join("Rescue");
		Application.LoadLevel("205");
		EngineLoop.Run(2);
		return Object.FindObjectOfType<Collect_Rescue_Rule>();
	}

	[Fact]
	public void RescueMissionClearsOnItsLastRescue()
	{
		Collect_Rescue_Rule rule = RescueMission();
		MissionRuleManager rules = SystemManager.Instance.missionSceneMain.m_RuleMgr;
		Assert.Equal(MissionState.Running, rule.missionState);
		rule.IncRescueCount();
		Assert.Equal(MissionRuleManager.MissionSuccessState.None, rules.missionSuccess);
		rule.IncRescueCount();
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);		// countdown, victory, then the clear panel
		Assert.True(EngineLoop.RunUntil(() => rules.missionSuccess == MissionRuleManager.MissionSuccessState.Dialog, 300));
		Assert.Equal(MissionState.Success, rule.missionState);
		Assert.True(rules.isMissionEnd());
	}

	[Fact]
	public void AStartedMissionClearedIsReportedAndOpensTheNext()
	{
		GameServer.Account me = ItemSession.Join("Msn");
		int mCode = ItemSession.Server(s => me.Chars[0].Missions.First(m => m.Value == StageMissionState.Open).Key);
		var start = ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = mCode }));
		Assert.Equal(0, start.code);
		SceneController.Instance.m_select_mCode = mCode;											// as the mission list's start button and its answer
		SystemManager.Instance.userInfo.Hero_logIdx = ((RecvMissionStartData[])start.data)[0].logIdx;
		Collect_Rescue_Rule rule = RescueMission(false);
		rule.IncRescueCount();
		rule.IncRescueCount();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => me.Chars[0].Missions[mCode]) == StageMissionState.Cleared; }, 1000));
		Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[mCode + 1]));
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
		Collect_Rescue_Rule rule = RescueMission();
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
		Collect_Rescue_Rule rule = RescueMission();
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
