using UnityEngine;
using Xunit;

// Job 2: log in — agreement, logo touch, login select, guest and developer sign-in at the game server, Kakao sign-in, cancelled Facebook sign-in.
public class LoginTests
{
	static SystemManager LoginScene()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain && Object.FindObjectOfType<LoginSelectPanel>() != null, 300));
		EngineLoop.Run(30);
		return manager;
	}

	[Fact]
	public void GuestLoginAcceptsTheAgreementAndMovesOnToCharacterSelect()
	{
		AgreementPanelController.Accepted = false;
		SystemManager manager = LoginScene();
		AgreementPanelController agreement = Object.FindObjectOfType<AgreementPanelController>();
		agreement.SendMessage("OnAgree");
		Assert.False(AgreementPanelController.Accepted);					// both boxes must be ticked
		foreach (UIStateToggleBtn box in agreement.GetComponentsInChildren<UIStateToggleBtn>()) box.Press();
		agreement.SendMessage("OnAgree");
		Assert.True(AgreementPanelController.Accepted);
		Assert.Equal("LogoPanel", UIPanelManager.instance.CurrentPanel.name);
		((LogoAndLoginSceneMain)manager.sceneMain).OnLogoTouch();
		Assert.Equal("LoginSelectPanel", UIPanelManager.instance.CurrentPanel.name);

		Object.FindObjectOfType<LoginSelectPanel>().OnGuestLoginBtn();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Account account = state.AccountByUid(manager.PUODID);
			Assert.Equal(account.UIdx, manager.userInfo.uIdx);
			Assert.Equal(account.SessionKey, manager.userInfo.sessionKey);
		}
	}

	// The developer login panel (shown in the editor) signs in with the typed id and keeps it for the next start.
	[Fact]
	public void DevLoginSignsInWithTheTypedIdAndRemembersIt()
	{
		SystemManager manager = LoginScene();
		LoginPanel dev = Object.FindObjectOfType<LoginPanel>();
		UITextField email = (UITextField)typeof(LoginPanel).GetField("m_Email", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dev);
		email.Text = "dev@localhost";
		dev.OnSubmitBtn();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.Equal(state.AccountByUid("dev@localhost").SessionKey, manager.userInfo.sessionKey);
		Assert.Equal("dev@localhost", PlistReadWriter.GetDecodeString("email", string.Empty));
	}

	// The Kakao bridge's stand-in signs in its local user, who logs in at the game server with the Kakao id and moves on to
	// character select; the Facebook plug-in's stand-in answers cancelled: no login request, no popup, the login scene stays.
	[Theory]
	[InlineData(ServiceType.KakaoTalk)]
	[InlineData(ServiceType.GameForge)]
	public void SNSSignInLogsInWithTheSNSIdOrStaysWhenCancelled(ServiceType service)
	{
		SystemManager manager = LoginScene();
		manager.serviceMgr.currentService = service;
		long before = manager.userInfo.sessionKey;
		Object.FindObjectOfType<LoginSelectPanel>().SendMessage("OnFacebookLoginBtn");
		EngineLoop.Run(60);
		Assert.False(GlobalUIManager.instance.MessageBox.isShown);
		if (service == ServiceType.KakaoTalk)
		{
			Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
			GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
			lock (state)
				Assert.Equal(state.AccountByUid(AndroidMessageLayer.KakaoUserId.ToString()).SessionKey, manager.userInfo.sessionKey);
			return;
		}
		Assert.IsType<LogoAndLoginSceneMain>(manager.sceneMain);
		Assert.Equal(before, manager.userInfo.sessionKey);
	}
}
