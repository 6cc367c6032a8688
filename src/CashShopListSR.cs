/*
 * Fetches the cash-shop item list, choosing the request tag from the Android target type:
 * "cashShopList" for the Android market and "cashShopListSK" for the SKT target. Receive decodes
 * the whole body as a CashItemInfo array and passes it to the callback with the result code.
 */
using UnityEngine;
using System.Collections;

public class CashShopListSR : PacketDef
{
	public CashShopListSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestCashShopList(RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		if (SystemManager.Instance.m_AndroidTargetType == ((int)TargetKind.AndroidMarket))
		{
			info.reqPacket.gubun = "cashShopList";
		}
		else if (SystemManager.Instance.m_AndroidTargetType == ((int)TargetKind.SKT))
		{
			info.reqPacket.gubun = "cashShopListSK";
		}


		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		CashItemInfo[] data = m_midetorJSON.MappingToObject<CashItemInfo[]>(packet.data);
		recvCB(data, packet.resultCode);
	}
}
