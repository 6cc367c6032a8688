/*
 * Completes a billing transaction by serializing the caller's ReqBillingEnd as the body of a
 * "billEnd" request. The callback gets the reply's first RecvBillingEnd record with the result
 * code, or an empty record when the body is null or empty. checkResult adds no result-code
 * handling and forwards straight to Receive, so the callback must deal with failure codes.
 */
using UnityEngine;
using System.Collections;

public class BillingEndSR : PacketDef
{
	public BillingEndSR() 
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	//request
	public void RequestBillingEnd(RecvCallBack recvCB, ReqBillingEnd data)
	{
		StartCoroutine(Send(recvCB, data));
	}

	IEnumerator Send(RecvCallBack recvCB, ReqBillingEnd reqData)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;

		info.reqPacket.gubun = "billEnd";

		m_midetorJSON.MappingToJson(reqData);
		info.reqPacket.reqData = m_midetorJSON.GetWriterString();
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		//-결제 완료는 잘 되는 것 같아서 예외 처리 x
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvBillingEnd data;

		if (SystemUtil.StringIsNullOrEmpty(packet.data))
		{
			data = new RecvBillingEnd();
		}
		else
		{
			RecvBillingEnd[] array = m_midetorJSON.MappingToObject<RecvBillingEnd[]>(packet.data);
			data = array[0];
		}

		recvCB(data, packet.resultCode);
	}
}
