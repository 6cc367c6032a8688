/*
 * Sends the caller's resurrect data as a "resurrect" request and returns the decoded
 * RecvResurrectData array. A non-zero code shows the base error popup before the callback runs. A
 * failed connection reaches the callback as the connect-failed code, also after that popup.
 */
using System.Collections;
using UnityEngine;

public class ResurrectSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

    public void RequestResurrectOpen(RecvCallBack recvCB, ReqResurrectData reqData)
    {
        StartCoroutine( Send(recvCB,reqData) );
    }

    private IEnumerator Send(RecvCallBack recvCB, ReqResurrectData reqData)
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun   = "resurrect";
        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();
        return SendPacket(info);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        RecvResurrectData[] result = m_midetorJSON.MappingToObject<RecvResurrectData[]>(packet.data);
        recvCB(result,packet.resultCode);
    }
}
