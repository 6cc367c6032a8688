using System.Threading;
using UnityEngine;
using Xunit;

// Job 10: inventory — items, equip / unequip, sell, lock, expand, tooltips.
public class InventoryTests
{
	static (object data, int code) Act(int iid, InvenActionType type, int seq)
	{
		return ItemSession.Call<ItemSR>(Packet_id.InvenAction, (sr, cb) => sr.RequestItemAction(cb, new ReqInvenActionData { invenIdx = iid, reqType = type, seq = seq }));
	}

	// Taps the bag's icon of the item, then the tooltip's button.
	internal static void Tap(InventoryCtrler inven, int iid, string button)
	{
		foreach (UIIconSlot slot in inven.inven.GetComponentsInChildren<UIIconSlot>())
			if (slot.icon is ItemIcon && ((ItemIcon)slot.icon).item_gu_id == iid) slot.Press();
		ItemToolTipController tip = Object.FindObjectOfType<ItemToolTipController>();
		Assert.True(EngineLoop.RunUntil(() => tip.PanelActivated && UIPanelManager.instance.CurrentPanel.name == "ItemTooltip", 300));
		TownTests.Press(tip, button);
	}

	[Fact]
	public void EquippedAndSoldItemsLeaveTheBagAndTheSalePaysLeaf()
	{
		UserInfoSystem user = TownTests.InTown("inven-sell", "Ivana");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		Assert.Equal(3, bag.GetInvenCount());
		int sword = bag.GetInvenFromItemCode(1001).iid, shield = bag.GetInvenFromItemCode(1002).iid, leaf = user.leaf;

		Tap(inven, sword, "m_equipBtn");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenCount() == 2; }, 300));
		EngineLoop.Run(10);
		Tap(inven, shield, "m_sellBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");		// the price prompt: OK
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return bag.GetInvenCount() == 1; }, 300));
		Assert.Equal(leaf + 8, user.leaf);								// 1002 sells for 8
		Assert.Null(bag.GetInvenFromItemCode(1002));
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("inven-sell"));
		Assert.Equal((leaf + 8, 2), ItemSession.Server(s => (me.Leaf, me.Items.Count)));
		Assert.Equal(-201, Act(sword, InvenActionType.sell, 1).code);		// a worn item is not for sale
		Assert.Equal(-200, Act(shield, InvenActionType.sell, 1).code);		// a sold item is gone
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

	[Fact]
	public void TheBagHoldsInvenMaxItemsAndAStackGoesWithItsLastPiece()
	{
		PlayerBoot.Boot();
		SystemManager.Instance.userInfo.invenMax = 2;
		ItemManager bag = new ItemSystem().itemMgr;
		ServerItemData Item(int iid, int code, int pcs) => new ServerItemData { d1 = iid, d2 = code, d3 = iid, d4 = pcs << 24 };
		Assert.True(bag.TryPushInvenFromServer(Item(1, 2001, 5)));
		Assert.False(bag.TryPushInvenFromServer(Item(1, 1001, 1)));		// one key, one item
		Assert.True(bag.TryPushInvenFromServer(Item(2, 1001, 1)));
		Assert.True(bag.isInvenFull());
		Assert.False(bag.TryPushInvenFromServer(Item(3, 1002, 1)));
		Assert.True(bag.RemoveItemInvenCount(1, 4));
		Assert.Equal(1, bag.GetInvenFromGUID(1).nps);
		Assert.True(bag.RemoveItemInvenCount(1, 1));
		Assert.Null(bag.GetInvenFromGUID(1));
		Assert.False(bag.isInvenFull());
	}

	// The price of each step is the one InventoryCtrler's lock row offers (UpdateInvenLock): 1000 leaf, 3000 leaf, then 15 caramel.
	[Fact]
	public void ExpandingTheBagCostsWhatItsLockRowOffersAtEachStep()
	{
		GameServer.Account me = ItemSession.Join("Expand");
		(int costType, int balance) Expand(int code)
		{
			var answer = ItemSession.Call<InventoryExpandSR>(Packet_id.InvenExpand, (sr, cb) => sr.RequestInvenExpand(cb));
			Assert.Equal(code, answer.code);
			return (((RecvInventoryExpand)answer.data).costType, ((RecvInventoryExpand)answer.data).invenResult);
		}
		Expand(-4);										// 1000 leaf, the purse holds 500: the charge prompt's code
		ItemSession.Server(s => (me.Leaf, me.Caramel) = (4000, 15));		// the account given enough for three steps
		Assert.Equal((0, 3000), Expand(0));
		Assert.Equal((0, 0), Expand(0));
		Assert.Equal((1, 0), Expand(0));
		Expand(-4);
		Assert.Equal(24, ItemSession.Server(s => me.InvenMax));
	}
}
