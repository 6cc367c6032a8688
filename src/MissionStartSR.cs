/*
 * Starts a mission by sending the caller's start data under a gubun picked from its mission code,
 * then returns the decoded RecvMissionStartData array. A connection failure is ignored, so the
 * callback is not called in that case. The class also offers helpers that decode skill and
 * equipment JSON strings with this component's serializer.
 */
using System.Collections;
using UnityEngine;

public class MissionStartSR : PacketDef {

    private const string c_gubun_normalMission = "missionStart";
    private const string c_gubun_bossRush      = "msnStartBoss";

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Ignore; } }

    ///-------------------------------------------------------------------------------------------
    /// 미션 시작 SR 요청
    ///--------------------------------------------------------------------------------------------
    public void RequestMissionStart(RecvCallBack recvCB, ReqMissionStartData reqData)
    {
        StartCoroutine( Send(recvCB, reqData) );
    }

    private IEnumerator Send(RecvCallBack recvCB, ReqMissionStartData reqData)
    {
        // Codes below 10000 are normal missions: 9999 goes out as "missionStart", while 10000 or
        // more logs a warning and goes out as "msnStartBoss".
        bool isNormalMission = reqData.mCode < 10000;
        if (isNormalMission == false)
        {
            // 이 블럭 내에 걸려들었다면 클라이언트 쪽에서 보스러쉬 데이터를 잘못 넘겨서 서버에 잘못 넘기고 있는 것이다.
            DebugUtil.Warning("RequestMissionStart : bossrush! " + reqData.mCode);
        }

        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = isNormalMission ? c_gubun_normalMission : c_gubun_bossRush;
        
        m_midetorJSON.MappingToJson( reqData );
        info.reqPacket.reqData = m_midetorJSON.GetWriterString();

        return SendPacket(info);
    }

    protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
    {
        // Calling Receive directly skips the global error popup, so non-zero codes reach the
        // callback without it.
        Receive(packet, recvCB);
    }

    protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
    {
        RecvMissionStartData[] result = m_midetorJSON.MappingToObject<RecvMissionStartData[]>(packet.data);

        recvCB(result, packet.resultCode);
    }
    /// <summary>
    /// These parsers send no request; they only decode a JSON string the caller already has.
    /// </summary>
    public RecvSkillInfoData[] ParseSkillList(string szJSON)
    {
        return m_midetorJSON.MappingToObject<RecvSkillInfoData[]>(szJSON);
    }
     
    public FriendItemData[] ParseEquipList(string szJSON)
    {
        return m_midetorJSON.MappingToObject<FriendItemData[]>(szJSON);
    }

}
