using UnityEngine;
using Xunit;

// Treasure boxes — the town menu (bag and notice through TreasureBoxMenuController), open (with a key), wing open for caramel.
public class TreasureTests
{
	// A tap on the box view's open button, until what the opening shows (the result panel, or the key charge prompt); the menu's answer.
	static RecvTreasureOpen Open(TreasureBoxMenuView view, System.Func<bool> shown)
	{
		TownTests.Press(view, "m_openBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return shown(); }, 600));
		return (RecvTreasureOpen)typeof(TreasureBoxMenuController).GetField("m_recvData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<TreasureBoxMenuController>());
	}

	[Fact]
	public void OpeningABoxSpendsItAndAKeyAndTheNoticeCountsIt()
	{
		TownTests.InTown("box-open", "Boxer", 1, before: a => GameServer.LocalGameServer.EnsureStarted().State.AddItem(a, 3001, 5));	// five chests in the bag
		TownTests.Press(null, "TreasureBtn");									// the town's treasure menu: the bag and the notice from the server
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "TreasureBoxMenuPanel"; }, 600));
		Assert.True(EngineLoop.RunUntil(() => View(3001) != null, 60));
		TreasureBoxMenuView view = View(3001);
		Assert.Equal("x5", view.transform.Find("m_boxCountText").GetComponent<SpriteText>().Text);	// the box's view counts the bag's five
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("box-open"));
		int box = ItemSession.Server(s => me.Items.Find(i => i.Code == 3001).Iid);
		string model = "\n  UIManager/TreasureOpenPanel/TreasureOpenPanelController/TreasureBoxModelPlacer/TreasureBoxModel(Clone)";
		RecvTreasureOpen first = Open(view, () => Device.Screen().Contains(model + "  TreasureBoxAnimation  at 640 360") && Device.Screen().Contains(model + "/ef_event_openbox(Clone)  effect  at 640 360"));	// the opening: the box model, then its effect
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "TreasureResultPanel", 300));	// then its result
		Assert.Equal(0, first.ErrorNumber);
		Assert.Equal(0, first.arenaKey);			// the one key is spent
		Assert.Equal(first.rwItem, ItemSession.Server(s => me.Items.Find(i => i.Iid == first.itemIdx).Code));
		Assert.Equal(4, ItemSession.Server(s => me.Items.Find(i => i.Iid == box).Pcs));
		string reward = null;														// the result panel shows the reward's name
		DefaultDBAccessor.Instance.ItemInfoTable.Query(first.rwItem, info => reward = info.name);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TreasureResultPanelController>().transform.Find("m_resultItem/m_itemName").GetComponent<SpriteText>().Text == reward, 60));
		EngineLoop.Run(10);																// the menu's notice, matched to the box by its code: the combo counts the opening
		int comboMax = (int)SystemManager.Instance.itemTbl.GetItem(3001).m_evolCooltime;
		Assert.Equal(first.cnt < comboMax ? "x" + first.cnt : "MAX", Object.FindObjectOfType<TreasureBoxMenuView>().transform.Find("m_openCombo").GetComponent<SpriteText>().Text);
	}

	[Fact]
	public void TheMenuOffersTheWingBoxForCaramelUntilTheUserRunsShortEachOpenAnotherItem()
	{
		UserInfoSystem user = TownTests.InTown("box-wing", "Winger");
		TownTests.Press(null, "TreasureBtn");
		Assert.True(EngineLoop.RunUntil(() => View(3002) != null, 600));
		TreasureBoxMenuView wing = View(3002);
		TownTests.Press(wing, "m_infoBtn");									// its info: the box's name, closed
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("TreasureBoxInfoController/m_itemName  UIStateToggleBtn state 0  \"날개 상자\""), 60));
		Player.Press("UIManager/TreasureBoxInfoPanel/TreasureBoxInfoController/CloseBtn");
		MessageController box = GlobalUIManager.instance.MessageBox;
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("box-wing"));
		System.Collections.Generic.List<int> got = new System.Collections.Generic.List<int>();
		for (int caramel = 5; caramel >= 0; caramel -= 5)
		{
			TownTests.Press(wing, "m_openBtn");								// the price prompt, then Yes: the wing open and its result
			Assert.Equal("5 캐러멜로 이 상자를 열까요?", box.transform.Find("m_msgText").GetComponent<SpriteText>().Text);
			TownTests.Press(box, "m_btns0");
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return user.caramel == caramel && UIPanelManager.instance.CurrentPanel.name == "TreasureResultPanel"; }, 600));
			Assert.Equal(caramel, ItemSession.Server(s => me.Caramel));
			RecvTreasureWingOpen open = (RecvTreasureWingOpen)typeof(TreasureBoxMenuController).GetField("m_recvWingData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<TreasureBoxMenuController>());
			Assert.Equal(open.rwItem, ItemSession.Server(s => me.Items.Find(i => i.Iid == open.itemIdx).Code));
			got.Add(open.rwItem);
			Player.Press("UIManager/InventoryPack(Clone)/TreasureResultPanel/TreasureResultPanelController/m_okBtn");
		}
		Assert.NotEqual(got[0], got[1]);											// each open gives another item, for the fighter or any job
		Assert.All(got, code => Assert.Contains(SystemManager.Instance.itemTbl.GetItem((uint)code).m_job_limit, new[] { PC_JOB.NONE, (PC_JOB)1 }));
		TownTests.Press(wing, "m_openBtn");
		TownTests.Press(box, "m_btns0");									// too little caramel: the charge prompt, nothing sent
		Assert.Equal("캐러멜이 부족합니다. 지금 충전할까요?", box.transform.Find("m_msgText").GetComponent<SpriteText>().Text);
	}

	// The two chests a new account's welcome mail brings: received from the mailbox (the town's mail notice), then the inventory, the chest's tooltip and its
	// open button spend a chest and the key for its reward; the second chest, no key left: the key charge prompt, nothing sent.
	[Fact]
	public void AChestFromTheMailOpensFromItsTooltipWithAKey()
	{
		UserInfoSystem user = TownTests.InTown("box-chest", "Chester");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("box-chest"));
		TownTests.Press(Object.FindObjectOfType<NoticeIconController>(), "m_icons0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel.name == "MailboxPanel"; }, 600));
		TownTests.Press(System.Array.Find(Object.FindObjectOfType<MailboxController>().GetComponentsInChildren<MailListItem>(), r => r.ItemCode == 3001), "m_getButton");
		ItemManager bag = user.user.reactor.itemMgr;
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Items.Exists(i => i.Code == 3001)); }, 600));
		int chest = ItemSession.Server(s => me.Items.Find(i => i.Code == 3001).Iid);
		Player.Press("UIManager/MailboxPanel/MailboxController/CloseBtn");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		Assert.True(EngineLoop.RunUntil(() => bag.GetInvenFromGUID(chest) != null, 300));
		InventoryTests.Tap(inven, chest, "TreasureOpenBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel.name == "TreasureResultPanel"; }, 600));
		Assert.Equal(1, bag.GetInvenFromGUID(chest).nps);
		Assert.Equal(0, user.arenaKey);
		Assert.Equal((0, 1), ItemSession.Server(s => (me.ArenaKey, me.Items.Find(i => i.Iid == chest).Pcs)));
		Assert.Equal(1, ItemSession.Server(s => me.BoxesOpened[3001]));
		Player.Press("UIManager/InventoryPack(Clone)/TreasureResultPanel/TreasureResultPanelController/m_okBtn");
		InventoryTests.Tap(inven, chest, "TreasureOpenBtn");
		Player.Sees(1105);
		Assert.Equal((1, 1), ItemSession.Server(s => (me.Items.Find(i => i.Iid == chest).Pcs, me.BoxesOpened[3001])));
	}

	// A wing box into a bag the server holds full: the bag-full popup, no caramel taken.
	[Fact]
	public void AWingBoxIntoAFullBagShowsTheBagFullPopup()
	{
		TownTests.InTown("box-full", "Fuller", 1, before: a => a.InvenMax = a.Items.Count);	// the bag as full as earlier play would leave it
		TownTests.Press(null, "TreasureBtn");
		Assert.True(EngineLoop.RunUntil(() => View(3002) != null, 600));
		TownTests.Press(View(3002), "m_openBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Player.Sees(1115);
		Assert.Equal(10, ItemSession.Server(s => s.AccountByUid("box-full").Caramel));
	}

	// A chest opened into a full bag: box and key spent, the bag-full notice over the result, the open panel closed; the reward in the mailbox,
	// reached from the town's mail notice.
	[Fact]
	public void AChestIntoAFullBagSendsItsRewardToTheMail()
	{
		TownTests.InTown("box-bagfull", "Baggy", 1, before: a => { GameServer.LocalGameServer.EnsureStarted().State.AddItem(a, 3001, 5); a.InvenMax = a.Items.Count; });
		TownTests.Press(null, "TreasureBtn");
		Assert.True(EngineLoop.RunUntil(() => View(3001) != null, 600));
		int reward = Open(View(3001), () => GlobalUIManager.instance.MessageBox.isShown).rwItem;
		Player.Sees(1106);
		Assert.Equal((0, 4), ItemSession.Server(s => (s.AccountByUid("box-bagfull").ArenaKey, s.AccountByUid("box-bagfull").Items.Find(i => i.Code == 3001).Pcs)));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Player.Press("UIManager/InventoryPack(Clone)/TreasureResultPanel/TreasureResultPanelController/m_okBtn");
		Assert.DoesNotContain("panel UIManager/InventoryPack(Clone)/TreasureOpenPanel", Device.Screen());
		Player.Press("UIManager/TreasureBoxMenuPanel/TreasureBoxMenuController/CloseBtn");
		TownTests.Press(Object.FindObjectOfType<NoticeIconController>(), "m_icons0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return System.Array.Exists(Object.FindObjectOfType<MailboxController>().GetComponentsInChildren<MailListItem>(), r => r.ItemCode == reward); }, 600));
	}

	// The menu's view of the box of that code.
	static TreasureBoxMenuView View(int code)
	{
		return System.Array.Find(Object.FindObjectsOfType<TreasureBoxMenuView>(), v => (int)typeof(TreasureBoxMenuView).GetField("m_boxCode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(v) == code);
	}
}
