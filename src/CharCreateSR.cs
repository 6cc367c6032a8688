/*
 * Creates a character by serializing a ReqMakeCharData under "makeChar", with the user index set
 * on the packet. Unlike the other request classes alongside it, this one passes false as
 * SendPacket's second argument. The callback receives the result code as both of its arguments,
 * and checkResult logs that code after the callback has run.
 */
using UnityEngine;
using System.Collections;

public class CharCreateSR : PacketDef
{
    public CharCreateSR() 
    {
        
    }

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
    {
        get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; }
    }

    //request
	public void RequestCharCreate(RecvCallBack recvCB, ReqMakeCharData reqData)
    {
		StartCoroutine(Send(recvCB, reqData));
    }

	IEnumerator Send(RecvCallBack recvCB, ReqMakeCharData reqData)
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;
        info.reqPacket.uIdx = SystemManager.Instance.userInfo.uIdx;
		info.reqPacket.gubun = "makeChar";

		m_midetorJSON.MappingToJson(reqData);
		info.reqPacket.reqData = m_midetorJSON.GetWriterString();
		return SendPacket(info, false);
    }

    // 리턴 처리
    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        recvCB(packet.resultCode, packet.resultCode);   // 결과가 실패될수도 있으니까 resultCode로 반환
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        Receive(packet, recvCB);

        DebugUtil.Log("sub_resultCode = " + packet.resultCode);
    }
}
