/*
 * Sends a quit request without waiting for a reply. SendAppExit starts a coroutine that builds a
 * packet tagged "quit" with no callback, and both response hooks are empty, so any reply is
 * dropped.
 */
using UnityEngine;
using System.Collections;

public class AppExitSR : PacketDef
{
	public AppExitSR() 
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Ignore; }
	}

	// Command Request
	public void SendAppExit()
	{
		StartCoroutine(Send());
	}

	IEnumerator Send()
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = null;

		info.reqPacket.gubun = "quit";
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
	}
}
