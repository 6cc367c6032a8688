/*
 * Reports the end of an arena match and hands the first result record to the caller.
 * RequestArenaEnd runs Send as a coroutine, which serializes endInfo into the body of an
 * "arenaEnd" packet. The reply goes through checkResult into Receive, which logs a warning on a
 * non-success code but still invokes the callback.
 */
using UnityEngine;
using System.Collections;

public class ArenaEndSR : PacketDef
{
	public ArenaEndSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestArenaEnd(RecvCallBack recvCB, ReqArenaEnd endInfo)
	{
		StartCoroutine(Send(recvCB, endInfo));
	}

	IEnumerator Send(RecvCallBack recvCB, ReqArenaEnd endInfo)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "arenaEnd";

		// MappingToJson fills the shared writer, and GetWriterString on the next line reads back
		// the text it produced.
		m_midetorJSON.MappingToJson(endInfo);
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
		if (packet.resultCode != (int)ResultCode.SUCCESS)
			DebugUtil.Warning("ArenaEndSR result code : " + packet.resultCode);

		// Uses the first entry when the data holds one.
		RecvArenaEnd[] list = m_midetorJSON.MappingToObject<RecvArenaEnd[]>(packet.data);
		RecvArenaEnd data = (list != null && list.Length > 0) ? list[0] : default(RecvArenaEnd);
		recvCB(data, packet.resultCode);
	}
}
