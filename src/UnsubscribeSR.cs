/*
 * Sends a user-leave request under "userLeave" with no request body, retrying on connect failure,
 * and hands every reply packet and its result code unchanged to the callback.
 */
using UnityEngine;
using System.Collections;

public class UnsubscribeSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.Retry;	}	}
	
	
	
	public void RequestUnsubscribe(RecvCallBack recvCB)
	{
		StartCoroutine( Send(recvCB));
	}
	
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "userLeave";
		
		return SendPacket(reqInfo);
	}
	
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
		return;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		// recvCB is invoked without a null check, so callers must pass one.
		recvCB(packet, packet.resultCode);
	}
}
