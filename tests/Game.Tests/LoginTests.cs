using UnityEngine;
using Xunit;

// Job 2: log in — agreement, logo touch, login select, guest and developer sign-in at the game server, Kakao sign-in, cancelled Facebook sign-in.
public class LoginTests
{
	const string Agreement = "UIManager/AgreementPanel/AgreementPanelController/", Select = "UIManager/LoginSelectPanel/LoginSelectPanel/";

	// The agreement's OK moves on only with both boxes ticked; then a tap on the logo, the login select's guest button, the game server's session.
	[Fact]
	public void GuestLoginAcceptsTheAgreementAndMovesOnToCharacterSelect()
	{
		AndroidMessageLayer.DeviceId = "login-guest";
		AgreementPanelController.Accepted = false;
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

	// The Kakao bridge's stand-in signs in its local user, who logs in at the game server with the Kakao id and moves on to
	// character select; the Facebook plug-in's stand-in answers cancelled: no login request, no popup, the login scene stays.
	[Theory]
	[InlineData(ServiceType.KakaoTalk, "m_buttonGroupNormal")]
	[InlineData(ServiceType.GameForge, "m_buttonGroupGameForge")]
	public void SNSSignInLogsInWithTheSNSIdOrStaysWhenCancelled(ServiceType service, string group)
	{
		AgreementPanelController.Accepted = true;
		SystemManager manager = PlayerBoot.Boot();
		manager.serviceMgr.currentService = service;
		long before = manager.userInfo.sessionKey;
		Player.Press("UIManager/LogoPanel/TouchBtn");
		Player.Press(Select + group + "/SNSLoginBtn");
		EngineLoop.Run(60);
		Assert.False(GlobalUIManager.instance.MessageBox.isShown);
		if (service == ServiceType.KakaoTalk)
		{
			Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
			GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
			lock (state)
				Assert.Equal(state.AccountByUid(AndroidMessageLayer.KakaoUserId.ToString()).SessionKey, manager.userInfo.sessionKey);
			KakaoManager kakao = manager.socialNetworkSystem.kakaoManager;		// the bridge's reply about its user, mapped through the JSON library
			long id = AndroidMessageLayer.KakaoUserId;
			Assert.Equal((id, id.ToString(), "Kakao" + id, true), (kakao.userLongID, kakao.userID, kakao.localUser.nickname, kakao.localUser.verified));
			return;
		}
		Assert.IsType<LogoAndLoginSceneMain>(manager.sceneMain);
		Assert.Equal(before, manager.userInfo.sessionKey);
	}
}
