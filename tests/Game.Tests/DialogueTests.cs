using System.Reflection;
using UnityEngine;
using Xunit;

// Job 22: story dialogue and cinematics: a dialogue sequence loaded from its XML, found by id and shown line by line by the story panel; the cutscene camera slide.
public class DialogueTests
{
	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	[Fact]
	public void TheStoryPanelShowsADialogueLineByLineAndEnds()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.dialogueSequenceList.loadState == XML_LOAD_STATE.LOADED && GlobalUIManager.Exists, 600));
		StoryDialogPanelController panel = GlobalUIManager.instance.StoryDialoguePanel;
		UIStateToggleBtn box = Field<UIStateToggleBtn>(panel, "m_dialogueBox");
		SimpleSprite portrait = Field<SimpleSprite>(panel, "m_portrait");
		bool ended = false;

		panel.ShowDialogue(manager.dialogueSequenceList.GetDialogueSequence("tut_01"), () => ended = true);
		Assert.Equal("안내원", Field<SpriteText>(panel, "m_portraitName").Text);
		Assert.Equal("[#000000]마을에 온 것을 환영해요!\n시작해 볼까요?", box.Text);
		EngineLoop.Run(3);
		Assert.Equal((int)Layer.UI, portrait.gameObject.layer);

		box.Press();
		Assert.Equal("[#000000]여기를 눌러 미션 목록을 여세요.", box.Text);
		Assert.Equal((int)Layer.None, portrait.gameObject.layer);
		Assert.False(ended);
		box.Press();
		Assert.True(EngineLoop.RunUntil(() => ended, 60));
		Assert.False(panel.PanelActivated);
	}

	// A cutscene's camera slide, as ScenematicTrigger starts it on a mission level's main camera: linear, then the end callback after its delay.
	[Fact]
	public void TheCutsceneCameraSlidesThenCallsBackWithItsDestination()
	{
		EffectTests.Mission("Slide");
		BaseScenemaCamCtrler slide = Camera.main.GetComponent<BaseScenemaCamCtrler>();
		float ended = -1f;
		slide.RegistCB(dest => ended = dest);
		slide.SlideTo(0f, 1f, 1f, 0.5f);
		EngineLoop.Run(15);
		Assert.InRange(slide.percentage, 0.4f, 0.6f);
		EngineLoop.Run(20);
		Assert.Equal(1f, slide.percentage);
		Assert.Equal(-1f, ended);
		Assert.True(EngineLoop.RunUntil(() => ended == 1f, 30));
	}

	[Fact]
	public void AnUnknownIdFindsNothingAndATaggedLineKeepsItsColour()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.dialogueSequenceList.loadState == XML_LOAD_STATE.LOADED && GlobalUIManager.Exists, 600));
		DialogueSequence found;
		Assert.False(manager.dialogueSequenceList.GetDialogueSequence("TUT_01", out found));
		Assert.Null(found);

		DialogueSequence tagged = new DialogueSequence();
		tagged.AddText("[#ff0000]Run!");
		StoryDialogPanelController panel = GlobalUIManager.instance.StoryDialoguePanel;
		panel.ShowDialogue(tagged, null);
		Assert.Equal("[#ff0000]Run!", Field<UIStateToggleBtn>(panel, "m_dialogueBox").Text);
	}
}
