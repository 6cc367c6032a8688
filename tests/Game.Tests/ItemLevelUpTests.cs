using UnityEngine;
using Xunit;

// Job 11: item level-up — an enchant through the inventory tooltip and ItemLvUpCtrler, and its price table.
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
		Assert.Equal("36", lvUp.transform.Find("m_priceLeaf").GetComponent<UIStateToggleBtn>().Text);		// the price shown: a level 1 special weapon's
		TownTests.Press(lvUp, "m_yesBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return bag.GetInvenFromGUID(sword).level == 1; }, 300));
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("lvup-sword"));
		Assert.Equal((1, 600 - 36, 600 - 36), ItemSession.Server(s => (me.Items.Find(i => i.Iid == sword).Level, me.Leaf, user.leaf)));	// the price shown, taken on both sides (of 500 and day 1's 100 leaf)
		TownTests.Press(lvUp, "m_OkBtn");									// the result's OK closes the panel
		Assert.True(EngineLoop.RunUntil(() => !lvUp.PanelActivated, 60));
	}

	[Theory]
	[InlineData(true, 4, 2, 36)]		// below level 5: the first row
	[InlineData(true, 5, 2, 41)]		// level 5 starts the second row
	[InlineData(false, 0, 6, 108)]		// level 0 falls into the first row too
	[InlineData(false, 99, 6, 428)]		// 40 and above: the last row
	[InlineData(true, 20, 1, 0)]		// grades 0 and 1 cost nothing
	public void LevelUpPriceFollowsTheLevelRowAndGradeColumn(bool weapon, int level, int grade, int price)
	{
		Assert.Equal(price, ItemLvUpPrice.GetPrice(weapon, level, grade));
	}
}
