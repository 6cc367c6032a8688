using System.Linq;
using UnityEngine;
using Xunit;

// Characters — name input, create, list, select (town join), delete.
public class CharacterTests
{
	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	const string Create = "UIManager/CharCreatePanel/CharCreateController/";

	// The start on a device of its own as far as character select: the agreement, a tap on the logo, the guest button.
	internal static CharSelectPanel CharSelect(string device)
	{
		AndroidMessageLayer.DeviceId = device;
		SystemManager manager = PlayerBoot.Boot();
		if (!AgreementPanelController.Accepted) Player.Agrees();		// the device's first start
		Player.Press("UIManager/LogoPanel/TouchBtn");
		Player.Press("UIManager/LoginSelectPanel/LoginSelectPanel/m_guestBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
		return Object.FindObjectOfType<CharSelectPanel>();
	}

	// The new account's daily reward (day 1: its OK, the reward's OK), the list's create item, the name typed, the first job of the list created;
	// its town join selects it. A Kakao login's device is the Kakao bridge's user given.
	internal static UserInfoSystem FirstCharacter(string device, string nick, bool kakao = false)
	{
		if (kakao) TownTests.KakaoLogin(device); else CharSelect(device);
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", nick);
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		Player.Press(Create + "m_createBtn");
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.True(EngineLoop.RunUntil(() => user.selectedChar != null && user.selectedChar.nick == nick, 600));
		return user;
	}

	[Fact]
	public void FirstCharacterIsCreatedWithItsNameAndSelected()
	{
		UserInfoSystem user = FirstCharacter("char-first", "Hanul");

		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Character made = state.AccountByUid("char-first").Chars[0];
			Assert.Equal("Hanul", made.Nick);
			Assert.Equal(1, made.Job);
			Assert.Equal(made.CIdx, user.cIdx);
		}
		ClientLoginCharData listed;
		Assert.True(user.GetCharData(user.cIdx, out listed));
		Assert.Equal(2, Field<UIScrollList>(Object.FindObjectOfType<CharSelectPanel>(), "m_list").Count);
	}

	// A name another player has (the stand-in's Mina): its popup's OK brings the name input back, empty, and another name makes the character.
	[Fact]
	public void TakenNameBringsTheNameInputBackForAnother()
	{
		CharSelect("char-taken");
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Mina");
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		Player.Press(Create + "m_createBtn");
		Player.Sees(6001);
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("NameInputPanelCtrler/m_inputField  UITextField\n"), 60), Device.Screen());
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Tami");
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		Player.Press(Create + "m_createBtn");
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.True(EngineLoop.RunUntil(() => user.selectedChar != null && user.selectedChar.nick == "Tami", 600));
		Assert.Equal("Tami", ItemSession.Server(s => s.AccountByUid("char-taken").Chars.Single().Nick));
	}

	// An account with a Fighter (as Mina's): the create panel opens on the Fighter row, shown disabled; its Create is refused (the name in use, popup 6001),
	// and after the name again the Hunter row makes a Hunter.
	[Fact]
	public void AJobTheAccountHoldsIsRefusedAndAnotherMade()
	{
		ItemSession.Server(s => s.NewAccount("char-job", 0).AddChar(s, "Fita", 1, 5).Tut = 1006);
		CharSelect("char-job");
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		Assert.Contains(Create + "m_list/CharCreateListItem(Clone)/radio  UIRadioBtn True (disabled)", Device.Screen());
		Player.Press(Create + "m_createBtn");
		Player.Sees(6001);
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Fita");
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		Player.Press(Create + "m_list/CharCreateListItem(Clone)#2");
		Player.Press(Create + "m_createBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => s.AccountByUid("char-job").Chars.Count) == 2; }, 600));
		Assert.Equal(new[] { 1, 2 }, ItemSession.Server(s => s.AccountByUid("char-job").Chars.Select(c => c.Job).ToArray()));
	}

	// The tutorial prompt closed, back to the list, the character picked, the delete button, its popup's OK and the confirm typed as its line asks: the server and
	// the list keep none (the list only its create item), the screen shows its name nowhere and the join button refuses a tap.
	[Fact]
	public void DeletedCharacterLeavesTheServerAndTheList()
	{
		UserInfoSystem user = FirstCharacter("char-delete", "Delia");
		int first = user.cIdx;
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_closeBtn");
		Player.Press(Create + "BackBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/Delia");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_deleteBtn");
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("m_inputDesc  SpriteText  \"삭제하려면 \u20ac\u20ac\u20ac 를 입력하세요.\""), 60), Device.Screen());	// the line says what to type
		Player.Type("UIManager/CharDeleteConfirmPanel/CharDeleteConfirmPanelCtrler/m_inputField", "\u20ac\u20ac\u20ac");
		Player.Press("UIManager/CharDeleteConfirmPanel/CharDeleteConfirmPanelCtrler/OKBtn");
		ClientLoginCharData data;
		Assert.True(EngineLoop.RunUntil(() => !user.GetCharData(first, out data), 600));
		EngineLoop.Run(30);
		Assert.Equal(1, Field<UIScrollList>(Object.FindObjectOfType<CharSelectPanel>(), "m_list").Count);
		Assert.DoesNotContain("Delia", Device.Screen());											// its name label hidden (moved to the Invisible layer)
		Assert.Equal("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn is disabled: the tap does nothing", Device.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn"));
		lock (GameServer.LocalGameServer.EnsureStarted().State)
			Assert.Empty(GameServer.LocalGameServer.EnsureStarted().State.AccountByUid("char-delete").Chars);
	}

	// An IxtaNo build (no daily reward before its account has a name) takes GameForge's name limits: one letter brings popup 6006, two make the character.
	[Fact]
	public void AnIxtaNoNameWithinTheLimitsMakesTheCharacter()
	{
		FB.Logout(); FacebookAndroid.logout();		// a device of its own: no Facebook session of another test's device kept
		System.Environment.SetEnvironmentVariable("GAME_SERVICE", "IxtaNo");
		try { CharSelect("char-ixtano"); } finally { System.Environment.SetEnvironmentVariable("GAME_SERVICE", null); }
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		foreach (string nick in new[] { "A", "Al" })
		{
			if (nick == "Al") { Player.Sees(6006); Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0"); }
			Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", nick);
			Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		}
		Player.Press(Create + "m_createBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.userInfo.selectedChar != null && SystemManager.Instance.userInfo.selectedChar.nick == "Al", 600));
	}
}
