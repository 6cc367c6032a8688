using System.Reflection;
using UnityEngine;
using Xunit;

// Story dialogue and cinematics: a dialogue sequence loaded from its XML, shown line by line by the story panel as a state of the tutorial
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

	// Forest Path (mission 101): at the forest's edge the hero says its two lines in a balloon, one after the other, the stick held meanwhile;
	// Merchant Road (mission 206): the merchant calls for help in his balloon as the PC comes near.
	[Fact]
	public void ALevelsTalkTriggersShowTheirLinesInBalloons()
	{
		MissionTests.Play("talk-hero", 101);
		PcInfo pc = SystemManager.Instance.userInfo.user;
		for (int i = 0; i < 40 && SystemManager.Instance.PcControlEnable; i++)			// short pushes of the stick towards the forest's edge until the hero stops
		{
			Vector3 way = (new Vector3(2f, 0f, -6f) - pc.transform.position).normalized;
			Device.Drag(new Vector2(200f, 200f), new Vector2(200f + way.x * 100f, 200f + way.z * 100f), 3);
		}
		Assert.Contains("PC_1(Clone)'s TalkBaloon(Clone)/Bubble  UIStateToggleBtn state 0  \"숲은 위험해. 조심해.\"", Device.Screen());
		Assert.False(SystemManager.Instance.PcControlEnable);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("TalkBaloon(Clone)/Bubble  UIStateToggleBtn state 0  \"내가 길을 열겠어!\""), 300));
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.PcControlEnable, 300));
		MissionTests.Play("talk-merchant", 206);
		CombatTests.Walk(SystemManager.Instance.userInfo.user, new Vector3(5f, 0f, 2f), 0.8f);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("Merchant's TalkBaloon(Clone)/Bubble  UIStateToggleBtn state 0  \"도와주세요! 돼지들이 길을 막았어요!\""), 60), Device.Screen());
	}
}
