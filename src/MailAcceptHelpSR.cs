/*
 * Sends a "postToInven" request carrying a post index, then passes the raw decrypted
 * RecvDataDefault and its result code to the callback. A connection failure reaches the callback
 * as the connect-failed code. checkResult skips the base error popup, so the caller handles every
 * code itself.
 */
using System.Collections;
using UnityEngine;

public class MailAcceptHelpSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

    ///-------------------------------------------------------------------------------------------
    /// 우편 도움 수락 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestMailAcceptHelp(RecvCallBack recvCB, int postIdx)
    {
        StartCoroutine( Send(recvCB, postIdx) );
    }

    private IEnumerator Send(RecvCallBack recvCB, int postIdx)
    {

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun   = "postToInven";
        // The body is only the post index; MailReceiveItemSR sends the same gubun with its own
        // request type.
        ReqMailAcceptHelp reqData = new ReqMailAcceptHelp();
        reqData.postIdx       = postIdx;
        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();
        return SendPacket(info);
    }

    
    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        Receive(packet, recvCB);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        recvCB(packet,packet.resultCode);
	}
    
}
