using UnityEngine;
using Xunit;

// Job 2 (issue 5, network): a request through PacketDef → WWW → the game server's stand-in → Receive, and the connect-failed branch.
public class NetworkTests
{
	internal static T Packet<T>(Packet_id id) where T : PacketDef
	{
		PacketDef packet;
		Assert.True(SystemManager.Instance.networkSRMgr.GetPacket(id, out packet));
		return (T)packet;
	}

	// The start as far as the login scene, where the first request is sent.
	static SystemManager LoginScene()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is LogoAndLoginSceneMain && manager.networkSRMgr.IsOnline, 300));
		EngineLoop.Run(30);
		return manager;
	}

	[Fact]
	public void LoginRoundTripOpensASessionTheServerKnows()
	{
		SystemManager manager = LoginScene();
		LoginResult result = new LoginResult();
		int code = 1;
		bool done = false;
		ReqLoginData req = new ReqLoginData();
		req.uid = "net-roundtrip";
		Packet<LoginSR>(Packet_id.Login).RequestLogin((data, rc) => { result = (LoginResult)data; code = rc; done = true; }, req);
		Assert.True(EngineLoop.RunUntil(() => done, 600));

		Assert.Equal(0, code);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Account account = state.AccountByUid("net-roundtrip");
			Assert.Equal(account.UIdx, manager.userInfo.uIdx);
			Assert.Equal(account.SessionKey, manager.userInfo.sessionKey);
			Assert.Equal(account.Leaf, manager.userInfo.leaf);
		}
		Assert.Empty(result.data);
	}

	[Fact]
	public void ConnectFailedReachesTheCallbackWhenTheServerIsDown()
	{
		LoginScene();
		GameServer.LocalGameServer.EnsureStarted().Stop();
		try
		{
			object recv = null;
			int code = 0;
			ReqMakeCharData req = new ReqMakeCharData();
			req.nick = "Nobody";
			req.job = 1;
			Packet<CharCreateSR>(Packet_id.CharCreate).RequestCharCreate((data, rc) => { recv = data; code = rc; }, req);
			Assert.True(EngineLoop.RunUntil(() => code != 0, 600));
			Assert.Equal(PacketDef.c_resultCodeConnectFailed, code);
			Assert.Equal(PacketDef.c_resultCodeConnectFailed, recv);
		}
		finally
		{
			GameServer.LocalGameServer.EnsureStarted();
		}
	}
}
