using UnityEngine;
using Xunit;

// Item level-up — an enchant through the inventory tooltip and ItemLvUpCtrler, for the price its table gives, and a purse too short.
public class ItemLevelUpTests
{
	[Fact]
	public void EnchantRaisesTheItemLevelForTheLeafPriceItShows()
	{
		UserInfoSystem user = TownTests.InTown("lvup-sword", "Levia");
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		int sword = bag.GetInvenFromItemCode(1001).iid;
		Assert.Equal(0, bag.GetInvenFromGUID(sword).level);

		InventoryTests.Tap(inven, sword, "m_lvUpBtn");						// the tooltip's level-up opens ItemLvUpCtrler
		ItemLvUpCtrler lvUp = Object.FindObjectOfType<ItemLvUpCtrler>();
		Assert.True(EngineLoop.RunUntil(() => lvUp.PanelActivated, 300));
		Assert.Equal("36", lvUp.transform.Find("m_PhaseBack0/m_levelCountGroup/m_priceLeaf").GetComponent<UIStateToggleBtn>().Text);		// the price shown: a level 1 special weapon's
		TownTests.Press(lvUp, "m_PhaseBack0/m_yesBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return bag.GetInvenFromGUID(sword).level == 1; }, 300));
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("lvup-sword"));
		Assert.Equal((1, 600 - 36, 600 - 36), ItemSession.Server(s => (me.Items.Find(i => i.Iid == sword).Level, me.Leaf, user.leaf)));	// the price shown, taken on both sides (of 500 and day 1's 100 leaf)
		TownTests.Press(lvUp, "m_PhaseBack2/m_OkBtn");									// the result's OK closes the panel
		Assert.True(EngineLoop.RunUntil(() => !lvUp.PanelActivated, 60));
	}

	// A purse short of the price shown: the yes asks to charge what is missing, and nothing is sent.
	[Fact]
	public void APurseShortOfThePriceAsksToChargeTheRest()
	{
		UserInfoSystem user = TownTests.InTown("lvup-short", "Shorty", 1, before: a => a.Leaf = 20);
		InventoryCtrler inven = TownTests.Open<InventoryCtrler>("InvenQuickBtn", "InventoryPanel");
		ItemManager bag = user.user.reactor.itemMgr;
		int sword = bag.GetInvenFromItemCode(1001).iid;
		InventoryTests.Tap(inven, sword, "m_lvUpBtn");
		ItemLvUpCtrler lvUp = Object.FindObjectOfType<ItemLvUpCtrler>();
		TownTests.Press(lvUp, "m_PhaseBack0/m_yesBtn");
		Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
		Assert.Equal("잎사귀가 16 더 필요합니다. 지금 충전할까요?", GlobalUIManager.instance.MessageBox.transform.Find("m_msgText").GetComponent<SpriteText>().Text);	// 36 less the 20 held
		EngineLoop.Run(30);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("lvup-short"));
		Assert.Equal((0, 20), ItemSession.Server(s => (me.Items.Find(i => i.Iid == sword).Level, me.Leaf)));
	}
}
