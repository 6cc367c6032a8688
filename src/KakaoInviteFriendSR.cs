/*
 * Sends an invitation message with "msgSend" to the given SNS id, passed as a decimal string in
 * toIdx, and returns one RecvInviteFriend. The connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class KakaoInviteFriendSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST
	/// <summary>
	/// 친구에게 초대 메시지를 보낸다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	/// <param name="snsID">Sns identifier.</param>
	public void RequestInvite(RecvCallBack recvCB, long snsID)
	{
		base.StartCoroutine(Send(recvCB, snsID));
	}
		
	IEnumerator Send(RecvCallBack recvCB, long snsID)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "msgSend";

		ReqInviteFriend reqData;
		reqData.toIdx			= snsID.ToString();
		// The JSON comes straight from the return value of MappingToJson, and GetWriterString is
		// not used here.
		req.reqPacket.reqData	= this.m_midetorJSON.MappingToJson(reqData);

		return base.SendPacket(req, true);
	}
	
	#endregion REQUEST
	
	#region RECEIVE
	
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvInviteFriend recvData;
		recvData = new RecvInviteFriend();
		// Codes other than 0 keep the default RecvInviteFriend, so the callback always gets an
		// instance. On 0 the first mapped element is used.
		if(packet.resultCode == 0)
		{
			recvData = this.m_midetorJSON.MappingToObject<RecvInviteFriend[]>(packet.data)[0];
		}

		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
