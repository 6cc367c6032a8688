/*
 * Requests the treasure notice under "boxNotice" with no request body and hands the raw reply
 * packet and result code to the callback, with every reply routed to Receive.
 */
using UnityEngine;
using System.Collections;

public class TreasureNoticeSR : PacketDef
{
	public void RequestTreasureNotice(RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}
	
	private IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "boxNotice";
		
		return SendPacket(reqInfo);
	}
	
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
		return ;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		recvCB(packet, packet.resultCode);
	}
}
