using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 16: friends — list, search, add / delete, detail and profile, bonus, invitations, random list, Kakao friends.
public class FriendTests
{
	static FriendsManager Friends { get { return SystemManager.Instance.userInfo.charInfoSystem.friendsManager; } }

	static UserFriendList[] Search(string name)
	{
		var found = ItemSession.Call<FriendSearchSR>(Packet_id.FriendSearch, (sr, cb) => sr.RequestFriendSearch(cb, name));
		Assert.Equal(0, found.code);
		return UserFriendList.BuildFromRecvPacket(((RecvFriendList[])found.data)[0], true);
	}

	// The town's friend NPC opens the friend list.
	static FriendListController OpenFriendList()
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
		row.Press();												// Mina's row, the unfollow button, yes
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

	[Fact]
	public void RandomListDetailAndProfileShowOtherPlayers()
	{
		GameServer.Account me = ItemSession.Join("FriendRnd");
		var random = ItemSession.Call<FriendRandomListSR>(Packet_id.FriendRandom, (sr, cb) => sr.RequestFriendRandomList(cb));
		UserFriendList[] others = UserFriendList.BuildFromRecvPacket(((RecvFriendList[])random.data)[0], true);
		Assert.DoesNotContain(others, u => u.uIdx == me.UIdx || me.Friends.Contains(u.uIdx));
		Assert.Empty(Search("NoSuchPlayerName"));

		int cIdx = Search("Joon").Single().cIdxList.First();
		var detail = ItemSession.Call<FriendDetailSR>(Packet_id.FriendDetail, (sr, cb) => sr.RequestFriendDetail(cb, cIdx));
		Assert.Equal(2, ((FriendProfileSkill[])detail.data).Length);
		var profile = ItemSession.Call<FriendProfileSR>(Packet_id.FriendProfile, (sr, cb) => sr.RequestFriendProfile(cb, new[] { cIdx }));
		Assert.Equal(cIdx, ((FriendProfileData)profile.data).fProfile.Single().cIdx);
	}

	// The mission helper list's random entry (sent as friend_cIdx 0): the answer names another player's character, which the mission's PC loads by its job.
	[Fact]
	public void RandomHelperComesAsAnotherPlayersCharacterTheMissionCanLoad()
	{
		ItemSession.Join("Helper");
		var start = ItemSession.Call<MissionStartSR>(Packet_id.MissonStart, (sr, cb) => sr.RequestMissionStart(cb, new ReqMissionStartData { mCode = 1, friend_cIdx = 0 }));
		Assert.Equal(0, start.code);
		RecvMissionStartData got = ((RecvMissionStartData[])start.data)[0];
		Assert.Equal((got.fName, got.fJob, got.fLevel), ItemSession.Server(s => (s.Char(got.fcIdx).Nick, s.Char(got.fcIdx).Job, s.Char(got.fcIdx).Level)));
		MissionStartSR sr = NetworkTests.Packet<MissionStartSR>(Packet_id.MissonStart);
		Friends.SetSelectedFriend(got, sr.ParseSkillList(got.fSkillInfo), sr.ParseEquipList(got.fEquipInfo));	// as the mission list's answer does
		Assert.True(Friends.CheckAndLoadSelectedFriend());
	}

	[Fact]
	public void FriendBonusExpIsPaidOnce()
	{
		ItemSession.Join("Bonus");
		var list = ItemSession.Call<FriendBonusListSR>(Packet_id.FriendBonusList, (sr, cb) => sr.RequestFriendBonus(cb));
		int bonus = ((RecvFriendBonusList[])list.data).Sum(b => b.fExp);
		Assert.True(bonus > 0);
		var exp = ItemSession.Call<FriendBonusExpSR>(Packet_id.FriendBonusExp, (sr, cb) => sr.RequestFriendExp(cb));
		Assert.Equal(bonus, ((RecvFriendBonusExp[])exp.data)[0].newExp);
		Assert.Empty((RecvFriendBonusList[])ItemSession.Call<FriendBonusListSR>(Packet_id.FriendBonusList, (sr, cb) => sr.RequestFriendBonus(cb)).data);
	}

