/*
 * Posts an error message to the server as a fire-and-forget request tagged "testErr", carrying an
 * OS code and the message as JSON. The reply is dropped by the empty checkResult and Receive
 * overrides, and a failed connect is ignored.
 */
using UnityEngine;
using System.Collections;

public class SendLogSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.Ignore;	}	}
	
	
	
	public void SendLogToServer(string message)
	{
		// Send contains no yield, so it runs at once here and may return null; only a non-null
		// result is started as a coroutine.
		IEnumerator routine = Send(message);
		if(routine != null)
			StartCoroutine(routine);
	}
	
	IEnumerator Send(string message)
	{
		// The message is pushed to the local log first, even on platforms where nothing is then
		// sent.
		SystemManager.Instance.PushLog("Send errormessage : " + message);
	
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = resultCheckDummy;
		reqInfo.reqPacket.gubun = "testErr";
		
		
		
		// iPhone maps to 1 and Android to 0; on any other platform, the editor included, Send
		// returns null and no packet is built.
		int os;
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:	os = 1;	break;
		case RuntimePlatform.Android:		os = 0;	break;
		default:							return null;
		}
		ReqSendLog reqLogInfo = new ReqSendLog();
		reqLogInfo.os = os;
		reqLogInfo.rvsn = "r88509_140221";
		reqLogInfo.err = message;
		m_midetorJSON.MappingToJson(reqLogInfo);
		reqInfo.reqPacket.reqData =				m_midetorJSON.GetWriterString();
		
		return SendPacket(reqInfo);
	}
	
	void resultCheckDummy(object resultData, int resultCode)
	{
	}
	
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		return;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		return;
	}
}
