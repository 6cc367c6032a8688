/*
 * Sends the user's profile message and picture URL to the server under "editPrf", retrying on
 * connect failure, and hands the raw reply packet and result code to the caller's callback.
 */
using UnityEngine;
using System.Collections;

public class SetUserSettingSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed	packetBehaviorOnConnectFailed	{	get	{	return PacketBehaviorOnConnectFailed.Retry;	}	}
	
	
	
	public void RequestSettingChange(RecvCallBack recvCB)
	{
		StartCoroutine( Send(recvCB));
	}
	
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqInfo = new ReqInfoDefault();
		reqInfo.recvCB = recvCB;
		reqInfo.reqPacket.gubun = "editPrf";
		
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		ReqSetUserSetting reqErr = new ReqSetUserSetting();
		reqErr.msg = userInfo.userMessage;
		// The picture URL is sent only when showPicToPublic is set; otherwise an empty string goes
		// in its place.
		reqErr.img = userInfo.showPicToPublic ? userInfo.pictureURL : string.Empty;
		m_midetorJSON.MappingToJson(reqErr);
		reqInfo.reqPacket.reqData =		m_midetorJSON.GetWriterString();
		
		
		return SendPacket(reqInfo);
	}
	
	/// <summary>
	/// Forwarding straight to Receive means the callback runs for every reply reaching checkResult,
	/// whatever its result code.
	/// </summary>
	protected override void checkResult (RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
		return;
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		recvCB(packet, packet.resultCode);
	}
}
