/*
 * Opens a treasure box under "boxOpenWing", sending only the given bCode wrapped in a
 * ReqTreasureWingOpen as JSON. Replies are handled as in the plain box open, each forwarded to
 * Receive.
 */
using UnityEngine;
using System.Collections;

public class TreasureWingOpenSR : PacketDef
{
	public void RequestTreasureWingOpen(RecvCallBack recvCB, int bCode)
	{
		StartCoroutine(Send(recvCB, bCode ));
	}
	
	private IEnumerator Send(RecvCallBack recvCB, int bCode)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "boxOpenWing";
		
		ReqTreasureWingOpen openData = new ReqTreasureWingOpen();
		openData.bCode = bCode;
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
		// A default instance stands for empty reply data; when data is present only the first
		// element of the parsed array is passed on, with the result code.
		RecvTreasureWingOpen newPacket = new RecvTreasureWingOpen();
		
		if(string.IsNullOrEmpty(packet.data) == false)
		{
			RecvTreasureWingOpen[] result = m_midetorJSON.MappingToObject<RecvTreasureWingOpen[]>(packet.data);
			newPacket = result[0];
		}
		
		recvCB(newPacket, packet.resultCode);
	}
}
