/*
 * Fetches arena ranking data, with globalRanking choosing the "arenaListAll" or "arenaList"
 * request tag. The reply is routed through checkResult to Receive. Receive passes the first
 * decoded record to the callback with the result code, or an empty RecvRankingData when the body
 * is null or empty.
 */
using UnityEngine;
using System.Collections;

public class ArenaRankingSR : PacketDef
{
	public ArenaRankingSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestArenaRanking(RecvCallBack recvCB, bool globalRanking)
	{
		StartCoroutine(Send(recvCB, globalRanking));
	}

	IEnumerator Send(RecvCallBack recvCB, bool globalRanking)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = globalRanking ? "arenaListAll" : "arenaList";
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvRankingData data = new RecvRankingData();
		if (!string.IsNullOrEmpty(packet.data))
		{
			RecvRankingData[] array = m_midetorJSON.MappingToObject<RecvRankingData[]>(packet.data);
			data = array[0];
		}

		recvCB(data, packet.resultCode);
	}
}
