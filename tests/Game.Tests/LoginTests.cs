using UnityEngine;
using Xunit;

// Log in — agreement, logo touch, login select, guest and developer sign-in at the game server, Kakao sign-in kept across launches, Facebook sign-in.
public class LoginTests
{
	const string Agreement = "UIManager/AgreementPanel/AgreementPanelController/", Select = "UIManager/LoginSelectPanel/LoginSelectPanel/";

	// The agreement's OK moves on only with both boxes ticked; then a tap on the logo, the login select's guest button, the game server's session.
	[Fact]
	public void GuestLoginAcceptsTheAgreementAndMovesOnToCharacterSelect()
	{
		AndroidMessageLayer.DeviceId = "login-guest";
		SystemManager manager = PlayerBoot.Boot();
		Player.Press(Agreement + "m_agreeBtns0");
		Player.Press(Agreement + "OKBtn");
		Assert.False(AgreementPanelController.Accepted);
		Player.Press(Agreement + "m_agreeBtns1");
		Player.Press(Agreement + "OKBtn");
		Assert.True(AgreementPanelController.Accepted);
		Player.Press("UIManager/LogoPanel/TouchBtn");
		Player.Press(Select + "m_guestBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Account account = state.AccountByUid("login-guest");
			Assert.Equal(account.UIdx, manager.userInfo.uIdx);
			Assert.Equal(account.SessionKey, manager.userInfo.sessionKey);
		}
	}

	// The Kakao bridge's stand-in (KakaoTalk) and the Facebook plug-in's (GameForge) sign in their local user, who logs in at the game server with
	// the SNS id and moves on to character select. The Kakao sign-in is kept: the next launch's logo tap alone logs in again.
	[Theory]
	[InlineData(ServiceType.KakaoTalk, "m_buttonGroupNormal")]
	[InlineData(ServiceType.GameForge, "m_buttonGroupGameForge")]
	public void SNSSignInLogsInWithTheSNSIdAndAKakaoSignInLastsToTheNextLaunch(ServiceType service, string group)
	{
		AndroidMessageLayer.DeviceId = "login-" + service;
		AndroidMessageLayer.KakaoUserId = 10001;
		for (int launch = 1; launch <= (service == ServiceType.KakaoTalk ? 2 : 1); launch++)
		{
			SystemManager manager = PlayerBoot.Boot();
			manager.serviceMgr.currentService = service;
			if (launch == 1 && service == ServiceType.KakaoTalk) Player.Agrees();		// GameForge's builds show none
			Player.Press("UIManager/LogoPanel/TouchBtn");
			if (launch == 1)
				Player.Press(Select + group + "/SNSLoginBtn");
			Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
			Assert.Equal(ItemSession.Server(s => s.AccountByUid("10001").SessionKey), manager.userInfo.sessionKey);
			KakaoManager kakao = manager.socialNetworkSystem.kakaoManager;		// the bridge's reply about its user, mapped through the JSON library
			if (service == ServiceType.KakaoTalk)
				Assert.Equal((10001L, "10001", "Hana", true), (kakao.userLongID, kakao.userID, kakao.localUser.nickname, kakao.localUser.verified));
		}
		if (service != ServiceType.GameForge) return;
		// The Facebook user's first character into town (the tutorial skipped): the info bar asks its portrait and hides the new town button below level 10;
		// the arena list the friends' bonus brings up asks its rows' portraits and closes.
		EngineLoop.Run(60);
		foreach (string ok in new[] { "DailyEventPanel/DailyEventController/OKBtn", "DailyEventRewardPanel/DailyEventRewardController/OKBtn" })
			Device.Press("UIManager/" + ok);		// the day's reward, unless the Kakao case took it on the same account
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Fabi");
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		Player.Press("UIManager/CharCreatePanel/CharCreateController/m_createBtn");
		Player.Press("GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns1");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		EngineLoop.Run(30);
		Assert.StartsWith("no control on screen", Device.Press("TownSceneMain/m_townInfoController/m_newTownBtn"));
		TownTests.FirstPopups();
		Assert.True(EngineLoop.RunUntil(() => !Device.Screen().Contains("m_spinnerPanel"), 60));	// no request left waiting
		Player.Press("TownSceneMain/m_townInfoController/ArenaBtn");		// the arena's friend rows show the friends' pictures, downloaded from the addresses their graph gives
		Assert.True(EngineLoop.RunUntil(() => { string seen = Device.Screen(); return seen.Contains("\"(Mina)\"  image 10002.png") && seen.Contains("\"(Joon)\"  image 10003.png"); }, 300), Device.Screen());
		Player.Press("UIManager/ArenaPanel/ArenaPanelController/CloseBtn");		// and the mission list's friends' progress, each by their picture
		Player.Press("TownSceneMain/m_townInfoController/MissionQuickBtn");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("MissionPage/Joon  SimpleSprite  image 10003.png"), 300), Device.Screen());
	}
}
