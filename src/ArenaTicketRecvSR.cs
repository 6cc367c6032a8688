/*
 * Sends a ticketYN choice under the "ticketYN" tag. The callback receives the raw response packet,
 * not a decoded body, together with its result code.
 */
using UnityEngine;
using System.Collections;

public class ArenaTicketRecvSR : PacketDef
{
	public ArenaTicketRecvSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestArenaRecv(RecvCallBack recvCB, int ticketYN)
	{
		StartCoroutine(Send(recvCB, ticketYN));
	}

	IEnumerator Send(RecvCallBack recvCB, int ticketYN)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "ticketYN";

		ReqArenaTicketRecv d;
		d.YN = ticketYN;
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
		// Callers get the RecvDataDefault itself and must read its data or resultCode fields
		// themselves.
		recvCB(packet, packet.resultCode);
	}
}
