using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Download and load game data — from the start in package mode (as shipped): the download prompt, the packs from the packs' host, the bundles opened through their loaders, an icon read from its pack.
public class DownloadTests
{
	const string Prompt = "GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns";

	// The start in package mode as far as the download prompt (popup 6007), on a player data folder that holds no packs.
	static SystemManager Prompted()
	{
		SystemManager manager = PlayerBoot.Boot(true);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<GlobalUIManager>() != null && GlobalUIManager.instance.MessageBox.isShown, 600));
		return manager;
	}

	// No quits. Yes downloads every pack of the split info, the progress panel counting them, and opens the bundles through every loader, the loading
	// progress rising to the end; the XML tables load from the bundles and the agreement shows. A second start needs no download and goes on to
	// character select, back to the login and in again, the town and a mission level from the town's list, leaving one chapter's bundles for the next's
	// (its stage's expedition, an armour taken off, the invite panel and a boss rush after it).
	[Fact]
	public void PacksDownloadFromThePromptAndOpenThroughTheLoaders()
	{
		Prompted();
		Assert.Null(Device.Press(Prompt + "1"));
		Assert.True(Application.isQuitting);

		SystemManager manager = Prompted();
		DownloadProgressPanelCtrler download = GlobalUIManager.instance.DownloadProgress;
		UIProgressBar loading = GlobalUIManager.instance.LoadingProgress.GetComponentsInChildren<UIProgressBar>(true)[0];
		List<int> counted = new List<int>();
		List<float> progress = new List<float>();
		Assert.Null(Device.Press(Prompt + "0"));
		Assert.True(EngineLoop.RunUntil(() => { counted.Add(download.fileDownloaded); progress.Add(loading.Value); return Device.Screen().Contains("AgreementPanel"); }, 3000));
		Assert.Equal(5, download.fileMax);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, counted.Distinct());
		Assert.Equal(new[] { 0.1f, 0.4f, 0.6f, 1f }, progress.SkipWhile(p => p != 0.1f).Distinct());
		foreach (string file in ((TextAsset)Resources.Load("Xml/Text/SplitInfo", typeof(TextAsset))).text.Split('\n').Where(line => line.Contains(":")))
			Assert.Equal(long.Parse(file.Split(':')[0]), new FileInfo(BundleLoadSystem.bundleRoot + file.Split(':')[1]).Length);
		Assert.All(manager.GetComponentsInChildren<XmlFilter>(), table => Assert.Equal(XML_LOAD_STATE.LOADED, table.GetType().GetProperty("loadState").GetValue(table)));

		Player.Agrees();
		AndroidMessageLayer.DeviceId = "download";
		manager = PlayerBoot.Boot(true);
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("LogoPanel"), 3000));
		Assert.False(manager.bundleLoadSystem.needDownload);
		// on to character select, back to the login by its back button (which clears the shared data and font packs, opened again there), in again
		// and on to the town, each scene loaded from its chapter's bundles
		for (int login = 0; ; login++)
		{
			foreach (string press in new[] { "UIManager/LogoPanel/TouchBtn", "UIManager/LoginSelectPanel/LoginSelectPanel/m_guestBtn" })
				Assert.Null(Device.Press(press));
			if (login == 0)		// the new account's daily reward
				foreach (string press in new[] { "UIManager/DailyEventPanel/DailyEventController/OKBtn", "UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn" })
					Player.Press(press);
			Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain && Device.Screen().Contains("CharListItemLast"), 600));
			if (login == 1) break;
			Assert.Null(Device.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_backBtn_Guest"));
			Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("AgreementPanel"), 600));
			foreach (string press in new[] { "m_agreeBtns0", "m_agreeBtns1", "OKBtn" })
				Assert.Null(Device.Press("UIManager/AgreementPanel/AgreementPanelController/" + press));
		}
		int now = GameServer.LocalGameServer.EnsureStarted().Now;		// the account's friend of its level, a player of its own, to help in the mission
		ItemSession.Server(s => { s.AccountByUid("download").Friends.Add(s.NewAccount("download-friend", now).AddChar(s, "Porter", 1, 1).UIdx); return 0; });
		Assert.Null(Device.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/CharListItemLast(Clone)"));
		Assert.Null(Device.Type("UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/m_inputField", "Packer"));
		foreach (string press in new[] { "UIManager/CharCreateNameInputPanel/NameInputPanelCtrler/CreateBtn", "UIManager/CharCreatePanel/CharCreateController/m_createBtn" })
			Assert.Null(Device.Press(press));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 600));
		System.IO.TextWriter[] console = { System.Console.Out, System.Console.Error };
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		System.Console.SetError(log);
		Assert.Null(Device.Press(Prompt + "1"));	// the tutorial skipped
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return manager.sceneMain is TownSceneMain && UIPanelManager.instance.CurrentPanel != null
			&& UIPanelManager.instance.CurrentPanel.name == "FriendBonusPanel"; }, 1200));	// the town, its friends' bonus shown
		TownTests.FirstPopups();		// the bonus taken, then the arena list it brings up closed
		// the sword's tooltip shows its big icon read from its icon pack; after another item's, a second look takes the same from the loader's cache
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemToolTipController tip = Object.FindObjectOfType<ItemToolTipController>();
		SimpleSprite icon = (SimpleSprite)typeof(ItemToolTipController).GetField("m_bigIcon", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tip);
		FieldInfo texture = typeof(SpriteRoot).GetField("m_texture", BindingFlags.Instance | BindingFlags.NonPublic);
		Texture[] shown = new Texture[3];
		int[] looks = { 1001, 1002, 1001 };
		for (int i = 0; i < 3; i++)
		{
			InventoryTests.Tap(inven.inven, manager.userInfo.user.reactor.itemMgr.GetInvenFromItemCode(looks[i]).iid);
			Assert.True(EngineLoop.RunUntil(() => (shown[i] = (Texture)texture.GetValue(icon)) != null && (i == 0 || shown[i] != shown[i - 1]), 300));
			Player.Press("UIManager/ItemTooltip/ItemToolTipController/CloseBtn");
			Assert.True(EngineLoop.RunUntil(() => !tip.PanelActivated, 60));
		}
		Assert.Same(shown[0], shown[2]);
		Player.Press("UIManager/InventoryPanel/InventoryCtrler/CloseBtn");
		Assert.Equal("Water", GameObject.Find("Pond").GetComponent<AudioSource>().clip.name);		// the town pond's sound from the shared pack
		try
		{
			MissionTests.StartFromList(1, 1, "Porter"); Device.Drag(new Vector2(200f, 200f), new Vector2(300f, 200f), 30); EngineLoop.Run(30);	// into the pigs' pop trigger
			Assert.Equal("201", Application.loadedLevelName);
			// in the level, what each object dressed from a pack found there: the PC's body from the PC pack, its shadow from the shared pack, the
			// props, the banner and its take from the scene items' pack, the HUD's backing from the mission's UI pack (the town's citizens and panel
			// packs, the arms, the helper and the pigs found in their packs too)
			SkinnedMeshRenderer body = manager.userInfo.user.GetComponentInChildren<SkinnedMeshRenderer>();
			Assert.Equal(("Player_Cat", "Player_Cat_Clothes000"), (body.sharedMesh.name, body.sharedMaterial.name));
			Assert.Equal("SimpleShadowMat", manager.userInfo.user.GetComponentInChildren<ShadowMaterlSync>().renderer.sharedMaterial.name);
			GameObject tree = GameObject.Find("Tree0"), banner = GameObject.Find("Banner");
			Assert.Equal(("Tree", "Tree"), (tree.GetComponent<MeshFilter>().sharedMesh.name, tree.renderer.sharedMaterial.name));
			Assert.Equal(("Banner", "Banner", 1), (banner.GetComponent<SkinnedMeshRenderer>().sharedMesh.name, banner.renderer.sharedMaterial.name, banner.GetComponent<Animation>().GetClipCount()));
			Assert.Equal("ui_mission", GameObject.Find("InfoPanel").transform.Find("Back").renderer.sharedMaterial.name);
			// its pigs beaten, back to town by the clear panel (the chest's box menu closed), the cleared stage's expedition with its chapter's pictures,
			// into the boss rush of three bosses with the random helper: the boss event, its bosses and pigs from the shared pack
			foreach (NpcInfo pig in MissionTests.Popped()) MissionTests.Beat(pig);
			MissionTests.ClearPanel();
			Player.Press("UIManager/TreasureBoxMenuPanel/TreasureBoxMenuController/CloseBtn");
			TownTests.Open<MissionListPanelController>("MissionQuickBtn", "MissionListPanel");
			foreach (string press in new[] { ModeTests.MissionList + "m_expeditionTab", ModeTests.MissionList + "m_pageManager/ExpeditionPage/m_expeditionStartBtn",
				"UIManager/ExpeditionClearPanel/ExpeditionClearController/Ok", ModeTests.MissionList + "CloseBtn" })
				Player.Press(press);
			inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");	// an armour worn and taken off: the body's own texture back
			ItemManager bag = manager.userInfo.user.reactor.itemMgr;
			int armour = bag.GetInvenFromItemCode(1002).iid;
			foreach (bool worn in new[] { true, false })
			{
				InventoryTests.Tap(worn ? inven.inven : inven.equip, armour);
				Player.Press("UIManager/ItemTooltip/ItemToolTipController/" + (worn ? "m_equipBtn" : "m_unEquipBtn"));
				Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return (bag.GetInvenFromGUID(armour) == null) == worn; }, 300));
				EngineLoop.Run(10);
			}
			Player.Press("UIManager/InventoryPanel/InventoryCtrler/CloseBtn");
			TownTests.Press(null, "m_InviteBtn");		// the Kakao invite panel, its rewards' icons
			Player.Press("UIManager/ArenaFriendPanel/ArenaFriendPanelController/CloseBtn");
			TownTests.Press(null, "BossRushBtn");
			string rush = manager.bossRushData.GetBossRushData(10006).m_name;
			BossRushListItem row = null;
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return (row = Object.FindObjectsOfType<BossRushListItem>().FirstOrDefault(r => r.GetComponentsInChildren<SpriteText>().Any(t => t.Text == rush))) != null; }, 3000));
			TownTests.Press(row, "m_enterBtn");
			MissionTests.Helper(null);
			Defeat_List_Rule rule = Object.FindObjectOfType<Defeat_List_Rule>();
			Assert.True(EngineLoop.RunUntil(() => rule.GetTargetHP(0) > 0, 600));
			EngineLoop.Run(300);		// its bosses in, the pigs dropped
		}
		finally { System.Console.SetOut(console[0]); System.Console.SetError(console[1]); }
		Assert.DoesNotMatch("can't fi(nd|le)|Sync (error|failed)|Exception", log.ToString());	// the log names none missing, nor an exception
	}

	// A download stopped after two packs (the player quits while the third comes): the next start asks for the other three, writes each by its own
	// file list, and goes on to the agreement.
	[Fact]
	public void AStoppedDownloadResumesWithTheRestOfThePacks()
	{
		Prompted();
		Assert.Null(Device.Press(Prompt + "0"));
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.DownloadProgress.fileDownloaded == 3, 3000));
		PlayerBoot.Boot(true);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<GlobalUIManager>() != null && GlobalUIManager.instance.MessageBox.isShown, 600));
		Assert.Null(Device.Press(Prompt + "0"));
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("AgreementPanel"), 3000));
		Assert.Equal(3, GlobalUIManager.instance.DownloadProgress.fileMax);
		foreach (string file in ((TextAsset)Resources.Load("Xml/Text/SplitInfo", typeof(TextAsset))).text.Split('\n').Where(line => line.Contains(":")))
			Assert.Equal(long.Parse(file.Split(':')[0]), new FileInfo(BundleLoadSystem.bundleRoot + file.Split(':')[1]).Length);
	}

	// A download while the packs' host is down: every pack is tried and counted, and no failed answer is written as a bundle file.
	[Fact]
	public void AFailedDownloadWritesNoBundleFile()
	{
		Prompted();
		GameServer.LocalGameServer.EnsureStarted().Stop();
		try
		{
			Assert.Null(Device.Press(Prompt + "0"));
			Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.DownloadProgress.fileDownloaded == 6, 3000));
		}
		finally { GameServer.LocalGameServer.EnsureStarted(); }
		Assert.Empty(Directory.GetFiles(BundleLoadSystem.bundleRoot, "*", SearchOption.AllDirectories));
	}

}
