using UnityEngine;
using Xunit;

// Options and language — the profile message saved at the server (user settings), unsubscribe, language select.
public class OptionTests
{
	[Fact]
	public void ProfileMessageIsSavedAtTheServer()
	{
		TownTests.InTown("option-profile", "Profi");
		TownTests.Press(null, "UserInfoBtn");							// the town's portrait: the profile panel
		InfoSettingPanelController info = Object.FindObjectOfType<InfoSettingPanelController>();
		EngineLoop.Run(1);
		info.transform.Find("m_message").GetComponent<UITextField>().Type("HelloTown");
		TownTests.Press(info, "OKBtn");
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		Assert.True(EngineLoop.RunUntil(() => { lock (state) return state.AccountByUid("option-profile").Msg == "HelloTown"; }, 300));
		Assert.Equal("HelloTown", SystemManager.Instance.userInfo.userMessage);
	}

	[Fact]
	public void UnsubscribeLeavesTheAccountAndReturnsToLogin()
	{
		TownTests.InTown("option-leave", "Leavy");
		int uIdx = SystemManager.Instance.userInfo.uIdx;
		OptionPanelController option = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		TownTests.Press(option, "Pages/Menu/AccountBtn");				// account page, unsubscribe, its confirm
		TownTests.Press(option, "Pages/Account/UnsubscribeBtn");
		TownTests.Press(null, "UnsubscribePanel/OKBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is LogoAndLoginSceneMain, 300));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.True(state.Account(uIdx).Left);
	}

	// The options' links, each opening its own page in the browser: an IxtaNo build's account page (imprint, policy, customer service), then the game page's five.
	[Fact]
	public void TheOptionsLinksOpenTheirPagesInTheBrowser()
	{
		FB.Logout(); FacebookAndroid.logout();		// a device of its own: no Facebook session of another test's device kept
		System.Environment.SetEnvironmentVariable("GAME_SERVICE", "IxtaNo");
		try { TownTests.InTown("option-links", "Linky", 10); } finally { System.Environment.SetEnvironmentVariable("GAME_SERVICE", null); }
		OptionPanelController option = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try
		{
			TownTests.Press(option, "Pages/Menu/AccountBtn");
			foreach (string link in new[] { "ImprintBtn", "PolicyBtn", "CustomerServiceBtn" }) TownTests.Press(option, "Pages/Account_IxtaNo/" + link);
			TownTests.Press(option, "CloseBtn");
			TownTests.Press(option, "Pages/Menu/GameBtn");
			foreach (string link in new[] { "NoticeBtn", "EventBtn", "GameInquiryBtn", "FansiteBtn", "FacebookBtn" }) TownTests.Press(option, "Pages/Game/" + link);
		}
		finally { System.Console.SetOut(console); }
		string[] opened = System.Array.FindAll(log.ToString().Split('\n'), line => line.StartsWith("OpenURL: "));
		Assert.Equal(8, opened.Length);
		Assert.Equal(7, new System.Collections.Generic.HashSet<string>(opened).Count);	// a guest's inquiry opens the customer service's page
	}

	// The language picked in the language select panel is current at once and is still current after a restart.
	[Fact]
	public void SelectedLanguageIsAppliedAndKeptForTheNextStart()
	{
		SystemManager manager = PlayerBoot.Boot();
		Player.Agrees();
		Player.Press("UIManager/LogoPanel/TouchBtn");
		TownTests.Press(Object.FindObjectOfType<LoginSelectPanel>(), "m_LanguageSelectBtn");	// the login's language button, the list's second language
		EngineLoop.Run(2);
		TownTests.Press(GlobalUIManager.instance.LanguageSelect.GetComponentsInChildren<LanguageListItem>()[1], "m_selectBtn");
		Assert.Equal(LOCALIZATION_CLIENT_TYPE.English, manager.multiLanguage.currentLanguage);
		Assert.Equal("_en", manager.multiLanguage.fileSuffix);
		Player.Press("GlobalUIManager(Clone)/LanguageChangedPanelCtrlerPanel/LanguageChangedPanelCtrler/OKBtn");	// the "language changed" popup, taken
		manager = PlayerBoot.Boot();
		EngineLoop.Run(1);
		Assert.Equal(LOCALIZATION_CLIENT_TYPE.English, manager.multiLanguage.currentLanguage);
	}

	// On the graphics and sound page, one step down on the BGM volume; closing the page keeps it for the next start.
	[Fact]
	public void BGMVolumeStepIsSavedWhenThePageCloses()
	{
		TownTests.InTown("option-bgm", "Bgmy");
		SystemManager manager = SystemManager.Instance;
		OptionPanelController option = TownTests.Open<OptionPanelController>("OptionBtn", "OptionPanel");
		UIPanelManager pages = option.transform.Find("Pages").GetComponent<UIPanelManager>();
		SoundOption sound = manager.optionManager.SoundOption;
		EngineLoop.Run(3);
		float before = sound.BGMVolume;
		TownTests.Press(option, "Pages/Menu/GraphicsAndSoundBtn");
		TownTests.Press(option, "Pages/GraphicsAndSound/BGMDecBtn");
		float expected = Mathf.Max(0, Mathf.RoundToInt(before * 10) - 1) / 10f;
		Assert.Equal(expected, sound.BGMVolume, 3);
		TownTests.Press(option, "CloseBtn");
		Assert.Equal(0, pages.CurrentPanel.index);
		manager = PlayerBoot.Boot();											// the next start reads it back
		EngineLoop.Run(1);
		Assert.Equal(expected, manager.optionManager.SoundOption.BGMVolume, 3);
	}
}
