using UnityEngine;
using Xunit;

// Town — join (the selected character's town data), change town for caramel, once.
public class TownTests
{
	// The start as far as the town: a first character, the tutorial prompt skipped, the town's main PC ready.
	internal static UserInfoSystem InTown(string uid, string nick, bool kakao = false)
	{
		UserInfoSystem user = CharacterTests.FirstCharacter(uid, nick, kakao);
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 300));
		Press(GlobalUIManager.instance.MessageBox, "m_btns1");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		EngineLoop.Run(30);
		return user;
	}

	// The start as far as the town with a character of the level given (its tutorial done), made on the server before the login: character select's join.
	// The login is the guest button's on the device uid, or the Kakao button's for the Kakao bridge's user uid (a number).
	// The account's state a player's earlier play would leave, where given, is set on the server before the login.
	internal static UserInfoSystem InTown(string uid, string nick, int level, bool kakao = false, string friend = null, System.Action<GameServer.Account> before = null)
	{
		int now = GameServer.LocalGameServer.EnsureStarted().Now;
		ItemSession.Server(s => { GameServer.Account a = s.NewAccount(uid, now); a.LastVisitDay = now / 86400; return a.AddChar(s, nick, 1, level).Tut = 1006; });	// today's visit counted
		if (before != null)
			ItemSession.Server(s => { before(s.AccountByUid(uid)); return 0; });
		if (friend != null)		// and a friend of the same level, a player of its own
			ItemSession.Server(s => { s.AccountByUid(uid).Friends.Add(s.NewAccount(uid + "-friend", now).AddChar(s, friend, 1, level).UIdx); return 0; });
		if (kakao)
			KakaoLogin(uid);
		else
			CharacterTests.CharSelect(uid);
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/" + nick);
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		EngineLoop.Run(30);
		return SystemManager.Instance.userInfo;
	}

	// The Kakao button's login of the Kakao bridge's user given (a number), on a device of its own, as far as character select with its Kakao friends listed;
	// in a GameForge build (no agreement), the Facebook button's of the same user.
	internal static void KakaoLogin(string uid)
	{
		AndroidMessageLayer.KakaoUserId = long.Parse(uid);
		AndroidMessageLayer.DeviceId = "kakao-" + uid;
		SystemManager manager = PlayerBoot.Boot();
		bool facebook = manager.serviceMgr.currentService == ServiceType.GameForge;
		if (!facebook) Player.Agrees();
		Player.Press("UIManager/LogoPanel/TouchBtn");
		Player.Press("UIManager/LoginSelectPanel/LoginSelectPanel/" + (facebook ? "m_buttonGroupGameForge" : "m_buttonGroupNormal") + "/SNSLoginBtn");
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain && manager.socialNetworkSystem.updateSNSFrndIsReady, 600));
	}

	// A tap through the device on the control of that name under the object given (the scene's names: a field's name, or a town button's).
	internal static void Press(Component under, string name)
	{
		Player.Press(under == null ? GameObject.Find(name).transform : under.transform.Find(name));
	}

	// The town's NPC of the menu given reached as a player does: the town's first popups taken (the friends' bonus once it is in, then the
	// arena list it brings up), the joystick walked next to the NPC, the action button pressed.
	internal static void Npc(MENU_TYPE menu)
	{
		FirstPopups();
		CombatTests.Walk(SystemManager.Instance.userInfo.user, System.Array.Find(Object.FindObjectsOfType<NpcInfo>(), n => n.menuable != null && n.menuable.menuType == menu).transform.position, 1.5f);
		Assert.Null(Device.Press("BaseUI/RightButton"));
	}

	internal static void FirstPopups()
	{
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); FriendBonusCtrler bonus = Object.FindObjectOfType<FriendBonusCtrler>();
			return !SystemManager.Instance.userInfo.needToCheckFriendExp && (bonus == null || !bonus.IsOnRequest); }, 600));
		if (Device.Press("UIManager/FriendBonusPanel/FriendBonusCtrler/ReceiveExpBonus") == null)
		{
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "ArenaPanel"; }, 600));
			EngineLoop.Run(5);
			Player.Press("UIManager/ArenaPanel/ArenaPanelController/CloseBtn");
		}
	}

	// A step of the stick, then the action button where no menu NPC is near: nothing opens and nothing throws (the PC looks for foes; the town has none).
	[Fact]
	public void TheActionButtonAwayFromTheMenuNpcsOpensNothing()
	{
		InTown("town-action", "Acto", 5);
		FirstPopups();
		System.IO.TextWriter err = System.Console.Error;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetError(log);
		try { Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 2); Assert.Null(Device.Press("BaseUI/RightButton")); EngineLoop.Run(10); }
		finally { System.Console.SetError(err); }
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.Null(UIPanelManager.instance.CurrentPanel);
	}

	// Presses a town quick-menu button and waits for the panel it opens to be current.
	internal static T Open<T>(string button, string panel) where T : Component
	{
		Press(null, button);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == panel; }, 600), "current: " + UIPanelManager.instance.CurrentPanel);
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void ChangingTownPaysTheMigrationPriceAndReloads()
	{
		UserInfoSystem user = InTown("town-change", "Tomo", 10);			// the new town opens at level 10
		Assert.Equal(30, user.selectedChar.staminaMax);
		PcParameter stats = (PcParameter)SystemManager.Instance.characterSceneMain.mainPC.parameter;	// its attack, defence and MP through the passive skills' rows
		Assert.True(stats.AttackPointBase > 0 && stats.DefencePointBase > 0 && stats.maxMP > 0);
		int caramel = user.caramel;
		Press(Object.FindObjectOfType<TownInfoController>(), "m_newTownBtn");		// the new town button, then its panel's migrate
		Press(Object.FindObjectOfType<NewTownPanelController>(), "MigrateBtn");
		Assert.True(EngineLoop.RunUntil(() => user.caramel != caramel, 300));

		Assert.Equal(caramel - SystemConstants.ItemPrice.townMigration, user.caramel);
		Assert.Equal(1, user.townCode);
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.Equal(user.caramel, state.AccountByUid("town-change").Caramel);
		Assert.True(EngineLoop.RunUntil(() => Application.loadedLevelName == "03_Loading", 300));

		// In the new town, the new town button is gone.
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		Assert.Equal("04_Town_2", Application.loadedLevelName);
		Assert.StartsWith("no control on screen", Device.Press("TownSceneMain/m_townInfoController/m_newTownBtn"));
	}

	// The town join passes the loading scene, whose label shows a tip of the tip table on the screen (read frame by frame, as `pace 1` does); in town, the
	// info bar's "+" beside the stamina opens the charge panel's stamina page.
	[Fact]
	public void TheLoadingSceneShowsATipAndAPlusOpensItsChargePage()
	{
		CharacterTests.FirstCharacter("town-tip", "Tipa");
		Player.Press(GlobalUIManager.instance.MessageBox.transform.Find("m_btns1"));
		string[] tips = { "인벤토리에서 더 좋은 아이템을 장착해 강해지세요.", "친구가 미션을 도와줄 수 있어요.", "스태미나는 시간이 지나면 다시 찹니다." };
		Assert.True(EngineLoop.RunUntil(() => { string screen = Device.Screen(); return System.Array.Exists(tips, tip => screen.Contains("LoadingTip/m_text  SpriteText  \"" + tip + "\"")); }, 600));
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		FirstPopups();
		Press(Object.FindObjectOfType<TownInfoController>(), "StaminaChargeBtn");
		ChargePanelController charge = GlobalUIManager.instance.ChargePanel;
		Assert.True(EngineLoop.RunUntil(() => charge.PanelActivated, 300));
		Assert.Equal("Stamina", charge.transform.Find("m_chargePanelMgr").GetComponent<UIPanelManager>().CurrentPanel.name);
	}
}
