using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 19: tutorial: sequences and bubble texts from their XML, input blocking, status to the server (the tutorial level and the first town state).
public class TutorialTests
{
	static SystemManager Loaded()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.tutorialSequenceList.loadState == XML_LOAD_STATE.LOADED
			&& manager.tutorialBubbleTextList.loadState == XML_LOAD_STATE.LOADED && GlobalUIManager.Exists, 600));
		return manager;
	}

	[Fact]
	public void TheFirstTownStateIsLoadedAsItsStepsInOrderWithItsBubbleText()
	{
		SystemManager manager = Loaded();
		TutorialSequence seq = manager.tutorialSequenceList.GetTutorialSequence(201);
		seq.ReadyForEnumeration();
		Assert.Equal("tut_01", ((TutorialDialog)seq.Next()).DialogID);
		Assert.Equal(MENU_TYPE.MissionList, ((TutorialNpcMenuLock)seq.Next()).MenuNotToLock);
		int set = ((TutorialBubbleText)seq.Next()).TextSet;
		Assert.Equal("Tap here to open the mission list.", manager.tutorialBubbleTextList.GetBubbleText(MENU_TYPE.MissionList, set));
		Assert.Equal("2-MissionList", ((TutorialUserDefined)seq.Next()).ID);
		Assert.Equal(TutorialSeqChunkType.UnlockNpcMenu, seq.Next().Type);
		Assert.Null(seq.Next());

		Assert.Null(manager.tutorialSequenceList.GetTutorialSequence(999));
		Assert.False(manager.tutorialBubbleTextList.CheckAlreadyAdded(MENU_TYPE.MailBox, 1));
		Assert.False(manager.tutorialManager.InTutorialMode);
	}

	[Fact]
	public void TheInputBlockerFramesTheTargetAndPointsTheArrowIn()
	{
		Loaded();
		TutorialInputBlockController blocker = GlobalUIManager.instance.TutorialInputBlocker;
		blocker.BlockAllOtherArea(new Bounds(Vector3.zero, new Vector3(4f, 2f, 0f)), InputBlockerArrowDirection.UpLeft);
		EngineLoop.Run(2);
		UIStateToggleBtn top = Field<UIStateToggleBtn>(blocker, "m_blockerTop");
		UIStateToggleBtn left = Field<UIStateToggleBtn>(blocker, "m_blockerLeft");
		Assert.Equal(1f, top.transform.position.y, 4);
		Assert.Equal(-2f, left.transform.position.x, 4);
		Assert.True(top.collider.enabled);
		Vector3 arrow = Field<UIStateToggleBtn>(blocker, "m_arrow").transform.position;
		Assert.Equal(1.6f, arrow.x, 4);
		Assert.Equal(-0.8f, arrow.y, 4);
		Assert.True(Field<XYScaleBouncing>(blocker, "m_arrowBouncing").Running);
		blocker.UnBlock();
		Assert.False(Field<XYScaleBouncing>(blocker, "m_arrowBouncing").Running);
	}

	// A new character's Start on the tutorial prompt plays the tutorial level: state 101's dialogue tapped through, 101 is committed and the level's rule sends
	// the player to town. The first town entry runs state 201: its dialogue tapped through, only the mission list NPC open, its first mission picked; 201 is committed and 202 runs.
	[Fact]
	public void TheTutorialLevelLeadsToTownWhoseFirstEntryRunsTheFirstStateAndCommitsIt()
	{
		UserInfoSystem user = CharacterTests.FirstCharacter("tut-town", "Tutti");
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		TutorialManager tutorial = SystemManager.Instance.tutorialManager;
		Assert.True(EngineLoop.RunUntil(() => tutorial.MajorState == 101, 300));
		Assert.Equal("Jalvizo_chapter4_tutorial", Application.loadedLevelName);
		UIStateToggleBtn box = Field<UIStateToggleBtn>(GlobalUIManager.instance.StoryDialoguePanel, "m_dialogueBox");
		EngineLoop.Run(5);
		box.Press();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return SystemManager.Instance.sceneMain is TownSceneMain; }, 900));
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "FriendBonusPanel"; }, 900));
		Assert.Equal(101, ItemSession.Server(s => s.Char(user.cIdx).Tut));
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");	// the friends' bonus box received and closed: the town's tutorial check follows
		Assert.True(EngineLoop.RunUntil(() => tutorial.MajorState == 201, 300));
		for (int i = 0; i < 2; i++) { EngineLoop.Run(5); box.Press(); }
		Assert.True(EngineLoop.RunUntil(() => tutorial.UserDefinedChunkID == "2-MissionList", 120));
		Assert.Equal(MENU_TYPE.MissionList, tutorial.availableNpcMenu);

		TownTests.Npc(MENU_TYPE.MissionList);
		MissionListPanelController missions = Object.FindObjectOfType<MissionListPanelController>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return Field<UIStateToggleBtn>(missions, "m_firstMissionBtn") != null; }, 600));
		Field<UIStateToggleBtn>(missions, "m_firstMissionBtn").Press();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return tutorial.MajorState == 202; }, 600));
		Assert.Equal(MENU_TYPE.None, tutorial.availableNpcMenu);
		Assert.Equal(201, user.tutorialStateFromServer);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)																// the commit stored, the wallet answered
			Assert.Equal((201, state.Account(user.uIdx).Caramel), (state.Char(user.cIdx).Tut, user.caramel));
	}

	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}
}
