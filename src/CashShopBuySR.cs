/*
 * Buys a cash-shop item by shop code under "cashShopBuy". Its connect-failure behavior is
 * ReturnErrorCode rather than Retry. Receive decodes the body as a RecvCashShopBuy array and
 * forwards element 0 with the result code, whatever that code is.
 */
using UnityEngine;
using System.Collections;

public class CashShopBuySR : PacketDef
{
	public CashShopBuySR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; }
	}

	public void RequestCashShopBuy(RecvCallBack recvCB, int shopCode)
	{
		StartCoroutine(Send(recvCB, shopCode));
	}

	IEnumerator Send(RecvCallBack recvCB, int shopCode)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "cashShopBuy";

		ReqCashShopBuy reqData = new ReqCashShopBuy();
		reqData.shopCode = shopCode;

		m_midetorJSON.MappingToJson(reqData);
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
		RecvCashShopBuy data = m_midetorJSON.MappingToObject<RecvCashShopBuy[]>(packet.data)[0];
		recvCB(data, packet.resultCode);
	}
}
