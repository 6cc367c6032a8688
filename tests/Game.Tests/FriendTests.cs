using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Friends — list, search, add / delete, detail and profile, bonus, invitations, random list, Kakao friends.
public class FriendTests
{
	static FriendsManager Friends { get { return SystemManager.Instance.userInfo.charInfoSystem.friendsManager; } }

	// A Kakao player in town (the Kakao button's login, a character of the level given): its Kakao friends who play are the seeded players Mina and
	// Joon (accounts of their Kakao ids); returns Mina's account.
	internal static GameServer.Account KakaoPlayer(long uid, string nick, int level, System.Action<GameServer.Account> before = null)
	{
		TownTests.InTown(uid.ToString(), nick, level, true, before: before);
		return ItemSession.Server(s => s.AccountByUid("10002"));
	}

	// The town's friend NPC opens the friend list.
	internal static FriendListController OpenFriendList()
	{
		TownTests.Npc(MENU_TYPE.FriendList);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "FriendsPanel"; }, 600));
		EngineLoop.Run(5);
		return Object.FindObjectOfType<FriendListController>();
	}

	// Yes on the message box's prompt, then frames until the server's answer is in.
	static void Yes(System.Func<bool> done)
	{
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return done(); }, 300));
		EngineLoop.Run(5);
	}

	// The town's friends reach FriendsManager; the list's unfollow, then the search's follow change them at the server, and the
	// search's character info shows the friend's profile.
	[Fact]
	public void ServerFriendsReachFriendsManagerAndFollowAndUnfollowChangeThem()
	{
		TownTests.InTown("friend-follow", "Frieda");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("friend-follow"));
		int mina = ItemSession.Server(s => s.Accounts.Single(a => a.Name == "Mina").UIdx);
		Assert.True(EngineLoop.RunUntil(() => Friends.HasAccount(mina), 300));
		Assert.Equal(2, Friends.UserIdxList.Length);
		Friend friend;
		Assert.True(Friends.GetFriend(Friends.GetAccount(mina).cIdxList.First(), out friend));
		Assert.Equal(5, friend.level);

		FriendListController list = OpenFriendList();
		UIListItemContainer row = list.GetComponentsInChildren<UIListItemContainer>().Single(r => ((FriendIdPair)r.Data).data.m_uIdx == mina);
		Player.Press(row);												// Mina's row, the unfollow button, yes
		TownTests.Press(list, "m_unfollowBtn");
		Yes(() => !ItemSession.Server(s => me.Friends.Contains(mina)));
		Assert.False(Friends.HasAccount(mina));

		TownTests.Press(list, "SearchBtn");							// the search: Mina's name, her account's follow button, yes
		FriendSearchController search = Object.FindObjectOfType<FriendSearchController>();
		Assert.True(EngineLoop.RunUntil(() => search.PanelActivated, 60));
		search.transform.Find("m_searchText").GetComponent<UITextField>().Type("Mina");
		TownTests.Press(search, "SearchBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return search.GetComponentInChildren<FriendSearchAccountItem>() != null; }, 300));
		TownTests.Press(search.GetComponentInChildren<FriendSearchAccountItem>(), "m_followBtn");
		Yes(() => ItemSession.Server(s => me.Friends.Contains(mina)));
		Assert.True(Friends.GetAccount(mina).FollowedByCurrentUser);

		TownTests.Press(search.GetComponentInChildren<FriendSearchCharacterItem>(), "m_infoBtn");	// her character's info: profile and skills
		SearchFriendInfoController info = Object.FindObjectOfType<SearchFriendInfoController>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return info.PanelActivated; }, 300));
		Assert.Equal("Mina", info.transform.Find("m_friendName").GetComponent<SpriteText>().Text);
		TownTests.Press(info, "m_closeBtn");							// back to the search
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "FriendSearchPanel", 60));
	}

	// The friend list's info of Mina, then of Joon, shows each one's learned skills (the strike and their job's first two); the list goes on after: Mina unfollowed.
	[Fact]
	public void FriendsProfilesShowTheirLearnedSkillsAndTheListGoesOn()
	{
		TownTests.InTown("friend-profile", "Profo", 5);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("friend-profile"));
		FriendListController list = OpenFriendList();
		foreach (string nick in new[] { "Mina", "Joon" })
		{
			Player.Press(list.GetComponentsInChildren<UIListItemContainer>().Single(r => ((FriendIdPair)r.Data).data.nick == nick));
			TownTests.Press(list, "InfoBtn");
			SearchFriendInfoController info = Object.FindObjectOfType<SearchFriendInfoController>();
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return info.PanelActivated; }, 300));
			Assert.Equal(nick, info.transform.Find("m_friendName").GetComponent<SpriteText>().Text);
			string[] shown = Device.Screen().Split('\n').Where(l => l.Contains("/Skills/Slot") && l.Contains("image")).Select(l => l.Trim().Split(' ').Last()).ToArray();
			Assert.Equal(nick == "Mina" ? new[] { "skill_101", "skill_1101", "skill_1102" } : new[] { "skill_101", "skill_2101", "skill_2102" }, shown);
			EngineLoop.Run(30);											// the list's hand-over done, its close
			TownTests.Press(info, "m_closeBtn");
			Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel.name == "FriendsPanel" && list.GetComponentInChildren<UIListItemContainer>() != null; }, 300));
		}
		int mina = ItemSession.Server(s => s.AccountByUid("10002").UIdx);
		Player.Press(list.GetComponentsInChildren<UIListItemContainer>().Single(r => ((FriendIdPair)r.Data).data.m_uIdx == mina));
		TownTests.Press(list, "m_unfollowBtn");
		Yes(() => !ItemSession.Server(s => me.Friends.Contains(mina)));
	}

	// The friend list's random tab lists other players, none of them the player's friends; a row's info shows that player's character, its skills' levels.
	[Fact]
	public void TheRandomTabListsOtherPlayersAndARowsInfoShowsTheirCharacter()
	{
		ItemSession.Server(s => s.NewAccount("friend-rnd-other", 0).AddChar(s, "Rando", 3, 4));		// another player of its own
		TownTests.InTown("friend-rnd", "Seeker", 5);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("friend-rnd"));
		FriendListController list = OpenFriendList();
		TownTests.Press(list, "RandomFriendsBtn");
		Assert.True(EngineLoop.RunUntil(() =>											// the rows once the tab's list is in: Rando's, no friend's, not the player's
		{
			Thread.Sleep(1);
			Friend[] rows = list.GetComponentsInChildren<UIListItemContainer>().Select(r => ((FriendIdPair)r.Data).data).ToArray();
			return rows.Any(f => f.nick == "Rando") && !rows.Any(f => f.m_uIdx == me.UIdx || me.Friends.Contains(f.m_uIdx));
		}, 300));
		Player.Press(list.GetComponentsInChildren<UIListItemContainer>().Single(r => ((FriendIdPair)r.Data).data.nick == "Rando"));
		TownTests.Press(list, "InfoBtn");
		SearchFriendInfoController info = Object.FindObjectOfType<SearchFriendInfoController>();
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return info.PanelActivated; }, 300));
		Assert.Equal(("Rando", "Lv.4"), (info.transform.Find("m_friendName").GetComponent<SpriteText>().Text, info.transform.Find("m_charLevel").GetComponent<SpriteText>().Text));
		Assert.Equal(new[] { "Lv.1", "Lv.0" }, new[] { 0, 1 }.Select(i => info.transform.Find("Skills/Slot" + i).GetComponent<UIIconSlot>().Text));
	}

	// The town's friend bonus box: its receive pays the friends' exp on both sides, once.
	[Fact]
	public void FriendBonusExpIsPaidOnce()
	{
		UserInfoSystem user = TownTests.InTown("friend-bonus", "Bonny", 5);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("friend-bonus"));
		PcParameter stats = (PcParameter)user.user.parameter;
		int exp = stats.exp, bonus = ItemSession.Server(s => me.FriendBonus.Sum(b => b[1]));
		Assert.True(bonus > 0);
		Player.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return stats.exp == exp + bonus; }, 300));
		Assert.Equal((exp + bonus, 0), ItemSession.Server(s => (me.Chars[0].Exp - GameServer.ServerState.ExpFor(5), me.FriendBonus.Count)));	// the exp within level 5
	}

	// A Kakao player's invite button: the Kakao friends not playing yet listed; one invited (the confirm popup's yes), the server counts the invitation,
	// the Kakao message goes out and its completion is rewarded by mail, once: the friend's button is off.
	[Fact]
	public void InvitationIsListedAndRewardedOnceWhenComplete()
	{
		long me = 710000000 + System.Environment.TickCount % 10000000;
		TownTests.InTown(me.ToString(), "Inviter", 5, true);
		GameServer.Account account = ItemSession.Server(s => s.AccountByUid(me.ToString()));
		TownTests.Press(null, "m_InviteBtn");
		ArenaFriendListItem row = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (row = Object.FindObjectOfType<ArenaFriendListItem>()) != null; }, 600));
		TownTests.Press(row, "m_inviteBtn");
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => account.Rewarded.Count) == 1; }, 600));
		string invited = Assert.Single(ItemSession.Server(s => account.Invited.ToArray()));	// one of the Kakao friends who don't play
		Assert.Contains(long.Parse(invited), new long[] { 10001, 10004, 10005 });
		Assert.Equal("invite:" + invited, ItemSession.Server(s => account.Rewarded[0]));
		Assert.Single(ItemSession.Server(s => account.Mails.Where(m => m.Name == "Reward" && m.Code == 2001 && m.Pcs == 3).ToArray()));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));	// the reward's notice, then the friend's button off
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.False(row.transform.Find("m_inviteBtn").GetComponent<UIButton>().controlIsEnabled);
	}

	// A Kakao player whose Kakao friends Mina and Joon play too: after the Kakao button's login the bridge lists them as app friends, character select's
	// town join links them, the town's friend list reaches FriendsManager with them as Kakao friends, and the friend list panel's Kakao tab lists them.
	[Fact]
	public void KakaoFriendWithAnAccountIsLinkedAtTownJoinAndReachesFriendsManager()
	{
		long me = 700000000 + System.Environment.TickCount % 100000000;
		int mina = KakaoPlayer(me, "K" + me, 5).UIdx;
		SystemManager manager = SystemManager.Instance;
		Assert.True(manager.socialNetworkSystem.snsManager.appFriends.Contain(10002));
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return Friends.HasAccount(mina) && Friends.GetAccount(mina).accountType == AccountType.Kakao; }, 600));
		Assert.Equal(10002, Friends.GetAccount(mina).FacebookID);

		// The town's friend NPC opens the friend list; its Kakao tab lists the two Kakao friends' characters.
		FriendListController panel = OpenFriendList();
		TownTests.Press(panel, "FacebookFriendsBtn");
		EngineLoop.Run(2);
		FriendListItem[] rows = panel.GetComponentsInChildren<FriendListItem>();
		Assert.Equal(new[] { "Joon (헌터)", "Mina (파이터)" }, rows.Select(r => r.transform.Find("m_nameText").GetComponent<SpriteText>().Text).OrderBy(n => n));
		Assert.All(rows, row => Assert.Equal(AccountType.Kakao, ((FriendIdPair)row.GetComponent<UIListItemContainer>().Data).data.m_accountType));
	}
}
