using System.Threading;
using UnityEngine;
using Xunit;

// Inventory — items, equip / unequip, sell, lock, expand, tooltips.
public class InventoryTests
{
	// Taps the bag's icon of the item, then the tooltip's button.
	internal static void Tap(InventoryCtrler inven, int iid, string button)
	{
		Tap(inven.inven, iid);
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), button);
	}

	// Taps the icon of the item in a column of the bag (its items or the worn ones) and waits for the tooltip.
	internal static void Tap(HeroItemIconManager column, int iid)
	{
		foreach (UIIconSlot slot in column.GetComponentsInChildren<UIIconSlot>())
			if (slot.icon is ItemIcon && ((ItemIcon)slot.icon).item_gu_id == iid) Player.Press(slot);
		ItemToolTipController tip = Object.FindObjectOfType<ItemToolTipController>();
		Assert.True(EngineLoop.RunUntil(() => tip.PanelActivated && UIPanelManager.instance.CurrentPanel.name == "ItemTooltip", 300));
	}

	// Answers the message box's prompt (m_btns0: OK / yes) and runs until the server's answer is in.
	static void Answer(System.Func<bool> done)
	{
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return done(); }, 300));
		EngineLoop.Run(10);
	}

	[Fact]
	public void WornAndSoldItemsLeaveTheBagAndTheSalePaysLeaf()
	{
		UserInfoSystem user = TownTests.InTown("inven-sell", "Ivana");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		Assert.Equal(3, bag.GetInvenCount());
		int sword = bag.GetInvenFromItemCode(1001).iid, shield = bag.GetInvenFromItemCode(1002).iid, potion = bag.GetInvenFromItemCode(2001).iid, leaf = user.leaf;
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("inven-sell"));

		Tap(inven.inven, sword);
		System.Func<string> stats = () => Object.FindObjectOfType<ItemToolTipController>().transform.Find("m_description2").GetComponent<SpriteText>().Text;
		Assert.True(EngineLoop.RunUntil(() => stats().Contains("공격 속도 +1"), 60), stats());		// a weapon's tooltip tells its attack speed
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_equipBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenCount() == 2; }, 300));
		EngineLoop.Run(10);
		Assert.NotEqual(0, ItemSession.Server(s => me.Items.Find(i => i.Iid == sword).EquipCIdx));	// worn at the server
		Tap(inven.inven, shield);
		Assert.True(EngineLoop.RunUntil(() => stats().Contains("방어력 +5"), 60), stats());
		Assert.DoesNotContain("공격 속도", stats());									// and the armour's none
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_sellBtn");
		Answer(() => bag.GetInvenCount() == 1);								// the price prompt: OK
		Assert.Equal(leaf + 8, user.leaf);								// 1002 sells for 8
		Tap(inven, potion, "m_sellBtn");								// a stack of five: two less than all, then the price prompt
		ItemSellQuantityPanel quantity = Object.FindObjectOfType<ItemSellQuantityPanel>();
		Assert.True(EngineLoop.RunUntil(() => quantity.PanelActivated, 60));
		TownTests.Press(quantity, "DecreaseBtn");
		TownTests.Press(quantity, "DecreaseBtn");
		TownTests.Press(quantity, "ConfirmBtn");
		Answer(() => bag.GetInvenFromGUID(potion).nps == 2);
		Assert.Equal(leaf + 8 + 3 * 2, user.leaf);							// 2001 sells for 2 a piece
		Assert.Equal((leaf + 14, 2, 2), ItemSession.Server(s => (me.Leaf, me.Items.Count, me.Items.Find(i => i.Iid == potion).Pcs)));

		Tap(inven.equip, sword);										// the worn sword, taken off
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_unEquipBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenCount() == 2; }, 300));
		Assert.NotNull(bag.GetInvenFromGUID(sword));
		Assert.Equal(0, ItemSession.Server(s => me.Items.Find(i => i.Iid == sword).EquipCIdx));
	}

	// Six items in the bag (three shields earned since the town join): a tap on the grid's sixth slot, row 2 column 1, sells that slot's item.
	[Fact]
	public void ATapOnTheSecondRowSellsThatSlotsItem()
	{
		UserInfoSystem user = TownTests.InTown("inven-row", "Rowan");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("inven-row"));
		for (int i = 0; i < 3; i++) ItemSession.Server(s => s.AddItem(me, 1002, 1));
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		Assert.True(EngineLoop.RunUntil(() => bag.GetInvenCount() == 6, 300));
		UIIconSlot[] slots = inven.inven.GetComponentsInChildren<UIIconSlot>();
		int fifth = ((ItemIcon)slots[4].icon).item_gu_id, sixth = ((ItemIcon)slots[5].icon).item_gu_id;
		Tap(inven, sixth, "m_sellBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenCount() == 5; }, 300));
		Assert.Null(bag.GetInvenFromGUID(sixth));
		Assert.NotNull(bag.GetInvenFromGUID(fifth));
		Assert.DoesNotContain(ItemSession.Server(s => me.Items.ConvertAll(i => i.Iid)), iid => iid == sixth);
	}

	// A bag of two places holding the shield and the potions, the sword worn: taking the sword off is refused as the bag is full, and nothing is sent;
	// the whole stack of potions sold frees its place, and the sword then comes off into it.
	[Fact]
	public void AFullBagRefusesAWornItemUntilAStackSoldWhole()
	{
		UserInfoSystem user = TownTests.InTown("inven-full", "Fulla", 1, before: a => { a.InvenMax = 2; a.Items.Find(i => i.Code == 1001).EquipCIdx = a.Chars[0].CIdx; });
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("inven-full"));
		int sword = ItemSession.Server(s => me.Items.Find(i => i.Code == 1001).Iid), potion = bag.GetInvenFromItemCode(2001).iid;
		Tap(inven.equip, sword);
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_unEquipBtn");
		Player.Sees(1004);
		EngineLoop.Run(30);
		Assert.NotEqual(0, ItemSession.Server(s => me.Items.Find(i => i.Iid == sword).EquipCIdx));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "CloseBtn");
		Assert.True(EngineLoop.RunUntil(() => !Object.FindObjectOfType<ItemToolTipController>().PanelActivated, 60));

		Tap(inven, potion, "m_sellBtn");								// all five, then the price prompt
		TownTests.Press(Object.FindObjectOfType<ItemSellQuantityPanel>(), "ConfirmBtn");
		Answer(() => bag.GetInvenFromGUID(potion) == null);
		Assert.Null(ItemSession.Server(s => me.Items.Find(i => i.Iid == potion)));
		Tap(inven.equip, sword);
		TownTests.Press(Object.FindObjectOfType<ItemToolTipController>(), "m_unEquipBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenFromGUID(sword) != null; }, 300));
		Assert.Equal(0, ItemSession.Server(s => me.Items.Find(i => i.Iid == sword).EquipCIdx));
	}

	// A tap on the bag's locked row that can be bought, then yes on the price prompt.
	static void Expand(InventoryCtrler inven, System.Func<bool> done)
	{
		foreach (InventoryLockItem row in inven.GetComponentsInChildren<InventoryLockItem>())	// the locked rows in turn until one asks
			if (!GlobalUIManager.instance.MessageBox.isShown && row.renderer.enabled) Player.Press(row);
		Answer(done);
	}

	// The price of each step is the one the lock row offers (UpdateInvenLock): 1000 leaf, 3000 leaf, then 15 caramel; short of it, the charge panel.
	[Fact]
	public void ExpandingTheBagCostsWhatItsLockRowOffersAtEachStep()
	{
		UserInfoSystem user = TownTests.InTown("inven-expand", "Expa");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("inven-expand"));
		Quaternion facing = user.user.transform.rotation;						// the hero's facing before the bag
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		System.Func<string> locks = () => string.Concat(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Text.RegularExpressions.Regex.Matches(Device.Screen(), @"m_invenLocks(\d)[/ ]"), m => m.Groups[1].Value)));
		Assert.Equal("34", locks());											// the locks the screen lists: only the locked rows', past the bag's first three
		Expand(inven, () => GlobalUIManager.instance.MessageBox.isShown);		// 1000 leaf, the purse holds 600: the charge prompt, yes
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		ChargePanelController charge = GlobalUIManager.instance.ChargePanel;
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return charge.PanelActivated; }, 300));
		TownTests.Press(charge.transform.parent, "m_dialogCloseButton");
		ItemSession.Server(s => (me.Leaf, me.Caramel) = (4000, 15));		// the account given enough for three steps
		Expand(inven, () => user.invenMax == 16);
		Assert.Equal(3000, user.leaf);
		Assert.Equal("4", locks());											// the bought row's lock gone
		Expand(inven, () => user.invenMax == 20);
		TownTests.Press(inven, "NextPageBtn");							// the next row to buy is on the bag's second page
		Expand(inven, () => user.invenMax == 24);
		Assert.Equal((0, 0), (user.leaf, user.caramel));
		Assert.Equal((24, 0, 0), ItemSession.Server(s => (me.InvenMax, me.Leaf, me.Caramel)));
		TownTests.Press(inven, "CloseBtn");
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name != "InventoryPanel", 60));
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.enabled, 300));	// the closing slide over
		Assert.Equal(facing, user.user.transform.rotation);						// the hero turned back as he stood
	}

	// The hero view beside the worn items: the sword put on shows its bonus by the stats (attack +10, speed +1).
	[Fact]
	public void TheHeroViewShowsTheWornSwordsBonus()
	{
		UserInfoSystem user = TownTests.InTown("inven-stats", "Stella");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		System.Func<string, string> shown = stat => inven.transform.Find("HeroStat/Hero" + stat + "Text").GetComponent<SpriteText>().Text;
		Assert.True(EngineLoop.RunUntil(() => shown("AttackPoint") == "9" && shown("AddAttackPoint") == "+ 0" && shown("AddAttackSpeed") == "+ 0", 30), Device.Screen());
		Tap(inven, user.user.reactor.itemMgr.GetInvenFromItemCode(1001).iid, "m_equipBtn");
		Assert.True(EngineLoop.RunUntil(() => shown("AddAttackPoint") == "+10" && shown("AddAttackSpeed") == "+1", 300), Device.Screen());
	}
}
