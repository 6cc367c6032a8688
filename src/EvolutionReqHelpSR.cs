/*
 * Sends "evolReqHelp" to ask the listed friends for evolution help. The friend uIdx values are
 * joined into one comma-separated string and sent with evolIdx. The raw reply packet goes to the
 * callback, and the connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;
using System.Collections.Generic;

public class EvolutionReqHelpSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionHelp(RecvCallBack recvCB, int[] frienduIdx, int evolIdx)
	{
		base.StartCoroutine(Send(recvCB, frienduIdx, evolIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int[] frienduIdx, int evolIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolReqHelp";
		
		// Each int becomes a string so string.Join can build the list. For example, {12, 34, 5}
		// becomes "12,34,5", and an empty array becomes an empty string.
		int cnt					= frienduIdx.Length;
		string[] frienduIdxs	= new string[cnt];

		for(int i = 0;i < cnt;i++)
		{
			frienduIdxs[i]		= frienduIdx[i].ToString();
		}
		
		ReqEvolutionHelpData reqData	= new ReqEvolutionHelpData();
		reqData.fUIdxSet		= string.Join(",", frienduIdxs);
		reqData.evolIdx			= evolIdx;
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
