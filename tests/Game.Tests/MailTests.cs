using System.Linq;
using Xunit;

// Job 17: mail — list, receive item, accept a ticket / help, delete.
public class MailTests
{
	static RecvMailData[] List()
	{
		var list = ItemSession.Call<MailListSR>(Packet_id.MailList, (sr, cb) => sr.RequestMailList(cb));
		Assert.Equal(0, list.code);
		return (RecvMailData[])list.data;
	}

	[Fact]
	public void ReceivedMailGoesToTheBagAndTicketsAndLeavesTheList()
	{
		GameServer.Account me = ItemSession.Join("Mail");
		RecvMailData[] mails = List();
		Assert.Equal(2, mails.Length);
		RecvMailData item = mails.Single(m => m.type == RecvMailType.Item);
		RecvMailData ticket = mails.Single(m => m.type == RecvMailType.Ticket);
		int ticketsBefore, piecesBefore;
		lock (GameServer.LocalGameServer.EnsureStarted().State)
		{
			ticketsBefore = me.Ticket;
			piecesBefore = me.Items.Where(i => i.Code == item.code).Sum(i => i.Pcs);
		}

		Assert.Equal(0, ItemSession.Call<MailReceiveItemSR>(Packet_id.MailItemRecv, (sr, cb) => sr.RequestMailReceiveItem(cb, item.idx)).code);
		Assert.Equal(0, ItemSession.Call<MailAcceptHelpSR>(Packet_id.MailAcceptHelp, (sr, cb) => sr.RequestMailAcceptHelp(cb, ticket.idx)).code);

		Assert.Empty(List());
		lock (GameServer.LocalGameServer.EnsureStarted().State)
		{
			Assert.Equal(piecesBefore + item.pcs, me.Items.Where(i => i.Code == item.code).Sum(i => i.Pcs));
			Assert.Equal(ticketsBefore + ticket.pcs, me.Ticket);
		}
	}

	[Fact]
	public void DeletedMailIsGoneAndCannotBeTakenOrDeletedAgain()
	{
		ItemSession.Join("MailDel");
		int idx = List()[0].idx;
		Assert.Equal(0, ItemSession.Call<MailDeleteSR>(Packet_id.MailDelete, (sr, cb) => sr.RequestDelete(cb, idx)).code);
		Assert.DoesNotContain(List(), m => m.idx == idx);
		Assert.NotEqual(0, ItemSession.Call<MailDeleteSR>(Packet_id.MailDelete, (sr, cb) => sr.RequestDelete(cb, idx)).code);
		Assert.NotEqual(0, ItemSession.Call<MailReceiveItemSR>(Packet_id.MailItemRecv, (sr, cb) => sr.RequestMailReceiveItem(cb, idx)).code);
	}
}
