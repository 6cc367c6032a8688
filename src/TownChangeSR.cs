/*
 * Requests a town change under "townChg" with no request body and always calls back with a
 * RecvTownChange. The callback gets an empty one when the reply has no data, and otherwise the
 * first element of the parsed array.
 */
using UnityEngine;
using System.Collections;

public class TownChangeSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.ReturnErrorCode;	}	}
	
	public void RequestTownChange(RecvCallBack recvCB)
	{
		StartCoroutine( Send(recvCB));
	}
	
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "townChg";
		
		return SendPacket(reqInfo);
	}
	
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		// All replies reach Receive through this override, so failure codes are passed to the
		// callback as well.
		Receive(packet, recvCB);
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvTownChange result;
		
		if(string.IsNullOrEmpty(packet.data))
		{
			//데이터가 없는건 오류가 아니라 1회까지 변경할수 있는 조건을 충족 못해서임.
			result = new RecvTownChange();
		}
		else
		{
			//오류가 아니라면 1회는 가능한 조건
			result = m_midetorJSON.MappingToObject<RecvTownChange[]>(packet.data)[0];
		}
		recvCB(result, packet.resultCode);
	}
}
