/*
 * Asks for the daily ticket-send list with the "ticketDailyChk" tag and no request body. Receive
 * decodes the body into a RecvArenaTicketSendInfo array. When the body is null or empty, the
 * callback gets null in place of an array, along with the result code.
 */
using UnityEngine;
using System.Collections;

public class ArenaTicketSendListSR : PacketDef
{
	public ArenaTicketSendListSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestArenaTicketSendList(RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;


		info.reqPacket.gubun = "ticketDailyChk";
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvArenaTicketSendInfo[] array = null;
		if (!string.IsNullOrEmpty(packet.data))
		{
			array = m_midetorJSON.MappingToObject<RecvArenaTicketSendInfo[]>(packet.data);
		}

		recvCB(array, packet.resultCode);
	}
}
