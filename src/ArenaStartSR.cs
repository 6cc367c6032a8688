/*
 * Sends an "arenaStart" request with serialized enemy data and hands the parsed reply to the
 * caller's callback. RequestArenaStart runs Send as a coroutine, which builds the packet for
 * SendPacket; the reply goes through checkResult to Receive. Failed connections are retried.
 */
using UnityEngine;
using System.Collections;

public class ArenaStartSR : PacketDef
{
	public ArenaStartSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestArenaStart(RecvCallBack recvCB, ReqEnemyData reqData)
	{
		StartCoroutine(Send(recvCB, reqData));
	}

	IEnumerator Send(RecvCallBack recvCB, ReqEnemyData reqData)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "arenaStart";

		// The shared serializer must map reqData before GetWriterString reads its output.
		m_midetorJSON.MappingToJson(reqData);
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
		// Uses the first entry when the data holds one.
		ReceiveEnemyData[] list = m_midetorJSON.MappingToObject<ReceiveEnemyData[]>(packet.data);
		ReceiveEnemyData data = (list != null && list.Length > 0) ? list[0] : default(ReceiveEnemyData);
		// No success check is made here; the callback gets the result code as is, with a default
		// value when the data is empty.
		recvCB(data, packet.resultCode);
	}
}