	// A Kakao player's invite button: the Kakao friends not playing yet listed; one invited (the confirm popup's yes), the server counts the invitation,
	// the Kakao message goes out and its completion is rewarded by mail, once: the friend's button is off.
	[Fact]
	public void InvitationIsListedAndRewardedOnceWhenComplete()
	{
		long me = 710000000 + System.Environment.TickCount % 10000000;
		AndroidMessageLayer.KakaoFriends.Clear();
		AndroidMessageLayer.KakaoFriends.Add((9001, "Nine", false));
		TownTests.InTown(me.ToString(), "Inviter", 5, true);
		GameServer.Account account = ItemSession.Server(s => s.AccountByUid(me.ToString()));
		TownTests.Press(null, "m_InviteBtn");
		ArenaFriendListItem row = null;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return (row = Object.FindObjectOfType<ArenaFriendListItem>()) != null; }, 600));
		TownTests.Press(row, "m_inviteBtn");
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return ItemSession.Server(s => account.Rewarded.Contains("invite:9001")); }, 600));
		Assert.Equal(new[] { "9001" }, ItemSession.Server(s => account.Invited.ToArray()));
		Assert.Single(ItemSession.Server(s => account.Mails.Where(m => m.Name == "Reward" && m.Code == 2001 && m.Pcs == 3).ToArray()));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));	// the reward's notice, then the friend's button off
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.False(row.transform.Find("m_inviteBtn").GetComponent<UIButton>().controlIsEnabled);
		AndroidMessageLayer.KakaoFriends.Clear();
	}

	// Two Kakao accounts with a character each (a device's Kakao login, then its character): after the Kakao button's login the
	// bridge lists the other as an app friend, character select's town join links it, the town's friend list reaches FriendsManager
	// with it as a Kakao friend, and the friend list panel's Kakao tab lists it.
	[Fact]
	public void KakaoFriendWithAnAccountIsLinkedAtTownJoinAndReachesFriendsManager()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoginSelectPanel>() != null, 300));
		EngineLoop.Run(30);
		long me = 700000000 + System.Environment.TickCount % 100000000, pal = me + 1;
		foreach (long id in new[] { pal, me })
		{
			Assert.Equal(0, ItemSession.Call<LoginSR>(Packet_id.Login, (sr, cb) => sr.RequestLogin(cb, new ReqLoginData { uid = id.ToString(), userType = UserLoginType.Kakao, snsImgURL = "" })).code);
			Assert.Equal(0, ItemSession.Call<CharCreateSR>(Packet_id.CharCreate, (sr, cb) => sr.RequestCharCreate(cb, new ReqMakeCharData { nick = "K" + id, job = 2 })).code);
		}
		AndroidMessageLayer.KakaoUserId = me;
		AndroidMessageLayer.KakaoFriends.Clear();
		AndroidMessageLayer.KakaoFriends.Add((pal, "Pal", true));

		TownTests.Press(Object.FindObjectOfType<LoginSelectPanel>(), "m_buttonGroupNormal/SNSLoginBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain && manager.socialNetworkSystem.updateSNSFrndIsReady, 600));
		EngineLoop.Run(10);
		Assert.True(manager.socialNetworkSystem.snsManager.appFriends.Contain(pal));
		CharSelectPanel select = Object.FindObjectOfType<CharSelectPanel>();
		select.GetComponentInChildren<UIListItemContainer>().Press();		// the character, then join
		TownTests.Press(select, "m_joinBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.userInfo.selectedChar != null && manager.userInfo.selectedChar.nick == "K" + me, 600));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns1");		// the tutorial prompt: skip
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		int palUIdx;
		lock (state) palUIdx = state.AccountByUid(pal.ToString()).UIdx;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return manager.sceneMain is TownSceneMain && ((TownSceneMain)manager.sceneMain).ready && Friends.HasAccount(palUIdx); }, 600));
		Assert.Equal(AccountType.Kakao, Friends.GetAccount(palUIdx).accountType);
		Assert.Equal(pal, Friends.GetAccount(palUIdx).FacebookID);

		// The town's friend NPC opens the friend list; its Kakao tab lists the friend's character alone.
		FriendListController panel = OpenFriendList();
		Assert.Equal(3, panel.GetComponentsInChildren<FriendListItem>().Length);		// Pal and the two friends every account starts with
		TownTests.Press(panel, "FacebookFriendsBtn");
		EngineLoop.Run(2);
		FriendListItem row = Assert.Single(panel.GetComponentsInChildren<FriendListItem>());
		Assert.Equal("K" + pal + " (Hunter)", row.transform.Find("m_nameText").GetComponent<SpriteText>().Text);
		Assert.Equal(AccountType.Kakao, ((FriendIdPair)row.GetComponent<UIListItemContainer>().Data).data.m_accountType);
		AndroidMessageLayer.KakaoFriends.Clear();
	}
}
