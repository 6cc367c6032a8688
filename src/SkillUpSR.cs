using UnityEngine;
using System.Collections;

/// <summary>
/// Sends a skill level-up under "skillLevelUp" with the caller's ReqSkillUpData as JSON, returning
/// an error code on connect failure, and passes the reply parsed as a RecvSkillUpData array to the
/// callback with the result code.
/// </summary>
public class SkillUpSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.ReturnErrorCode;	}	}
	
	public void RequestSkillUp( RecvCallBack recvCB,ReqSkillUpData reqData)
	{
		StartCoroutine(Send(recvCB,reqData ));
	}

	private IEnumerator Send(RecvCallBack recvCB,ReqSkillUpData reqData)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "skillLevelUp";
		// The body is the string MappingToJson returns; the next line runs the serializer a second
		// time only to build the log text.
		reqInfo.reqPacket.reqData =	m_midetorJSON.MappingToJson(reqData);
		
		DebugUtil.Log("SkillUp send : "+m_midetorJSON.MappingToJson(reqData));
		return SendPacket(reqInfo );
	}
		
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvSkillUpData[] result = m_midetorJSON.MappingToObject<RecvSkillUpData[]>(packet.data);
		
		recvCB(result, packet.resultCode);
	}
	
	/// <summary>
	/// Every reply is forwarded to Receive, so failure codes reach the callback too.
	/// </summary>
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
		return;
	}
}
