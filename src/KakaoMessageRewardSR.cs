/*
 * Sends a "msgSendRwd" request with a target index and message type, then passes the first decoded
 * reward record to the caller's callback. A failed connection reaches the callback as the
 * connect-failed result code instead of being retried. checkResult is overridden, so a non-zero
 * code goes to the callback without the base class's global error popup.
 */
using System.Collections;
using UnityEngine;

public class KakaoMessageRewardSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

    /// <summary>
    /// 카카오톡 메시지 받기
    /// </summary>
    /// <param name="recvCB"></param>
    /// <param name="toIdx">목적지 인덱스(kakaoidx)</param>
    /// <param name="msgType">Assets/__Project/Scripts/WindowPopup_UI/_Mails/MessageSendCallBackAnimation.cs 의 SNSMessageType </param>
    public void RequestMsgReward(RecvCallBack recvCB, int toIdx, SNSMessageType msgType)
    {
        // Send only builds the request; the coroutine it returns runs the network exchange on this
        // component.
        StartCoroutine(Send(recvCB, toIdx, msgType));
    }

    private IEnumerator Send(RecvCallBack recvCB, int toIdx, SNSMessageType msgType)
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "msgSendRwd";
        ReqMessageReward reqData;
        reqData.toIdx = toIdx;
        reqData.msgType = msgType;

        info.reqPacket.reqData = m_midetorJSON.MappingToJson(reqData);

        return SendPacket(info);
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        Receive(packet, recvCB);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        RecvMessageReward recvData = new RecvMessageReward();
        // On any non-zero code, the connect-failed code included, the callback gets a
        // default-constructed RecvMessageReward.
        if (packet.resultCode == 0)
        {
            RecvMessageReward[] tempData = m_midetorJSON.MappingToObject<RecvMessageReward[]>(packet.data);
            recvData = tempData[0];
        }
        recvCB(recvData, packet.resultCode);
    }
}
