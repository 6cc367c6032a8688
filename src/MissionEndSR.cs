/*
 * Reports a finished mission with "missionEnd", sending the caller's data as the payload, and
 * passes the decoded RecvMissionEndData array to the callback. This class keeps the base
 * checkResult, so a non-zero code shows the global error popup first. Connection failures go to
 * the spinner for resend.
 */
using System.Collections;
using UnityEngine;

public class MissionEndSR : PacketDef {

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

    ///-------------------------------------------------------------------------------------------
    /// 미션 종료 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestMissionEnd(RecvCallBack recvCB, ReqMissionEndData reqData)
    {
        StartCoroutine( Send(recvCB, reqData) );
    }

    private IEnumerator Send(RecvCallBack recvCB, ReqMissionEndData reqData)
    {

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "missionEnd";

        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();

        return SendPacket(info);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        RecvMissionEndData[] result = m_midetorJSON.MappingToObject<RecvMissionEndData[]>(packet.data);
        recvCB(result, packet.resultCode);


        // This runs after the callback: a first result with isPrmtRwd equal to 1 sets the
        // "ShowWebView" preference to 1, while a null or empty result leaves it untouched.
        if (result != null && result.Length > 0 && result[0].isPrmtRwd == 1)
        {
            PlayerPrefs.SetInt("ShowWebView", 1);
        }
    }
}
