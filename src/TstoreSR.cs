/*
 * Sends a single market report under "market" with the user's uIdx, cIdx 0 and a TStoreInfo whose
 * market field is "SK". No callback is attached, so nothing here consumes the reply.
 */
using UnityEngine;
using System.Collections;

public class TstoreSR : PacketDef
{
	public void RequestTstoreFirstLogin()
	{
		StartCoroutine( Send());
	}
	
	IEnumerator Send()
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = null;
		reqInfo.reqPacket.uIdx = SystemManager.Instance.userInfo.uIdx;
		reqInfo.reqPacket.cIdx = 0;
		reqInfo.reqPacket.gubun = "market";
		
		
		TStoreInfo tStoreInfo = new TStoreInfo();
		tStoreInfo.market = "SK";
		m_midetorJSON.MappingToJson(tStoreInfo);
		reqInfo.reqPacket.reqData =	m_midetorJSON.GetWriterString();
		
		Debug.Log("============= SEND SK =============");
		
		return SendPacket(reqInfo , false);
	}
}
