/*
 * Requests the shop list under "shopList" with no request body, retrying on connect failure, and
 * delivers the reply data parsed as a RecvShopListData array with the result code.
 */
using UnityEngine;
using System.Collections;

public class ShopListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.Retry;	}	}
	
	public void RequestShopList(RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}
	
	private IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "shopList";
		
		return SendPacket(reqInfo);
	}

	/// <summary>
	/// Only Receive is overridden, so any result checking before it is left to the base class.
	/// </summary>
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvShopListData[] result = m_midetorJSON.MappingToObject<RecvShopListData[]>(packet.data);
		
		recvCB(result, packet.resultCode);
	}
}
