using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 18: rewards and events — daily event table and visits, review reward, Kakao message reward.
public class RewardTests
{
	[Fact]
	public void DailyRewardsComeFromTheServersAnswerAtLogin()
	{
		ItemSession.Join("Daily");
		DailyRewardXmlLoader daily = SystemManager.Instance.dailyRewardList;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return daily.dailyRewardOverriden; }, 3000));
		Assert.Equal(100, daily.GetDailyRewardData(1).leaf);
		Assert.Equal(new[] { 2001, 3 }, new[] { daily.GetDailyRewardData(2).items[0].itemCode, daily.GetDailyRewardData(2).items[0].quantity });
		Assert.Empty(daily.GetDailyRewardData(3).items);
		Assert.Equal(5, daily.GetDailyRewardData(3).caramel);
	}

	// The first login of a day on the server's clock shows that day's reward, paid on both sides; a second login that day does not.
	[Fact]
	public void DailyRewardShowsOnTheFirstLoginOfADayAndNotOnTheSecond()
	{
		GameServer.LocalGameServer server = GameServer.LocalGameServer.EnsureStarted();
		GameServer.Account me = ItemSession.Join("Visit");		// the day the account is made: visits count from the next
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.False(user.dailyRewardCheck);
		int Login() => ItemSession.Call<LoginSR>(Packet_id.Login, (sr, cb) => sr.RequestLogin(cb, new ReqLoginData { uid = me.Uid, snsImgURL = "" })).code;
		try
		{
			for (int day = 1; day <= 2; day++)
			{
				lock (server.State) server.ClockAhead += 24 * 3600;
				Assert.Equal(0, Login());
				Assert.Equal((true, day), (user.dailyRewardCheck, user.dailyRewardDay));
				Assert.Equal(0, Login());
				Assert.False(user.dailyRewardCheck);
			}
		}
		finally
		{
			lock (server.State) server.ClockAhead = 0;
		}
		Assert.Equal((600, 600, 5 + 3), ItemSession.Server(s => (me.Leaf, user.leaf, me.Items.Where(i => i.Code == 2001).Sum(i => i.Pcs))));	// day 1's 100 leaf, day 2's three 2001
	}

	// The review answer carries no balance, so the caramel comes as a token mail: both sides keep the same caramel until it is taken.
	[Fact]
	public void ReviewRewardIsMailedOnceAndThePromptStopsEitherWay()
	{
		UserInfoSystem user = TownTests.InTown("review-reward", "Revi");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("review-reward"));
		int caramel = user.caramel;
		SuggestReviewPanelController review = Object.FindObjectOfType<SuggestReviewPanelController>();
		LocalUserInfo local = SystemManager.Instance.localUserInfo.Info;
		for (int i = 0; i < 2; i++)
		{
			Assert.True(EngineLoop.RunUntil(() => review.IsOkToRequest, 300));
			local.lastReviewClientVer = string.Empty;
			review.CheckAndPopup();							// as the arena panel asks after a match
			TownTests.Press(review, "OKBtn");
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return local.lastReviewClientVer == "r88509_140221"; }, 3000));
			Assert.Equal((caramel, caramel), ItemSession.Server(s => (me.Caramel, user.caramel)));
		}
		RecvMailData[] mails = (RecvMailData[])ItemSession.Call<MailListSR>(Packet_id.MailList, (sr, cb) => sr.RequestMailList(cb)).data;
		RecvMailData reward = Assert.Single(mails, m => m.type == RecvMailType.Tokens);
		Assert.Equal(((int)RecvMailTokenType.Caramel, 3), (reward.code, reward.pcs));
		Assert.Equal(0, ItemSession.Call<MailReceiveItemSR>(Packet_id.MailItemRecv, (sr, cb) => sr.RequestMailReceiveItem(cb, reward.idx)).code);
		Assert.Equal(caramel + 3, ItemSession.Server(s => me.Caramel));
	}

	[Fact]
	public void MessageRewardMailsAnItemOncePerFriendAndMessage()
	{
		ItemSession.Join("MsgRwd");
		var first = ItemSession.Call<KakaoMessageRewardSR>(Packet_id.MessageReward, (sr, cb) => sr.RequestMsgReward(cb, 77, SNSMessageType.ArenaRankUp));
		Assert.Equal(0, first.code);
		RecvMessageReward reward = (RecvMessageReward)first.data;
		RecvMailData[] mails = (RecvMailData[])ItemSession.Call<MailListSR>(Packet_id.MailList, (sr, cb) => sr.RequestMailList(cb)).data;
		Assert.Contains(mails, m => m.code == reward.code && m.pcs == reward.pcs && m.type == RecvMailType.Item);
		Assert.NotEqual(0, ItemSession.Call<KakaoMessageRewardSR>(Packet_id.MessageReward, (sr, cb) => sr.RequestMsgReward(cb, 77, SNSMessageType.ArenaRankUp)).code);
		Assert.Equal(0, ItemSession.Call<KakaoMessageRewardSR>(Packet_id.MessageReward, (sr, cb) => sr.RequestMsgReward(cb, 77, SNSMessageType.EvolSuccess)).code);
	}
}
