/*
 * Sends an "evolEndCsh" request whose reqData is a ReqEvolutionEnd holding the given evolIdx as
 * JSON. The reply is mapped to a RecvEvolCashEndData array and passed to the callback. The
 * connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class EvolutionCashEndSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionCashEnd(RecvCallBack recvCB, int evolIdx)
	{
		base.StartCoroutine(Send(recvCB, evolIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int evolIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolEndCsh";

		ReqEvolutionEnd reqData	= new ReqEvolutionEnd();
		reqData.evolIdx			= evolIdx;

		// GetWriterString reads back what MappingToJson just wrote, so these two calls must stay
		// in this order.
		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();

		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvEvolCashEndData[] recvData = this.m_midetorJSON.MappingToObject<RecvEvolCashEndData[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
