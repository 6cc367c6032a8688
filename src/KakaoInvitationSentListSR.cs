/*
 * Fetches the list of sent invitations with "msgSendList" and no body. The connect-failure
 * behavior is Retry.
 */
using System.Collections;

public class KakaoInvitationSentListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 친구에게 보낸 invite 리스트 SR입니다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestInviteList(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}
		
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "msgSendList";

		return base.SendPacket(req, true);
	}
	
	#endregion REQUEST
	
	#region RECEIVE
	
	/// <summary>
	/// All replies go to Receive, which does the filtering by result code.
	/// </summary>
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}
	
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvInvitationSentList[] recvData = null;
		// Data is mapped only when resultCode is 0. Any other code reaches the callback with a
		// null array, so callers must check the code before using it.
		if(packet.resultCode == 0)
		{
			recvData = this.m_midetorJSON.MappingToObject<RecvInvitationSentList[]>(packet.data);
		}

		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
