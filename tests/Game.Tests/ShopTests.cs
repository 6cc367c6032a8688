using System.Linq;
using UnityEngine;
using Xunit;

// Shops — item shop (through its panel and tooltip), the arena's recommended items, cash shop and charging (store purchase; the billing stand-in answers unpaid).
public class ShopTests
{
	const string Notice = "GlobalUIManager(Clone)/MessageControllerPanel/MessageController/m_btns0";
	const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

	// Taps the shop's icon of the item, then the tooltip's buy button.
	static void Buy(ItemShopController shop, int code)
	{
		foreach (UIIconSlot slot in shop.shopItems.GetComponentsInChildren<UIIconSlot>())
			if (slot.icon is ItemIcon && ((ItemIcon)slot.icon).item_code == code) Player.Press(slot);
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "ItemShopTooltip", 300));
		TownTests.Press(Object.FindObjectOfType<ItemShopTooltipController>(), "m_BuyBtn");
	}

	const string Charge = "GlobalUIManager(Clone)/ChargePanelControllerPanel/ChargePanelController/m_chargePanelMgr/";

	// A level 5 character: the shop NPC's list, an item for leaf, in the bag on both sides; the arena list's recommended weapon for its caramel (the whole
	// purse, yes on its price), again: short of caramel, the prompt's OK opens the charge panel's caramel page, whose pay button reaches the store, which
	// answers unpaid.
	[Fact]
	public void ItemsBoughtFromTheShopAndTheArenasRecommendationAreInTheBagAndAPurseTooShortLeadsToTheStoreUnpaid()
	{
		UserInfoSystem user = TownTests.InTown("shop-buy", "Shopper", 5);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("shop-buy"));
		TownTests.Npc(MENU_TYPE.Item_Shop);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "ItemShopPanel"; }, 600));
		ItemShopController shop = Object.FindObjectOfType<ItemShopController>();
		Player.Press(shop.shopItems.GetComponentsInChildren<UIIconSlot>().First(slot => slot.icon is ItemIcon));		// a look at an item: the tooltip's close leaves the shop open
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "ItemShopTooltip", 300));
		TownTests.Press(Object.FindObjectOfType<ItemShopTooltipController>(), "m_dialogalign/m_dialogCloseButton");
		Assert.Equal("ItemShopPanel", UIPanelManager.instance.CurrentPanel.name);
		Assert.Contains("panel UIManager/ItemShopPanel\n", Device.Screen());
		Buy(shop, 1001);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return user.leaf == 500 - 100; }, 300));
		Assert.Equal((500 - 100, 2), ItemSession.Server(s => (me.Leaf, me.Items.Count(i => i.Code == 1001))));
		Player.Press("UIManager/ItemShopPanel/ItemShopController/CloseBtn");

		TownTests.Open<ArenaPanelController>("ArenaBtn", "ArenaPanel");
		const string Recommended = "UIManager/ArenaPanel/ArenaPanelController/m_recommendGroup/m_recommendView0/BuyBtn";
		Player.Press(Recommended);
		Player.Sees(9012, 10);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return user.caramel == 0; }, 300));
		Assert.Equal((0, 1), ItemSession.Server(s => (me.Caramel, me.Items.Count(i => i.Code == 1003))));
		Player.Press(Notice);													// the purchase's notice, OK
		int items = ItemSession.Server(s => me.Items.Count);
		Player.Press(Recommended);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Player.Sees(9013);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		InAppPurchaseManager iap = SystemManager.Instance.inAppPurchase;
		System.Reflection.FieldInfo state = typeof(InAppPurchaseManager).GetField("m_curState", Private);
		Player.Press(Charge + "Caramel/m_chargeCaramelButtons0/m_button");			// the first caramel button's pay button
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return state.GetValue(iap).ToString() == "Failed"; }, 3000));	// the store answered: not paid
		Assert.Equal(1, ItemSession.Server(s => me.Orders.Values.Count(code => code == 101)));	// the order for shop code 101 was opened
		EngineLoop.Run(30);
		Assert.Equal((0, 400, items), ItemSession.Server(s => (me.Caramel, me.Leaf, me.Items.Count)));
		Assert.Equal((0, 400), (user.caramel, user.leaf));
	}

	// The skill panel's leaf charge opens the charge panel's leaf page: 500 leaf for 5 caramel (yes on its price), twice; a third is short (1501) and buys nothing.
	[Fact]
	public void CaramelBuysLeafInTheChargePanelUntilThePurseIsEmpty()
	{
		UserInfoSystem user = TownTests.InTown("shop-cash", "Casher", 3);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("shop-cash"));
		TownTests.Npc(MENU_TYPE.SkillList);
		Player.Press("UIManager/SkillPanel/SkillPanelController/ChargeLeaf");
		for (int i = 1; i <= 2; i++)
		{
			Player.Press(Charge + "Leaf/m_chargeLeafButtons0/m_button");
			Player.Sees(1504, 5);
			TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
			Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return user.leaf == 500 + 500 * i; }, 300));
			Assert.Equal((10 - 5 * i, 500 + 500 * i), ItemSession.Server(s => (me.Caramel, me.Leaf)));
			Player.Press(Notice);
		}
		Player.Press(Charge + "Leaf/m_chargeLeafButtons0/m_button");
		Player.Sees(1501);
		Assert.Equal((0, 1500), ItemSession.Server(s => (me.Caramel, me.Leaf)));
		Assert.Equal((0, 1500), (user.caramel, user.leaf));
	}
}
