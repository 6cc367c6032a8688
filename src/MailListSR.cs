/*
 * Requests the mail list with a "postList" request that has no payload, and decodes the reply data
 * into a RecvMailData array for the callback. A failed connection goes to the spinner for resend,
 * and checkResult skips the error popup.
 */
using System.Collections;
using UnityEngine;

public class MailListSR : PacketDef {

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 우편 목록 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestMailList(RecvCallBack recvCB)
    {
        StartCoroutine( Send(recvCB) );
    }

    private IEnumerator Send(RecvCallBack recvCB)
    {

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "postList";
        
        return SendPacket(info);
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        Receive(packet, recvCB);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        // Decoding runs whatever the result code is; the code passed alongside tells the caller
        // whether the array came from a successful reply.
        RecvMailData[] result = m_midetorJSON.MappingToObject<RecvMailData[]>(packet.data);
        recvCB(result, packet.resultCode);
    }
    
}
