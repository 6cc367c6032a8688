using System.Reflection;
using UnityEngine;
using Xunit;

// Job 22: story dialogue and cinematics: a dialogue sequence loaded from its XML, shown line by line by the story panel as a state of the tutorial
// starts it; the camera's slide as a menu opens and closes.
public class DialogueTests
{
	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	// A character back from the tutorial level (state 101 on the server): its first town entry's state, 201, opens with dialogue tut_01, tapped
	// through line by line; its end hands on to the state's next step.
	[Fact]
	public void TheStoryPanelShowsATutorialDialogueLineByLineAndEnds()
	{
		int now = GameServer.LocalGameServer.EnsureStarted().Now;
		ItemSession.Server(s => { GameServer.Account a = s.NewAccount("story-town", now); a.LastVisitDay = now / 86400; return a.AddChar(s, "Storia", 1, 1).Tut = 101; });	// today's visit counted
		CharacterTests.CharSelect("story-town");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/Storia");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn");
		Player.Sees(8006);														// the tutorial to go on with: Start
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus", 1200);
		StoryDialogPanelController panel = GlobalUIManager.instance.StoryDialoguePanel;
		UIStateToggleBtn box = Field<UIStateToggleBtn>(panel, "m_dialogueBox");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\"[#000000]마을에 온 것을 환영해요!\\n시작해 볼까요?\""), 600), Device.Screen());
		Assert.Equal("안내원", Field<SpriteText>(panel, "m_portraitName").Text);
		EngineLoop.Run(5);
		Assert.Contains("\n  GlobalUIManager(Clone)/m_storyPanel/m_portrait  SimpleSprite  image NPC_lion\n", Device.Screen());	// the guide's portrait, then none
		Player.Press(box);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("\"[#000000]여기를 눌러 미션 목록을 여세요.\""), 60));
		Assert.DoesNotContain("m_storyPanel/m_portrait ", Device.Screen());
		EngineLoop.Run(5);
		Player.Press(box);
		Assert.True(EngineLoop.RunUntil(() => !panel.PanelActivated, 60));
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.tutorialManager.UserDefinedChunkID == "2-Access", 120));
	}

	// The bag's button: the main camera leaves the quarter view and slides to the PC over 0.5 s; the close slides back and hands the camera back.
	[Fact]
	public void AMenuSlidesTheCameraInAndBack()
	{
		TownTests.InTown("story-slide", "Slidy", 1);
		QuarterViewCamCtrler quarter = Camera.main.GetComponent<QuarterViewCamCtrler>();
		BaseScenemaCamCtrler slide = Camera.main.GetComponent<BaseScenemaCamCtrler>();
		Vector3 from = Camera.main.transform.position;
		TownTests.Press(null, "InvenQuickBtn");
		Assert.True(EngineLoop.RunUntil(() => slide.percentage > 0f, 30));
		Assert.False(quarter.enabled);
		EngineLoop.Run(7);
		Assert.InRange(slide.percentage, 0.4f, 0.65f);
		Assert.True(EngineLoop.RunUntil(() => slide.percentage == 1f, 10));
		Assert.True(Vector3.Distance(from, Camera.main.transform.position) > 0.5f);
		Player.Press("UIManager/InventoryPanel/InventoryCtrler/CloseBtn");
		Assert.True(EngineLoop.RunUntil(() => quarter.enabled, 90));
		Assert.True(Vector3.Distance(from, Camera.main.transform.position) < 1e-3f);
	}
}
