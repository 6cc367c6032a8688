/*
 * Claims an arena reward by sending "arenaRewardGet" with a type field. The first decoded
 * RecvArenaRewardGet goes to the callback with the result code; when the body is null or empty,
 * the callback gets a new empty one instead.
 */
using UnityEngine;
using System.Collections;

public class ArenaRewardGetSR : PacketDef
{
	public ArenaRewardGetSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestRewardGet(RecvCallBack recvCB, bool globalRanking)
	{
		StartCoroutine(Send(recvCB, globalRanking));
	}

	IEnumerator Send(RecvCallBack recvCB, bool globalRanking)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "arenaRewardGet";

		ReqArenaRewardGet reqData = new ReqArenaRewardGet();
		// Global ranking maps to type 0 and the other ranking to type 1. For example,
		// RequestRewardGet(cb, false) sends type 1.
		reqData.type = globalRanking ? 0 : 1;

		info.reqPacket.reqData = m_midetorJSON.MappingToJson(reqData);
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvArenaRewardGet data = new RecvArenaRewardGet();
		if (!SystemUtil.StringIsNullOrEmpty(packet.data))
		{
			RecvArenaRewardGet[] array = m_midetorJSON.MappingToObject<RecvArenaRewardGet[]>(packet.data);
			data = array[0];
		}

		recvCB(data, packet.resultCode);
	}
}
