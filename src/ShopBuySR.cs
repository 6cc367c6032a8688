/*
 * Sends a purchase request, serialising the caller's ReqShopBuyData as JSON under "shopBuy", and
 * passes the reply data, parsed as a RecvShopBuyData array, to the callback with the result code.
 * A failed connect uses the ReturnErrorCode behaviour.
 */
using UnityEngine;
using System.Collections;

public class ShopBuySR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.ReturnErrorCode;	}	}
	
	public void RequestBuy(RecvCallBack recvCB,ReqShopBuyData reqData)
	{
		StartCoroutine(Send(recvCB,reqData ));
	}
	
	private IEnumerator Send(RecvCallBack recvCB,ReqShopBuyData reqData)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "shopBuy";
		
		m_midetorJSON.MappingToJson(reqData);
		reqInfo.reqPacket.reqData =	m_midetorJSON.GetWriterString();
		
		return SendPacket(reqInfo );
	}
	
	/// <summary>
	/// Every reply goes to Receive, so the caller sees failure result codes as well as successes.
	/// </summary>
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB); 
		return;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvShopBuyData[] result = m_midetorJSON.MappingToObject<RecvShopBuyData[]>(packet.data);
		
		recvCB(result, packet.resultCode);
	}
}
