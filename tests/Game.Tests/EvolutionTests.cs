using System.Linq;
using UnityEngine;
using Xunit;

// Evolution, with friends' help — the evolution panel's list (EvolutionPanel), start, ask a Kakao friend, a caramel helper, finish for caramel.
public class EvolutionTests
{
	internal const string Ingredients = "m_pageManager/IngredientsPage/", Waiting = "m_pageManager/WaitingPage/";	// the panel's pages: an item on the anvil, its evolution under way

	// Joon, the seeded level 8 player (the evolution NPC's menu opens at level 7), signed in with his Kakao id (his first login's daily reward taken):
	// the evolution's friend list shows SNS friends, his Kakao friend Mina plays too. The evolution NPC's panel on its no-item page, the sword, evolve
	// (the panel behind the confirm takes no tap), its ingredients' page; a tap on the sword on the anvil, the confirm's cancel takes it back; again,
	// start: while its timer runs only the finish now shows, and a tap on the anvil shows its rate and no cancel; Mina's row asks her help (a help
	// mail to her); a caramel helper in a place; the timer run out, only the complete shows, which ends the evolution with its result (the panel
	// behind it takes no tap), whose OK brings back the no-item page.
	[Fact]
	public void AnEvolutionStartedOnAnItemEndsWithTheEvolvedItemAndAKakaoFriendGetsAHelpMail()
	{
		TownTests.KakaoLogin("10003");
		Player.Press("UIManager/DailyEventPanel/DailyEventController/OKBtn");
		Player.Press("UIManager/DailyEventRewardPanel/DailyEventRewardController/OKBtn");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_list/Joon");
		Player.Press("UIManager/CharSelectPanel/CharSelectCtrler/m_joinBtn");
		Assert.True(EngineLoop.RunUntil(() => SystemManager.Instance.sceneMain is TownSceneMain && ((TownSceneMain)SystemManager.Instance.sceneMain).ready, 600));
		GameServer.Account friend = ItemSession.Server(s => s.AccountByUid("10002")), me = ItemSession.Server(s => s.AccountByUid("10003"));
		TownTests.Npc(MENU_TYPE.Evolution);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "EvolutionPanel"; }, 600));
		EvolutionPanel panel = Object.FindObjectOfType<EvolutionPanel>();
		Page("NoItemPage");												// nothing on the anvil: no start, timer or finish
		UIIconSlot slot = Assert.Single(panel.GetComponentsInChildren<UIIconSlot>(), s => s.icon is ItemIcon);	// the weapons page: the sword
		Assert.Equal(1001, ((ItemIcon)slot.icon).item_code);
		int sword = ItemSession.Server(s => me.Items.Single(i => i.Code == 1001).Iid);
		Player.Press(slot);																// the sword, the confirm popup's evolve, the panel's start
		EvolutionConfirmController confirm = Object.FindObjectOfType<EvolutionConfirmController>();
		Assert.True(EngineLoop.RunUntil(() => confirm.PanelActivated, 60));
		Assert.Equal("50%", confirm.transform.Find("m_evPossibility").GetComponent<SpriteText>().Text);	// the table's rate, as the panel will show it
		Assert.Contains("is under UIManager/EvolutionPack(Clone)/EvolutionConfirmPanel/m_dialogBackPanel:", Device.Press(Device.Path(panel.transform.Find("CloseBtn"))));
		TownTests.Press(confirm, "m_evolveBtn");
		EngineLoop.Run(5);
		Page("IngredientsPage");
		TownTests.Press(panel, "m_origItemView/m_anvilImage");					// the sword on the anvil tapped: the confirm, whose cancel puts it back in the bag
		TownTests.Press(confirm, "m_hideOnProgress/m_cancelBtn");
		Assert.True(EngineLoop.RunUntil(() => Device.Screen().Contains("m_pageManager/NoItemPage"), 60));
		Player.Press(slot);																// on the anvil again
		TownTests.Press(confirm, "m_evolveBtn");
		EngineLoop.Run(5);
		TownTests.Press(panel, Ingredients + "m_startBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Evolutions.Count) == 1; }, 300));
		GameServer.Evolution evol = ItemSession.Server(s => me.Evolutions[0]);
		Assert.Equal((sword, 3), ItemSession.Server(s => (evol.Iid, me.Items.Where(i => i.Code == 2001).Sum(i => i.Pcs))));	// two of the five potions spent
		UIStateToggleBtn time = panel.transform.Find(Waiting + "m_remainingTime").GetComponent<UIStateToggleBtn>();
		Assert.True(EngineLoop.RunUntil(() => time.Text != "", 300));			// the panel shows the evolution in progress, at the server's rate
		Assert.Equal("성공 확률 50%", panel.transform.Find(Waiting + "m_possibility").GetComponent<SpriteText>().Text);
		Assert.Equal(5000, evol.Rate);
		Assert.Contains(panel.GetComponentsInChildren<EvolutionIngredientView>(), v => v.transform.Find("m_countText").GetComponent<SpriteText>().Text.StartsWith("3"));	// the potions left
		Finish("m_evImmediateBtn", "m_evCompleteBtn");
		TownTests.Press(panel, "m_origItemView/m_anvilImage");					// the anvil tapped while it runs: its rate, and no cancel
		Assert.True(EngineLoop.RunUntil(() => confirm.PanelActivated, 60));
		Assert.Equal("50%", confirm.transform.Find("m_evPossibility").GetComponent<SpriteText>().Text);
		Assert.DoesNotContain("m_cancelBtn", Device.Screen());
		Player.Press("UIManager/EvolutionPack(Clone)/EvolutionConfirmPanel/m_dialogCloseButton");
		Assert.True(EngineLoop.RunUntil(() => !confirm.PanelActivated, 60));

		TownTests.Press(panel, Waiting + "m_addFriendButtons0");					// a friend's place: the Kakao friend's row asks its help
		EvolutionFriendController help = Object.FindObjectOfType<EvolutionFriendController>();
		Assert.True(EngineLoop.RunUntil(() => help.PanelActivated, 60));
		Player.Press("UIManager/EvolutionPack(Clone)/EvolutionFriendPanel/EvolutionFriendController/m_friendList/EvolutionFriendListItem(Clone)/m_sendHelpBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => friend.Mails.Count(m => m.Type == RecvMailType.Help && m.EvolIdx == evol.Idx)) == 1; }, 300));
		Player.Sees(7004);
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => !help.PanelActivated, 60));
		TownTests.Press(panel, Waiting + "m_addFriendButtons0");					// the place again: the caramel friend, yes
		Assert.True(EngineLoop.RunUntil(() => help.PanelActivated, 60));
		TownTests.Press(help, "m_addCashFriendBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Caramel) == 10 - 2; }, 300));
		EngineLoop.Run(5);
		Assert.Equal(DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4106).text, help.transform.Find("m_friendSlotNames0").GetComponent<SpriteText>().Text);	// its slot: the caramel friend
		TownTests.Press(help, "m_closeBtn");
		Assert.True(EngineLoop.RunUntil(() => !help.PanelActivated, 60));
		TownTests.Press(panel, "CloseBtn");								// the panel closed, for its NPC
		EngineLoop.Run(30);
		// The panel listed again: its helpers (frndHelp) fill the first portrait and hide that slot's add button.
		TownTests.Npc(MENU_TYPE.Evolution);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return panel.PanelActivated; }, 600));
		UIButton[] add = Enumerable.Range(0, 3).Select(i => panel.transform.Find(Waiting + "m_addFriendButtons" + i).GetComponent<UIButton>()).ToArray();
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return !add[0].renderer.enabled; }, 300));
		Assert.True(add[1].renderer.enabled);

		Assert.Equal("ok", Device.Command("wait 60"));
		EngineLoop.Run(60);
		Finish("m_evCompleteBtn", "m_evImmediateBtn");
		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		try { TownTests.Press(panel, Waiting + "m_evCompleteBtn"); Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return Object.FindObjectOfType<EvolutionResultController>().PanelActivated; }, 300)); }
		finally { System.Console.SetOut(console); }
		Assert.DoesNotContain("Backpanel is not set", log.ToString());		// the result lays itself out on its back panel
		Assert.Contains("is under UIManager/EvolutionPack(Clone)/EvolutionResultPanel/m_dialogBackPanel:", Device.Press(Device.Path(panel.transform.Find(Waiting + "m_addFriendButtons1"))));
		Assert.Equal(0, ItemSession.Server(s => me.Evolutions.Count));
		Assert.Equal(10 - 2, ItemSession.Server(s => me.Caramel));			// the helper's 2
		Assert.Equal(1003, ItemSession.Server(s => me.Items.Single(i => i.Iid == sword).Code));
		TownTests.Press(Object.FindObjectOfType<EvolutionResultController>(), "m_okBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return Device.Screen().Contains("m_pageManager/NoItemPage"); }, 300));
		Page("NoItemPage");												// the list again: none of the ended evolution's texts or buttons
	}

	// The panel's page shown, of its three: its own parts and none of the others'.
	static void Page(string shown)
	{
		string screen = Device.Screen();
		foreach (string page in new[] { "NoItemPage", "IngredientsPage", "WaitingPage" })
			Assert.True(screen.Contains("EvolutionPanel/m_pageManager/" + page) == (page == shown), page + ":\n" + screen);
	}

	// The evolution's finish: of its two buttons, the one shown, the other not.
	static void Finish(string shown, string hidden)
	{
		string screen = Device.Screen();
		Assert.Contains("/" + shown + "  UIButton", screen);
		Assert.DoesNotContain("/" + hidden, screen);						// nor what is on it (the finish now's price)
	}
}
