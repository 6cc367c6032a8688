using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Mail — the mailbox opened by a tap on the town's mail notice: its list, receive an item / a ticket, delete.
public class MailTests
{
	// In town, the mail notice tapped: the mailbox's rows, each a mail the server holds.
	static MailListItem[] Mailbox(string uid, string nick)
	{
		TownTests.InTown(uid, nick);
		return Mailbox();
	}

	internal static MailListItem[] Mailbox()
	{
		TownTests.Press(Object.FindObjectOfType<NoticeIconController>(), "m_icons0");
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "MailboxPanel"; }, 600));
		return Object.FindObjectOfType<MailboxController>().GetComponentsInChildren<MailListItem>();
	}

	// Presses a button of a mail's row (and the OK of the popup it asks, when it asks one) and waits until the row has left the list.
	internal static void Press(MailListItem row, string button, bool confirm = false)
	{
		TownTests.Press(row, button);
		if (confirm)
		{
			Assert.True(EngineLoop.RunUntil(() => GlobalUIManager.instance.MessageBox.isShown, 60));
			TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		}
		Assert.True(EngineLoop.RunUntil(() => { Thread.Sleep(1); return row == null; }, 300));
	}

	[Fact]
	public void ReceivedMailGoesToTheBagAndTicketsAndLeavesTheList()
	{
		MailListItem[] rows = Mailbox("mail-get", "Postie");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("mail-get"));
		Assert.Equal(2, rows.Length);
		GameServer.Mail item = ItemSession.Server(s => me.Mails.Single(m => m.Type == RecvMailType.Item));
		GameServer.Mail ticket = ItemSession.Server(s => me.Mails.Single(m => m.Type == RecvMailType.Ticket));
		int ticketsBefore = ItemSession.Server(s => me.Ticket), piecesBefore = ItemSession.Server(s => me.Items.Where(i => i.Code == item.Code).Sum(i => i.Pcs));

		Press(rows.Single(r => r.ItemCode == item.Code), "m_getButton");
		Press(rows.Single(r => r.ItemCode == -1), "m_ticketButton");

		Assert.Empty(ItemSession.Server(s => me.Mails.ToArray()));
		Assert.Equal(piecesBefore + item.Pcs, ItemSession.Server(s => me.Items.Where(i => i.Code == item.Code).Sum(i => i.Pcs)));
		Assert.Equal(ticketsBefore + ticket.Pcs, ItemSession.Server(s => me.Ticket));
		Assert.Equal(ItemSession.Server(s => me.Ticket), SystemManager.Instance.userInfo.ticket);
	}

	// An item mail into a bag the server holds full: the answer the mailbox reads for it shows the bag-full popup; the mail stays.
	[Fact]
	public void AnItemMailIntoAFullBagShowsTheBagFullPopupAndStays()
	{
		MailListItem[] rows = Mailbox("mail-full", "Fullie");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("mail-full"));
		ItemSession.Server(s => me.InvenMax = me.Bag.Count());		// the bag as full as earlier play would leave it
		TownTests.Press(rows.Single(r => r.ItemCode == 3001), "m_getButton");
		Player.Sees(3002);
		Assert.Equal(2, ItemSession.Server(s => me.Mails.Count));
	}

	[Fact]
	public void DeletedMailIsGoneFromTheServer()
	{
		MailListItem[] rows = Mailbox("mail-del", "Posted");
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("mail-del"));
		Press(rows[0], "m_deleteMsgButton", true);
		Assert.Single(ItemSession.Server(s => me.Mails.ToArray()));
		Assert.Single(Object.FindObjectOfType<MailboxController>().GetComponentsInChildren<MailListItem>());
	}

	// A new Kakao player's mail holds his Kakao friend Mina's request for help with her evolution (its row, as the ticket's, shows its text): its accept
	// adds him to her helpers.
	[Fact]
	public void ANewKakaoPlayersHelpMailFromAKakaoFriendIsAccepted()
	{
		string uid = (730000000 + System.Environment.TickCount % 10000000).ToString();
		TownTests.InTown(uid, "Helpy", true);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid(uid)), mina = ItemSession.Server(s => s.AccountByUid("10002"));
		MailListItem[] rows = Mailbox();
		Assert.Contains("UIListItemContainer  \"Mina\"  \"진화를 도와주세요!\"", Device.Screen());
		Assert.Contains("UIListItemContainer  \"Mina\"  \"아레나 티켓을 보냈어요!\"", Device.Screen());
		Assert.Single(rows, r => r.ItemCode == -1 && Device.Press(Device.Path(r.transform.Find("m_acceptButton"))) == null);	// the help mail's accept
		Player.Sees(3004);
		Assert.Contains(me.UIdx, ItemSession.Server(s => mina.Evolutions[0].Helpers.ToArray()));
		Assert.DoesNotContain(ItemSession.Server(s => me.Mails.ToArray()), m => m.Type == RecvMailType.Help);
	}
}
