/*
 * Fetches the inventory with a "getInven" request that has no payload, and passes the decoded
 * ReceiveInvenList array and result code to the callback. The base checkResult shows the global
 * error popup for non-zero codes, and failed connections are handed to the spinner for resend.
 */
using System.Collections;
using UnityEngine;

public class RequestInvenSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 가방 목록 줘
    ///--------------------------------------------------------------------------------------------
    public void RequestInven(RecvCallBack recvCB)
    {
        StartCoroutine(Send(recvCB));
    }

    private IEnumerator Send(RecvCallBack recvCB)
    {

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "getInven";

        return SendPacket(info);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        ReceiveInvenList[] result = m_midetorJSON.MappingToObject<ReceiveInvenList[]>(packet.data);
        recvCB(result, packet.resultCode);
    }
}
