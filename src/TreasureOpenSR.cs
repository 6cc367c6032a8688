/*
 * Opens a treasure box under "boxOpen" with the caller's ReqTreasureOpen as JSON. Every reply is
 * forwarded to Receive, which always passes a RecvTreasureOpen and the result code to the
 * callback.
 */
using UnityEngine;
using System.Collections;

public class TreasureOpenSR : PacketDef
{	
	public void RequestTreasureOpen(RecvCallBack recvCB, ReqTreasureOpen openData)
	{
		StartCoroutine(Send(recvCB,openData ));
	}
	
	private IEnumerator Send(RecvCallBack recvCB,ReqTreasureOpen openData)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "boxOpen";
		
		m_midetorJSON.MappingToJson(openData);
		reqInfo.reqPacket.reqData =	m_midetorJSON.GetWriterString();
		
		return SendPacket(reqInfo );
	}
	
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);

		return;
	}
	
	protected override void Receive(RecvDataDefault packet,RecvCallBack recvCB)
	{
		// Starting from a default instance lets an empty data field still give a non-null object;
		// otherwise only the first parsed element is kept.
		RecvTreasureOpen newPacket = new RecvTreasureOpen();
		
		if(string.IsNullOrEmpty(packet.data) == false)
		{
			RecvTreasureOpen[] result = m_midetorJSON.MappingToObject<RecvTreasureOpen[]>(packet.data);
			newPacket = result[0];
		}
		
		recvCB(newPacket, packet.resultCode);
	}
}
