/*
 * Requests the mission list with a "getMissionList" request that has no payload, and decodes the
 * reply into RecvMissionListData entries for the callback. With no checkResult override, a
 * non-zero code shows the global error popup first, and failed connections are handed to the
 * spinner for resend.
 */
using System.Collections;
using UnityEngine;

public class MissionListSR : PacketDef {
    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 미션 목록 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestMissionList(RecvCallBack recvCB)
    {
        StartCoroutine( Send(recvCB) );
    }

    private IEnumerator Send(RecvCallBack recvCB)
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "getMissionList";

        return SendPacket(info);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        RecvMissionListData[] result = m_midetorJSON.MappingToObject<RecvMissionListData[]>(packet.data);
        recvCB(result, packet.resultCode);
    }

}
