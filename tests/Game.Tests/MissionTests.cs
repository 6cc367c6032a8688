using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 6: mission — a rescue mission entered as its start takes the player there; lost by play, its fail panel's buttons; success held back while dead.
public class MissionTests
{
	// Into the first open mission with the first friend helping, as the mission list's start and its answer take the player there (the friend list's start, once on screen, takes this over).
	internal static GameServer.Account StartMission(string prefix)
	{
		GameServer.Account me = ItemSession.Join(prefix);
		int mCode = ItemSession.Server(s => me.Chars[0].Missions.First(m => m.Value == StageMissionState.Open).Key);
		int friend = ItemSession.Server(s => s.Account(me.Friends[0]).Chars[0].CIdx);
		var start = ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = mCode, friend_cIdx = friend }));
		Assert.Equal(0, start.code);
		RecvMissionStartData data = ((RecvMissionStartData[])start.data)[0];
		PacketDef pd;
		SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MissonStart, out pd);
		MissionStartSR parse = (MissionStartSR)pd;
		UserInfoSystem user = SystemManager.Instance.userInfo;									// as the mission list takes the answer: the mission, its log, the skills and the friend
		SceneController.Instance.m_select_mCode = mCode;
		user.Hero_logIdx = data.logIdx;
		user.charInfoSystem.skillInfoSystem.OnSkillDataReceive(parse.ParseSkillList(data.skillInfo));
		user.charInfoSystem.friendsManager.SetSelectedFriend(data, parse.ParseSkillList(data.fSkillInfo), parse.ParseEquipList(data.fEquipInfo));
		Application.LoadLevel("201");															// chapter 1, stage 1: the list names chapter 1's levels 2nn
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is MissionSceneMain && ((MissionSceneMain)SystemManager.Instance.sceneMain).ready, 300));
		return me;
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

	// The rescue mission lost by play: the player runs into sight of the rescuables and no further, their pigs beat all three (the limit), the fail panel
	// comes up and its town button reports the failure and goes back to town.
	[Fact]
	public void ARescueMissionIsLostWhenItsRescuablesFallAndTheFailPanelGoesBackToTown()
	{
		GameServer.Account me = StartMission("Lost");
		int mCode = SceneController.Instance.m_select_mCode;
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(14f, 0f, 0f), 1f);		// the rescuables (x 22) in sight: their pigs set on them
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MissionFailPanel", 1500));
		Assert.True(Object.FindObjectsOfType<SufferingNpcInfo>().All(r => !r.alive));
		Assert.True(SystemManager.Instance.sceneMain.pause);							// the fail panel pauses the mission
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_gotoTownBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain, 600));
		Assert.Equal(0, ItemSession.Server(s => me.Chars[0].LogIdx));					// the mission's log closed, not cleared
		Assert.Equal(StageMissionState.Open, ItemSession.Server(s => me.Chars[0].Missions[mCode]));
	}

	[Fact]
	public void SuccessWaitsWhileThePlayerIsDeadAndRunsOnResurrection()
	{
		StartMission("Dead");
		Collect_Rescue_Rule rule = Object.FindObjectOfType<Collect_Rescue_Rule>();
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
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_resurrectBtn");	// the fail panel's resurrection, paid on the server
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return user.alive; }, 300));
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
	}
}
