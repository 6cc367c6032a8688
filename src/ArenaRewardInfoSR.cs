/*
 * Requests arena reward information under "arenaReward", using the same 0/1 type mapping as the
 * reward claim. On success, Receive takes the first record and, when its reward string is set,
 * decodes that string into data. On any other result code the callback gets an empty
 * ServerArenaRewardInfo.
 */
using UnityEngine;
using System.Collections;

public class ArenaRewardInfoSR : PacketDef
{
	public ArenaRewardInfoSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestRewardInfo(RecvCallBack recvCB, bool globalRanking)
	{
		StartCoroutine(Send(recvCB, globalRanking));
	}

	IEnumerator Send(RecvCallBack recvCB, bool globalRanking)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "arenaReward";

		ReqArenaRewardInfo reqData = new ReqArenaRewardInfo();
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
		ServerArenaRewardInfo data;
		if (packet.resultCode == (int)ResultCode.SUCCESS)
		{
			ServerArenaRewardInfo[] array = m_midetorJSON.MappingToObject<ServerArenaRewardInfo[]>(packet.data);
			data = array[0];

			if (!SystemUtil.StringIsNullOrEmpty(data.reward))
			{
				// The reward field holds JSON text of its own, so it needs a second decode pass
				// after the outer array is decoded.
				data.data = m_midetorJSON.MappingToObject<ServerArenaRewardInfo.Data[]>(data.reward);
			}
		}
		else
		{
			data = new ServerArenaRewardInfo();
		}

		recvCB(data, packet.resultCode);
	}
}
