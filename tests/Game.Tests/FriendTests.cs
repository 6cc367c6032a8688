using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Job 16: friends — list, search, add / delete, detail and profile, bonus, invitations, random list, Kakao friends.
public class FriendTests
{
	static FriendsManager Friends { get { return SystemManager.Instance.userInfo.charInfoSystem.friendsManager; } }

	// As TownSceneMain does on joining: the server's friend list handed to FriendsManager.
	static void LoadFriendList()
	{
		var list = ItemSession.Call<FriendListSR>(Packet_id.FriendList, (sr, cb) => sr.RequestFriendList(cb));
		Friends.OnReceiveFriendList(list.data, list.code);
	}

	static UserFriendList[] Search(string name)
	{
		var found = ItemSession.Call<FriendSearchSR>(Packet_id.FriendSearch, (sr, cb) => sr.RequestFriendSearch(cb, name));
		Assert.Equal(0, found.code);
		return UserFriendList.BuildFromRecvPacket(((RecvFriendList[])found.data)[0], true);
	}

	static int AddDelete(ReqFriendAddDeleteType type, int uIdx)
	{
		return ItemSession.Call<FriendAddDeleteSR>(Packet_id.FriendAddDelete, (sr, cb) => sr.RequestFriendAdd(cb, type, uIdx)).code;
	}

	[Fact]
	public void ServerFriendsReachFriendsManagerAndFollowAndUnfollowChangeThem()
	{
		ItemSession.Join("Friend");
		LoadFriendList();
		UserFriendList mina = Search("Mina").Single(u => u.UserNickname == "Mina");
		Assert.True(mina.FollowedByCurrentUser);
		Friend friend;
		Assert.True(Friends.GetFriend(mina.cIdxList.First(), out friend));
		Assert.Equal(5, friend.level);
		Assert.Equal(2, Friends.UserIdxList.Length);

		Assert.Equal(0, AddDelete(ReqFriendAddDeleteType.Delete, mina.uIdx));
		Friends.GetAccount(mina.uIdx).UnFollowLocal();
		Assert.False(mina.FollowedByCurrentUser);
		Assert.NotEqual(0, AddDelete(ReqFriendAddDeleteType.Delete, mina.uIdx));
		LoadFriendList();
		Assert.False(Friends.HasAccount(mina.uIdx));

		Assert.Equal(0, AddDelete(ReqFriendAddDeleteType.Add, mina.uIdx));
		mina.FollowLocal();
		Assert.NotEqual(0, AddDelete(ReqFriendAddDeleteType.Add, mina.uIdx));
		LoadFriendList();
		Assert.True(Friends.HasAccount(mina.uIdx));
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

		Object.FindObjectOfType<LoginSelectPanel>().SendMessage("OnFacebookLoginBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain && manager.socialNetworkSystem.updateSNSFrndIsReady, 600));
		EngineLoop.Run(10);
		Assert.True(manager.socialNetworkSystem.snsManager.appFriends.Contain(pal));
		CharSelectPanel select = Object.FindObjectOfType<CharSelectPanel>();
		select.PickLastCharacter();
		select.OnSelectBtn();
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
		TownTests.Npc(MENU_TYPE.FriendList);
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "FriendsPanel"; }, 600));
		EngineLoop.Run(5);
		FriendListController panel = Object.FindObjectOfType<FriendListController>();
		Assert.Equal(3, panel.GetComponentsInChildren<FriendListItem>().Length);		// Pal and the two friends every account starts with
		TownTests.Press(panel, "FacebookFriendsBtn");
		EngineLoop.Run(2);
		FriendListItem row = Assert.Single(panel.GetComponentsInChildren<FriendListItem>());
		Assert.Equal("K" + pal + " (Hunter)", row.transform.Find("m_nameText").GetComponent<SpriteText>().Text);
		Assert.Equal(AccountType.Kakao, ((FriendIdPair)row.GetComponent<UIListItemContainer>().Data).data.m_accountType);
		AndroidMessageLayer.KakaoFriends.Clear();
	}
}
