/*
 * Sends "evolResCsh" with itemIdx and an isKey value taken from useCoupon. The callback gets the
 * first mapped RecvEvolUnlock, or a default one. The connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class EvolutionUnlockSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionUnlock(RecvCallBack recvCB, int itemIdx, int useCoupon)
	{
		base.StartCoroutine(Send(recvCB, itemIdx, useCoupon));
	}

	IEnumerator Send(RecvCallBack recvCB, int itemIdx, int useCoupon)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolResCsh";

		ReqEvolUnlock reqData	= new ReqEvolUnlock();
		reqData.itemIdx			= itemIdx;
		// useCoupon is passed on unchanged as the int isKey, and nothing here limits it to 0 or 1.
		reqData.isKey			= useCoupon;

		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();

		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		// Every reply goes to Receive whatever its result code, and the code travels to the
		// callback with the data.
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvEvolUnlock[] recvData = this.m_midetorJSON.MappingToObject<RecvEvolUnlock[]>(packet.data);
		// A null or empty mapping gives a default object so the callback always gets an instance.
		if(recvData != null && recvData.Length > 0)
		{
			recvCB(recvData[0], packet.resultCode);
		}
		else
		{
			recvCB(new RecvEvolUnlock(), packet.resultCode);
		}
	}

	#endregion RECEIVE
}
