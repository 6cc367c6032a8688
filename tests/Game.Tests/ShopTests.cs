using System.Linq;
using UnityEngine;
using Xunit;

// Job 14: shops — item shop (through its panel and tooltip), cash shop, charging (store purchase; the billing stand-in answers unpaid).
public class ShopTests
{
	const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

	[Fact]
	public void CaramelPurchaseFromTheChargePanelReachesTheStoreAndComesBackUnpaid()
	{
		GameServer.Account me = ItemSession.Join("Charge");
		UserInfoSystem user = SystemManager.Instance.userInfo;
		ChargePanelController panel = GlobalUIManager.instance.ChargePanel;
		InAppPurchaseManager iap = SystemManager.Instance.inAppPurchase;
		System.Reflection.FieldInfo state = typeof(InAppPurchaseManager).GetField("m_curState", Private);
		int caramel = user.caramel, leaf = user.leaf;

		panel.PopupCaramel();
		Assert.True(EngineLoop.RunUntil(() => panel.PanelActivated, 300));
		TownTests.Press(panel, "m_chargePanelMgr/Caramel/m_chargeCaramelButtons0/m_button");			// the first caramel button's pay button
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return state.GetValue(iap).ToString() == "Failed"; }, 3000));	// the store answered: not paid
		Assert.Equal(1, ItemSession.Server(s => me.Orders.Values.Count(code => code == 101)));	// the order for shop code 101 was opened
		EngineLoop.Run(30);
		Assert.Equal((caramel, leaf), (user.caramel, user.leaf));
		Assert.Equal((caramel, leaf), ItemSession.Server(s => (me.Caramel, me.Leaf)));
	}

	static (object data, int code) Order(int shopIdx)
	{
		return ItemSession.Call<ShopBuySR>(Packet_id.ShopBuy, (sr, cb) => sr.RequestBuy(cb, new ReqShopBuyData { shopIdx = shopIdx }));
	}

	// Taps the shop's icon of the item, then the tooltip's buy button.
	static void Buy(ItemShopController shop, int code)
	{
		foreach (UIIconSlot slot in shop.shopItems.GetComponentsInChildren<UIIconSlot>())
			if (slot.icon is ItemIcon && ((ItemIcon)slot.icon).item_code == code) slot.Press();
		Assert.True(EngineLoop.RunUntil(() => UIPanelManager.instance.CurrentPanel.name == "ItemShopTooltip", 300));
		TownTests.Press(Object.FindObjectOfType<ItemShopTooltipController>(), "m_BuyBtn");
	}

	[Fact]
	public void AnItemBoughtFromTheShopListIsInTheBagAndAPurseTooShortBuysNothing()
	{
		UserInfoSystem user = TownTests.InTown("shop-buy", "Shopper");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("shop-buy"));
		TownTests.Npc(MENU_TYPE.Item_Shop);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "ItemShopPanel"; }, 600));
		ItemShopController shop = Object.FindObjectOfType<ItemShopController>();
		var weapons = SystemManager.Instance.shopItemList.GetCategorizedList(ItemShopController.Tap_Index.weapon, false);
		Assert.Equal(new uint[] { 1001, 1003 }, weapons.Select(w => w.m_item_code).OrderBy(c => c));

		Buy(shop, 1001);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return user.leaf == 500 - 100; }, 300));
		Assert.Equal((500 - 100, 2), ItemSession.Server(s => (me.Leaf, me.Items.Count(i => i.Code == 1001))));

		ShopItemData special = weapons.Single(w => w.m_item_code == 1003);		// level 5 and 10 caramel (the whole purse): not on a level 1 shelf, sold by the server
		Assert.Equal(0, Order(special.m_shopIdx).code);
		int items = ItemSession.Server(s => me.Items.Count);
		Assert.Equal((int)Packet_result.result_not_enough_cash, Order(special.m_shopIdx).code);
		Assert.Equal((0, items), ItemSession.Server(s => (me.Caramel, me.Items.Count)));
	}

	[Fact]
	public void CaramelBuysLeafInTheCashShopUntilThePurseIsEmpty()
	{
		GameServer.Account me = ItemSession.Join("Cash");
		RecvCashShopBuy Charge(int code)
		{
			var buy = ItemSession.Call<CashShopBuySR>(Packet_id.CashShopBuy, (sr, cb) => sr.RequestCashShopBuy(cb, code));
			RecvCashShopBuy got = (RecvCashShopBuy)buy.data;
			Assert.Equal(buy.code, got.resultCode);
			return got;
		}
		RecvCashShopBuy first = Charge(201);		// 500 leaf for 5 caramel
		Assert.Equal((0, 5, 1000), (first.resultCode, first.caramel, first.leaf));
		Assert.Equal(0, Charge(201).resultCode);
		RecvCashShopBuy refused = Charge(201);
		Assert.Equal((int)Packet_result.result_not_enough_cash, refused.resultCode);
		Assert.Equal((0, 1500), (refused.caramel, refused.leaf));	// the balances the charge panel would show are unchanged
		Assert.Equal((0, 1500), ItemSession.Server(s => (me.Caramel, me.Leaf)));
	}
}
