using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 6: mission — started from the town's mission list with a helper; a rescue mission lost by play, its fail panel's buttons; success held back while dead.
public class MissionTests
{
	// From the town's mission list: the chapter's page, the stage, Start; in the helper select the row of the friend named (the random helper's when none), Start;
	// runs until the mission level is in.
	internal static void StartFromList(int chapter, int stage, string helper)
	{
		Stage(chapter, stage);
		Helper(helper);
	}

	// The town's mission list opened, the chapter's page, the stage, Start.
	internal static void Stage(int chapter, int stage)
	{
		MissionListPanelController list = TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
		for (int i = 0; i < 2; i++) TownTests.Press(list, "PrevChapter");
		for (int i = 1; i < chapter; i++) TownTests.Press(list, "NextChapter");
		list.transform.Find("m_missionList").GetComponentsInChildren<MissionInfo>()[stage - 1].CoverBtn.Press();
		TownTests.Press(list, "m_missionStartBtn");
	}

	// The helper select (after a mission's or a boss rush dungeon's start): the row of the friend named (the random helper's when none), Start; runs until the level is in.
	internal static void Helper(string nick)
	{
		Pick(nick, BaseFriendListPanel.c_cIdx_randomFriend);
		TownTests.Press(Object.FindObjectOfType<FriendMissionSelectListController>(), "m_startButton");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is MissionSceneMain && ((MissionSceneMain)SystemManager.Instance.sceneMain).ready; }, 600));
		EngineLoop.Run(2);
	}

	// In the helper select, the row of the friend named, or of the helper kind given (random, recommended, uber recommended) when none; returns the cost it shows.
	internal static string Pick(string nick, int kind)
	{
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "FriendMissionSelectPanel", 300));
		FriendMissionSelectListController helpers = Object.FindObjectOfType<FriendMissionSelectListController>();
		helpers.GetComponentsInChildren<UIListItemContainer>().Single(row => nick == null ? ((FriendIdPair)row.Data).cIdx == kind : ((FriendIdPair)row.Data).data.nick == nick).Press();
		return helpers.transform.Find("m_missionCost").GetComponent<UIStateToggleBtn>().Text;
	}

	// Waits for the clear panel, which the server's answer to the clear brings in and which pauses the mission, then lifts the pause.
	internal static void ClearPanel()
	{
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain.pause; }, 300));
		SystemManager.Instance.sceneMain.pause = false;
	}

	// A character's first mission (level "201": its scene holds a rescue rule, 2 rescues needed, 3 lost allowed) from the list: at level 1 with a level 1
	// friend of its own helping, or at the level given with the friend named.
	internal static GameServer.Account StartMission(string prefix, int level = 1, string helper = null)
	{
		TownTests.InTown("msn-" + prefix, "Rescuer", level, false, helper == null ? "Buddy" + prefix : null);
		StartFromList(1, 1, helper ?? "Buddy" + prefix);
		return ItemSession.Server(s => s.AccountByUid("msn-" + prefix));
	}

	[Fact]
	public void AMissionStartedFromTheListWithAHelperSpendsStaminaAndItsClearOpensTheNext()
	{
		GameServer.Account me = StartMission("Start", 5, "Mina");									// a level 5 character: Mina (level 5) may help
		Collect_Rescue_Rule rule = Object.FindObjectOfType<Collect_Rescue_Rule>();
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

	// The helper select lists the recommended helpers (level 20 and below) with the stamina SystemConstants gives them; a start with the
	// random helper loads another player's character by its job as the mission's helper and costs the mission's stamina on both sides.
	[Fact]
	public void TheHelperSelectShowsEachHelpersStaminaAndTheRandomHelperComesAsAnotherPlayersCharacter()
	{
		UserInfoSystem user = TownTests.InTown("msn-random", "Lonely", 1);
		Stage(1, 1);
		Assert.Equal("x" + SystemConstants.Cost.uberRcmdFriendStamina, Pick(null, BaseFriendListPanel.c_cIdx_uberRcmdFriend));
		Assert.Equal("x" + SystemConstants.Cost.rcmdFriendStamina, Pick(null, BaseFriendListPanel.c_cIdx_rcmdFriend));
		Helper(null);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("msn-random"));
		Assert.Equal((25, 25), (user.selectedChar.stamina, ItemSession.Server(s => me.Chars[0].Stamina)));
		FriendsManager friends = user.charInfoSystem.friendsManager;
		Friend helper = friends.GetSelectedFriend();
		GameServer.Character other = ItemSession.Server(s => s.Char(friends.selectFriend_cIdx));
		Assert.NotEqual(me.UIdx, other.UIdx);
		Assert.Equal((other.Nick, other.Job), (helper.nick, (int)helper.job));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FriendInfo>() != null, 60));	// its model, loaded by its job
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
		Player.Press("UIManager/MissionFailPanel/MissionFailController/m_resurrectBtn");	// the fail panel's resurrection, the first death's free through its tutorial
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return user.alive; }, 300));
		Assert.True(SystemManager.Instance.userInfo.tutorialDiedOnce);
		Assert.Equal(MissionRuleManager.MissionSuccessState.Free, rules.missionSuccess);
	}
}
