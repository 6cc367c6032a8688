using UnityEngine;
using Xunit;

// Job 15: treasure boxes — the town menu (bag and notice through TreasureBoxMenuController), open (with a key), wing open for caramel.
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
		TownTests.InTown("box-open", "Boxer");
		TownTests.Press(null, "TreasureBtn");									// the town's treasure menu: the bag and the notice from the server
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "TreasureBoxMenuPanel"; }, 600));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TreasureBoxMenuView>() != null, 60));
		TreasureBoxMenuView view = Object.FindObjectOfType<TreasureBoxMenuView>();
		Assert.Equal("x5", view.transform.Find("m_boxCountText").GetComponent<SpriteText>().Text);	// the box's view counts the bag's five
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("box-open"));
		int box = ItemSession.Server(s => me.Items.Find(i => i.Code == 2001).Iid);
		RecvTreasureOpen first = Open(view, () => UIPanelManager.instance.CurrentPanel.name == "TreasureResultPanel");	// the opening (for the main PC's job) shown, then its result
		Assert.Equal(0, first.ErrorNumber);
		Assert.Equal(0, first.arenaKey);			// the one key is spent
		Assert.Equal(first.rwItem, ItemSession.Server(s => me.Items.Find(i => i.Iid == first.itemIdx).Code));
		Assert.Equal(4, ItemSession.Server(s => me.Items.Find(i => i.Iid == box).Pcs));
		EngineLoop.Run(10);																// the menu's notice, matched to the box by its code: the combo counts the opening
		int comboMax = (int)SystemManager.Instance.itemTbl.GetItem(2001).m_evolCooltime;
		Assert.Equal(first.cnt < comboMax ? "x" + first.cnt : "MAX", Object.FindObjectOfType<TreasureBoxMenuView>().transform.Find("m_openCombo").GetComponent<SpriteText>().Text);
		Assert.Equal((int)TreasureOpenError.NOT_ENOUGH_KEY, Open(view, () => GlobalUIManager.instance.MessageBox.isShown).ErrorNumber);
		Assert.Equal(first.cnt, ItemSession.Server(s => me.BoxesOpened));
	}

	[Fact]
	public void AWingBoxCostsCaramelUntilTheUserRunsShort()
	{
		GameServer.Account me = ItemSession.Join("Wing");
		for (int caramel = 5; caramel >= 0; caramel -= 5)
		{
			var wing = ItemSession.Call<TreasureWingOpenSR>(Packet_id.BoxWingOpen, (sr, cb) => sr.RequestTreasureWingOpen(cb, 7));
			Assert.Equal(0, wing.code);
			RecvTreasureWingOpen got = (RecvTreasureWingOpen)wing.data;
			Assert.Equal(caramel, got.dbCash);
			Assert.Equal(got.rwItem, ItemSession.Server(s => me.Items.Find(i => i.Iid == got.itemIdx).Code));
		}
		Assert.Equal((int)Packet_result.result_not_enough_cash, ItemSession.Call<TreasureWingOpenSR>(Packet_id.BoxWingOpen, (sr, cb) => sr.RequestTreasureWingOpen(cb, 7)).code);
	}
}
