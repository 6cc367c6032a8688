/*
 * Sends an arena ticket to the recipient index toIdx under "ticketSend" and returns the raw
 * response packet to the callback. Unlike the ranking and reward requests, its connect-failure
 * behavior is ReturnErrorCode rather than Retry.
 */
using UnityEngine;
using System.Collections;

public class ArenaTicketSendSR : PacketDef
{
	public ArenaTicketSendSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; }
	}

	public void RequestArenaTicketSend(RecvCallBack recvCB, int toIdx)
	{
		StartCoroutine(Send(recvCB, toIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int toIdx)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "ticketSend";

		ReqArenaTicketSend d;
		d.toIdx = toIdx;
		m_midetorJSON.MappingToJson(d);

		info.reqPacket.reqData = m_midetorJSON.GetWriterString();
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		recvCB(packet, packet.resultCode);
	}
}
