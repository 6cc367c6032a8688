using UnityEngine;
using Xunit;

// Network: a request through PacketDef → WWW → the game server's stand-in → Receive (every panel's, the guest login's first), and the connect-failed branch.
public class NetworkTests
{
	// The character create's request with the server down: its connect-failed answer reaches the create panel, which shows the no-connection popup; nothing is made.
	[Fact]
	public void ConnectFailedReachesThePanelWhenTheServerIsDown()
	{
		CharacterTests.CharSelect("net-down");
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)");
		Player.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Nobody");
		Player.Press("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn");
		EngineLoop.Run(30);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("net-down"));
		GameServer.LocalGameServer.EnsureStarted().Stop();
		try
		{
			Player.Press("UIManager/CharCreatePanel/CharCreateController/m_createBtn");
			Player.Sees(5003);
		}
		finally
		{
			GameServer.LocalGameServer.EnsureStarted();
		}
		Assert.Empty(me.Chars);											// the stopped server's account (a new start holds a new state)
	}
}
