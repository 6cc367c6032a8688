/*
 * Sends a "Funnel" code along with the current user index and a cIdx of -1, with no callback.
 * Connection failures are ignored. Both checkResult and Receive discard the reply, so not even the
 * error popup appears.
 */
using System.Collections;
using UnityEngine;

public class SendFunnelSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Ignore; } }

    public void SendFunnelCode( int sCode )
    {
        StartCoroutine( Send( sCode ) );
    }

    private IEnumerator Send( int sCode )
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = null;

        info.reqPacket.uIdx = SystemManager.Instance.userInfo.uIdx;
        info.reqPacket.cIdx = -1;
        
        info.reqPacket.gubun   = "Funnel";
        ReqFunnelData reqData = new ReqFunnelData();
        reqData.fnlCode = sCode;
        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();
       
        // false keeps the uIdx and the -1 cIdx set above instead of the session's indices.
        return SendPacket(info, false);
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
    }

}
