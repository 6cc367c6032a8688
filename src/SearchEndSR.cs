/*
 * Ends a search by sending "searchEnd" with its code. It returns a SearchEndData that bundles the
 * first result record with its decoded drop list. A failed connection returns the connect-failed
 * code, and checkResult bypasses the error popup.
 */
using System.Collections;
using UnityEngine;

public class SearchEndSR : PacketDef {

    public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

    public void RequestSearch(RecvCallBack recvCB, int sCode)
    {
        StartCoroutine( Send( recvCB, sCode ) );
    }

    private IEnumerator Send(RecvCallBack recvCB, int sCode)
    {
        ReqInfoDefault info = new ReqInfoDefault();
        info.recvCB = recvCB;

        info.reqPacket.gubun = "searchEnd";

        ReqSearchEnd reqData = new ReqSearchEnd();
        reqData.sCode = sCode;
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
        RecvSearchEndData[] recvData = m_midetorJSON.MappingToObject<RecvSearchEndData[]>(packet.data);
        SearchEndData temp;
        temp = new SearchEndData();
        // Only code 0 fills the result; otherwise the callback gets a fresh SearchEndData with
        // default fields.
        if( packet.resultCode == 0 )
        {
            temp.result = recvData[0];
            // drop is a JSON string inside the first record and is decoded in a second pass into
            // SearchDropData entries.
            temp.drop = m_midetorJSON.MappingToObject<SearchDropData[]>(recvData[0].drop);
        }
        recvCB(temp, packet.resultCode);
    }
}
