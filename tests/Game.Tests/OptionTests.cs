using UnityEngine;
using Xunit;

// Job 20: options and language — the profile message saved at the server (user settings), unsubscribe, language select.
public class OptionTests
{
	// A panel's controller as the scene holds it: a child of its UIPanel.
	internal static T Panel<T>(string name) where T : Component
	{
		GameObject panel = new GameObject(name, typeof(UIPanel));
		GameObject ctrl = new GameObject(typeof(T).Name);
		ctrl.transform.parent = panel.transform;
		return ctrl.AddComponent<T>();
	}

	[Fact]
	public void ProfileMessageIsSavedAtTheServer()
	{
		CharacterTests.CharSelect("option-profile");
		InfoSettingPanelController info = Panel<InfoSettingPanelController>("InfoSettingPanel");
		UITextField message = new GameObject("Message").AddComponent<UITextField>();
		PlayerBoot.Set(info, "m_message", message);
		PlayerBoot.Set(info, "m_picToPublic", new GameObject("PicToPublic").AddComponent<UIStateToggleBtn>());
		EngineLoop.Run(1);
		message.Text = "hello town";
		info.SendMessage("OnOKBtn");
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		Assert.True(EngineLoop.RunUntil(() => { lock (state) return state.AccountByUid("option-profile").Msg == "hello town"; }, 300));
		Assert.Equal("hello town", SystemManager.Instance.userInfo.userMessage);
	}

	[Fact]
	public void UnsubscribeLeavesTheAccountAndReturnsToLogin()
	{
		CharacterTests.CharSelect("option-leave");
		int uIdx = SystemManager.Instance.userInfo.uIdx;
		OptionPanelController option = Panel<OptionPanelController>("OptionPanel");
		EngineLoop.Run(1);
		option.SendMessage("OnUnsubscribeConfirmed");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is LogoAndLoginSceneMain, 300));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.True(state.Account(uIdx).Left);
	}

	// The language picked in the language select panel is current at once and is still current after a restart.
	[Fact]
	public void SelectedLanguageIsAppliedAndKeptForTheNextStart()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain, 300));
		LOCALIZATION_CLIENT_TYPE before = manager.multiLanguage.currentLanguage;
		try
		{
			GlobalUIManager.instance.LanguageSelect.SendMessage("OnLanguageSelect", LOCALIZATION_CLIENT_TYPE.English);
			Assert.Equal(LOCALIZATION_CLIENT_TYPE.English, manager.multiLanguage.currentLanguage);
			Assert.Equal("_en", manager.multiLanguage.fileSuffix);
			manager = PlayerBoot.Boot();
			EngineLoop.Run(1);
			Assert.Equal(LOCALIZATION_CLIENT_TYPE.English, manager.multiLanguage.currentLanguage);
		}
		finally
		{
			manager.multiLanguage.ChangeLanguage(before);
		}
	}

	// On the graphics and sound page, one step down on the BGM volume; closing the page keeps it for the next start.
	[Fact]
	public void BGMVolumeStepIsSavedWhenThePageCloses()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain, 300));
		OptionPanelController option = Panel<OptionPanelController>("OptionPanel");
		UIPanelManager pages = new GameObject("Pages").AddComponent<UIPanelManager>();
		new GameObject("Menu", typeof(UIPanel)).transform.parent = pages.transform;
		new GameObject("GraphicsAndSound", typeof(UIPanel)).transform.parent = pages.transform;
		PlayerBoot.Set(option, "m_pageManager", pages);
		PlayerBoot.Set(option, "m_radioTextureOption", new[] { new GameObject("Low").AddComponent<UIRadioBtn>(), new GameObject("Mid").AddComponent<UIRadioBtn>(), new GameObject("High").AddComponent<UIRadioBtn>() });
		PlayerBoot.Set(option, "m_sliderSFXVolume", new GameObject("SFX").AddComponent<UISlider>());
		PlayerBoot.Set(option, "m_sliderBGMVolune", new GameObject("BGM").AddComponent<UISlider>());
		SoundOption sound = manager.optionManager.SoundOption;
		EngineLoop.Run(3);
		float before = sound.BGMVolume;
		try
		{
			option.OnGraphicsAndSoundOptionButton();
			option.OnDecBGMVolume();
			float expected = Mathf.Max(0, Mathf.RoundToInt(before * 10) - 1) / 10f;
			Assert.Equal(expected, sound.BGMVolume, 3);
			option.OnCloseButton();
			Assert.Equal(0, pages.CurrentPanel.index);
			OptionManager saved = new OptionManager();
			saved.Load();
			Assert.Equal(expected, saved.SoundOption.BGMVolume, 3);
		}
		finally
		{
			sound.BGMVolume = before;
			manager.optionManager.Save();
		}
	}
}
