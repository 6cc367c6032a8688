/*
 * Claims a review reward with "cmtRwd", sending the platform and a fixed revision string, and
 * gives the callback the raw reply packet with its result code. A failed connection is handed to
 * the spinner for resend, and checkResult skips the global error popup.
 */
using System.Collections;
using UnityEngine;

public class ReviewRewardSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 리뷰 보상 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestReviewReward(RecvCallBack recvCB)
    {
        StartCoroutine( Send(recvCB) );
    }

    private IEnumerator Send(RecvCallBack recvCB)
    {

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "cmtRwd";
        ReqReviewReward reqData;
        // os is 1 only on the iPhone player; every other platform, the editor included, sends 0.
        reqData.os = (Application.platform == RuntimePlatform.IPhonePlayer) ? 1 : 0;
        // The same revision string is sent at login and is also used in urlAsk.
        reqData.rvsn = "r88509_140221";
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
