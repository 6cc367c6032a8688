/*
 * Starts an evolution for an item with "evolStart", sending itemIdx in a ReqEvolutionStart JSON
 * body. The raw reply packet and its result code go to the callback. The connect-failure behavior
 * is ReturnErrorCode.
 */
using System.Collections;

public class EvolutionStartSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionStart(RecvCallBack recvCB, int itemIdx)
	{
		base.StartCoroutine(Send(recvCB, itemIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int itemIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolStart";

		ReqEvolutionStart reqData	= new ReqEvolutionStart();
		reqData.itemIdx				= itemIdx;

		// GetWriterString reads what MappingToJson just wrote, so the order of these two lines
		// matters.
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
		recvCB(packet, packet.resultCode);
	}

	#endregion RECEIVE
}
