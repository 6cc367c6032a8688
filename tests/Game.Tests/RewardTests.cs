using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 18: rewards and events — daily event table, review reward, Kakao message reward.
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

	[Fact]
	public void ReviewRewardIsPaidOnceAndThePromptStopsEitherWay()
	{
		TownTests.InTown("review-reward", "Revi");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("review-reward"));
		object state = GameServer.LocalGameServer.EnsureStarted().State;
		int caramel;
		lock (state) caramel = me.Caramel;
		SuggestReviewPanelController review = Object.FindObjectOfType<SuggestReviewPanelController>();
		LocalUserInfo local = SystemManager.Instance.localUserInfo.Info;
		for (int i = 0; i < 2; i++)
		{
			Assert.True(EngineLoop.RunUntil(() => review.IsOkToRequest, 300));
			local.lastReviewClientVer = string.Empty;
			review.CheckAndPopup();							// as the arena panel asks after a match
			TownTests.Press(review, "OKBtn");
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return local.lastReviewClientVer == "r88509_140221"; }, 3000));
			lock (state) Assert.Equal(caramel + 3, me.Caramel);
		}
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
