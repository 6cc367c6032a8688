/*
 * Requests the skill list under "getSkillList" with no request body, retrying on connect failure,
 * and delivers the reply parsed as a RecvSkillListData array with the result code.
 */
using UnityEngine;
using System.Collections;

public class SkillListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.Retry;	}	}
	
	public void RequestSkillList( RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}
	
	private IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "getSkillList";
		
		return SendPacket(reqInfo);
	}
	
	/// <summary>
	/// Only Receive is overridden, so any result checking before it is left to the base class.
	/// </summary>
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvSkillListData[] result = m_midetorJSON.MappingToObject<RecvSkillListData[]>(packet.data);
		
		recvCB(result, packet.resultCode);
	}
}
