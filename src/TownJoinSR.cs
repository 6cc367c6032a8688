/*
 * Loads a character to join a town: the request carries the user's uIdx, the given cIdx and the
 * caller's join info as JSON under "loadChar". A valid reply updates the stamina check time before
 * the callback runs. A null parse, or a first entry with uIdx 0, ends without calling back.
 */
using UnityEngine;
using System.Collections;

public class TownJoinSR : PacketDef
{
	public void RequestTownJoin(RecvCallBack recvCB,int cIdx, ReqTownJoinInfoData reqInfo)
	{
		StartCoroutine(Send(recvCB,cIdx ,reqInfo));
	}

	private IEnumerator Send(RecvCallBack recvCB,int cIdx,ReqTownJoinInfoData reqInfo)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;
		info.reqPacket.uIdx = SystemManager.Instance.userInfo.uIdx;
		info.reqPacket.cIdx = cIdx;
		info.reqPacket.gubun = "loadChar";
		
		m_midetorJSON.MappingToJson(reqInfo);
		info.reqPacket.reqData = m_midetorJSON.GetWriterString();
		
		return SendPacket(info, false);
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvTownJoinInfoData[] result = m_midetorJSON.MappingToObject<RecvTownJoinInfoData[]>(packet.data);

		if(result == null)
		{
			DebugUtil.Log("no data");
			return;
		}

		if (result[ 0 ].uIdx == 0)
		{
			DebugUtil.Warning("cIdx == 0 : no character");
		}
		else
		{
			// The stamina check time is set before the callback, so code run from it already sees
			// the new LastStaminaCheckFromCurrentTime.
			SystemManager.Instance.serverTime.SetStaminaCheckServerTime(result[0]);
			recvCB(result, packet.resultCode);
		}
	}
}
