/*
 * Opens a billing transaction with a "billStart" request carrying the shop code, product id, price
 * type and current character level. The reply is decoded the same way as the billing-end response.
 * The callback gets the first record, or an empty RecvBillingStart when the body is null or empty,
 * along with the result code.
 */
using UnityEngine;
using System.Collections;

public class BillingStartSR : PacketDef
{
	public BillingStartSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	//request
	public void RequestBillingStart(
		RecvCallBack recvCB, 
		int shopCode, 
		string pid, 
		int systemType)
	{
		StartCoroutine(Send(recvCB, shopCode, pid, systemType));
	}

	IEnumerator Send(RecvCallBack recvCB, int shopCode, string pid, int systemType)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "billStart";

		//애널리틱 정보 전달용
		UserInfoSystem userSystem = SystemManager.Instance.userInfo;
		// The level falls back to 0 when no character is loaded, so the request can still be built
		// before a user object exists.
		int charLevel = userSystem.user != null ? userSystem.user.Level : 0;

		ReqBillingStart reqData = new ReqBillingStart();
		reqData.shopCode = shopCode;
		reqData.pid = pid;
		reqData.priceType = systemType;
		// On the SKT target, the caller's systemType is replaced with the SKT price type.
		if (SystemManager.Instance.m_AndroidTargetType == (int)TargetKind.SKT)
			reqData.priceType = (int)SystemUtil.PriceType.SKT;
		reqData.level = charLevel;

		m_midetorJSON.MappingToJson(reqData);
		info.reqPacket.reqData = m_midetorJSON.GetWriterString();
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		//-결제 초기화는 잘 되는 것 같아서 예외 처리 x
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvBillingStart data;

		if (SystemUtil.StringIsNullOrEmpty(packet.data))
		{
			data = new RecvBillingStart();
		}
		else
		{
			RecvBillingStart[] array = m_midetorJSON.MappingToObject<RecvBillingStart[]>(packet.data);
			data = array[0];
		}

		recvCB(data, packet.resultCode);
	}
}
