using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Rewards and events — daily event table and visits, review reward, Kakao message reward.
public class RewardTests
{
	// The login's Where answer fills the daily reward table. A new account's first login is day 1 of its visits: its reward shows at character select
	// (its OK, then the reward's OK), paid on both sides; a second login that day goes straight to the list.
	[Fact]
	public void DailyRewardShowsOnTheFirstLoginOfADayAndNotOnTheSecond()
	{
		const string Select = "UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn";
		CharacterTests.CharSelect("daily-visit");
		DailyRewardXmlLoader daily = SystemManager.Instance.dailyRewardList;
		Assert.True(daily.dailyRewardOverriden);
		Assert.Equal((100, 2001, 3, 5), (daily.GetDailyRewardData(1).leaf, daily.GetDailyRewardData(2).items[0].itemCode, daily.GetDailyRewardData(2).items[0].quantity, daily.GetDailyRewardData(3).caramel));
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Assert.Equal(1, SystemManager.Instance.userInfo.dailyRewardDay);
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains(Select), 300));
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("daily-visit"));
		Assert.Equal((600, 600), ItemSession.Server(s => (me.Leaf, SystemManager.Instance.userInfo.leaf)));	// day 1's 100 leaf
		CharacterTests.CharSelect("daily-visit");
		EngineLoop.Run(10);
		Assert.DoesNotContain("DailyEventPanel", Device.Screen());
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains(Select), 300));
	}

	// Back in town from an arena fight (lost, the result's OK), the arena list opens with the review prompt; its OK asks the reward, which comes as a token
	// mail (the answer carries no balance), the system's picture on its row: the mailbox's get pays it, the same caramel on both sides. The prompt is not asked again.
	[Fact]
	public void ReviewPromptAfterAnArenaFightMailsItsRewardOnce()
	{
		ArenaTests.ArenaFight("review-reward");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("review-reward"));
		UserInfoSystem user = SystemManager.Instance.userInfo;
		ArenaTests.Lose();
		Player.Press("UIManager/ArenaResultPanel/ArenaResultPanelController/OK");
		int caramel = user.caramel;
		Player.Press("UIManager/SuggestReviewPanel/SuggestReviewPanelController/OKBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => me.Mails.Any(m => m.Type == RecvMailType.Tokens)); }, 300));
		Assert.Equal((caramel, caramel), ItemSession.Server(s => (me.Caramel, user.caramel)));
		Player.Sees(9103);													// the thanks, OK; the list closed; the mailbox's reward row, get
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Player.Press("UIManager/ArenaPanel/ArenaPanelController/CloseBtn");
		MailListItem reward = MailTests.Mailbox().Single(r => r.uIdx <= 0);
		Assert.Matches(System.Text.RegularExpressions.Regex.Escape(Device.Path(reward.transform)) + "  .*image icon_ixtano_android_96x96\n", Device.Screen());	// the system's picture on its row
		MailTests.Press(reward, "m_getButton");
		Assert.Equal((caramel + 3, caramel + 3), ItemSession.Server(s => (me.Caramel, user.caramel)));
	}

	// A Kakao player's message to a Kakao friend who plays (the level-up's send, the friend's row, yes) goes out through the Kakao bridge; its reward is
	// shown by name and mailed.
	[Fact]
	public void AKakaoMessageToAFriendIsRewardedByMail()
	{
		long me = 740000000 + System.Environment.TickCount % 10000000;
		FriendTests.KakaoPlayer(me, "Sender", 5, a => a.Chars[0].Exp = GameServer.ServerState.ExpFor(6) - 10);
		GameServer.Account account = ItemSession.Server(s => s.AccountByUid(me.ToString()));
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");	// the friends' bonus levels the character up: the splash's Kakao button
		Player.Press("TownSceneMain/m_levelUpPanel/m_lvupPanel/m_snsButtons/m_sendMsgBtn");
		Player.Press("GlobalUIManager(Clone)/m_friendMessageCtrl/m_friendList/FriendMessageListItem(Clone)/m_sendBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		GameServer.Mail reward = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (reward = ItemSession.Server(s => account.Mails.FirstOrDefault(m => m.Name == "Reward"))) != null; }, 300));
		Assert.Equal((2001, 1), (reward.Code, reward.Pcs));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.transform.Find("m_msgText").GetComponent<SpriteText>().Text == "작은 물약을 얻었습니다.", 60));
	}
}
