using System.Linq;
using UnityEngine;
using Xunit;

// Job 12: evolution, with friends' help — the evolution panel's list (EvolutionPanel), start, ask friends, finish for caramel.
public class EvolutionTests
{
	static EvolutionListData List()
	{
		var list = ItemSession.Call<EvolutionListSR>(Packet_id.EvolutionList, (sr, cb) => sr.RequestEvolutionList(cb));
		Assert.Equal(0, list.code);
		return (EvolutionListData)list.data;
	}

	[Fact]
	public void AnEvolutionStartedOnAnItemEndsWithTheEvolvedItemAndFriendsGetAHelpMail()
	{
		TownTests.InTown("evol-start", "Evolva", 7);								// the evolution NPC's menu opens at level 7
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("evol-start"));
		TownTests.Npc(MENU_TYPE.Evolution);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "EvolutionPanel"; }, 600));
		EvolutionPanel panel = Object.FindObjectOfType<EvolutionPanel>();
		UIIconSlot slot = Assert.Single(panel.GetComponentsInChildren<UIIconSlot>(), s => s.icon is ItemIcon);	// the weapons page: the sword
		Assert.Equal(1001, ((ItemIcon)slot.icon).item_code);
		int sword = ItemSession.Server(s => me.Items.Single(i => i.Code == 1001).Iid);
		int shield = ItemSession.Server(s => me.Items.Single(i => i.Code == 1002).Iid);
		Assert.Equal(-201, ItemSession.Call<EvolutionStartSR>(Packet_id.EvolutionStart, (sr, cb) => sr.RequestEvolutionStart(cb, shield)).code);	// 1002 has no evolution
		slot.Press();																// the sword, the confirm popup's evolve, the panel's start
		EvolutionConfirmController confirm = Object.FindObjectOfType<EvolutionConfirmController>();
		Assert.True(EngineLoop.RunUntil(() => confirm.PanelActivated, 60));
		TownTests.Press(confirm, "m_evolveBtn");
		EngineLoop.Run(5);
		TownTests.Press(panel, "m_startBtn");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Evolutions.Count) == 1; }, 300));

		EvolutionListData list = List();
		Assert.Equal(0, list.evDataIndex);			// the one in progress
		EvolutionStatusData evol = list.evolve[list.evDataIndex];
		Assert.Equal(1001, evol.baseItem);			// the evolving item's code
		ItemManager bag = new ItemSystem().itemMgr;
		bag.InitializeInvenFromEvolutionData(list);
		Assert.Equal(3, bag.GetInvenFromItemCode(2001).nps);		// two of the five potions spent

		int[] friends = ItemSession.Server(s => me.Friends.ToArray());
		Assert.Equal(0, ItemSession.Call<EvolutionReqHelpSR>(Packet_id.EvolutionHelp, (sr, cb) => sr.RequestEvolutionHelp(cb, friends, evol.idx)).code);
		Assert.All(friends, f => Assert.Equal(1, ItemSession.Server(s => s.Account(f).Mails.Count(m => m.Type == RecvMailType.Help && m.EvolIdx == evol.idx))));

		UIStateToggleBtn time = panel.transform.Find("m_remainingTime").GetComponent<UIStateToggleBtn>();
		Assert.True(EngineLoop.RunUntil(() => time.Text != "", 300));			// the panel shows the evolution in progress
		TownTests.Press(panel, "m_addFriendButtons0");					// a friend's place: the caramel friend, yes
		EvolutionFriendController help = Object.FindObjectOfType<EvolutionFriendController>();
		Assert.True(EngineLoop.RunUntil(() => help.PanelActivated, 60));
		TownTests.Press(help, "m_addCashFriendBtn");
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Caramel) == 10 - 2; }, 300));
		EngineLoop.Run(5);
		Assert.Equal(DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4106).text, help.transform.Find("m_friendSlotNames0").GetComponent<SpriteText>().Text);	// its slot: the caramel friend
		TownTests.Press(help, "m_closeBtn");
		// The panel listed again: its helpers (frndHelp) fill the first portrait and hide that slot's add button.
		TownTests.Npc(MENU_TYPE.Evolution);
		UIButton[] add = Enumerable.Range(0, 3).Select(i => panel.transform.Find("m_addFriendButtons" + i).GetComponent<UIButton>()).ToArray();
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return !add[0].renderer.enabled; }, 300));
		Assert.True(add[1].renderer.enabled);

		TownTests.Press(panel, "m_evImmediateBtn");						// the finish now for caramel, OK
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return ItemSession.Server(s => me.Evolutions.Count) == 0; }, 300));
		Assert.Equal(10 - 2 - 5, ItemSession.Server(s => me.Caramel));		// the helper's 2 and the finish's 5
		Assert.Equal(1003, ItemSession.Server(s => me.Items.Single(i => i.Iid == sword).Code));
	}
}
