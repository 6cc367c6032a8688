/*
 * Sends an "evolEnd" request that carries evolIdx in a ReqEvolutionEnd JSON body. The whole mapped
 * RecvEvolutionEndData array goes to the callback unfiltered, with the packet's result code. The
 * connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class EvolutionEndSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionEnd(RecvCallBack recvCB, int evolIdx)
	{
		base.StartCoroutine(Send(recvCB, evolIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int evolIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolEnd";

		ReqEvolutionEnd reqData	= new ReqEvolutionEnd();
		reqData.evolIdx			= evolIdx;

		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();

		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	/// <summary>
	/// checkResult goes straight to Receive, so replies are not filtered by result code here and
	/// the callback has to check the code itself.
	/// </summary>
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvEvolutionEndData[] recvData = this.m_midetorJSON.MappingToObject<RecvEvolutionEndData[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
