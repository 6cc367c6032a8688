/*
 * Sends the caller's tutorial status as JSON under "tutStatus" and passes the reply, parsed as a
 * RecvTutorialStatus array, to the callback with the result code.
 */
using UnityEngine;
using System.Collections;

public class TutorialStatusSR : PacketDef
{
	public void RequestTutorialStatus(RecvCallBack recvCB, ReqTutorialStatus stat)
	{
		StartCoroutine(Send( recvCB, stat ));
	}
	
	private IEnumerator Send(RecvCallBack recvCB, ReqTutorialStatus stat)
	{
		ReqInfoDefault recv = new ReqInfoDefault();
		recv.recvCB = recvCB;
		recv.reqPacket.gubun = "tutStatus";

		m_midetorJSON.MappingToJson(stat);
		recv.reqPacket.reqData =	m_midetorJSON.GetWriterString();

		return SendPacket(recv);
	}
	
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
		return;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvTutorialStatus[] result = m_midetorJSON.MappingToObject<RecvTutorialStatus[]>(packet.data);
		
		// A null callback is skipped, so the request can be sent without handling a reply.
		if(recvCB != null)
		{
			recvCB(result, packet.resultCode);
		}
	}
}
