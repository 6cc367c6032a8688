/*
 * Reports a finished invitation with "msgSendEnd", sending the SNS id as a decimal string in
 * toIdx, and returns one RecvInviteComplete. The connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class KakaoInviteCompleteSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }
		
	#region REQUEST
	/// <summary>
	/// 친구 초대 완료를 서버에 알린다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	/// <param name="snsID">Sns identifier.</param>
	public void RequestInviteComplete(RecvCallBack recvCB, long snsID)
	{
		base.StartCoroutine(Send(recvCB, snsID));
	}
		
	IEnumerator Send(RecvCallBack recvCB, long snsID)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "msgSendEnd";

		ReqInviteComplete reqData;
		// The long id is sent as text, so 1234 becomes "1234". The result of MappingToJson is
		// assigned to reqData directly instead of being read through GetWriterString.
		reqData.toIdx			= snsID.ToString();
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
		RecvInviteComplete recvData;
		recvData = new RecvInviteComplete();
		// Any code other than 0 keeps the default RecvInviteComplete. Only code 0 maps the data
		// and takes its first element.
		if(packet.resultCode == 0)
		{
			recvData = this.m_midetorJSON.MappingToObject<RecvInviteComplete[]>(packet.data)[0];
		}

		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
