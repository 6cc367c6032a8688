/*
 * Adds or removes a friend through one "friendMng" request. The ReqFriendAddDeleteType chooses
 * which, and uIdx is sent as fUIdx in the JSON body. The raw reply packet goes to the callback,
 * and the connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class FriendAddDeleteSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST
	/// <summary>
	/// 친구를 추가, 삭제한다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	/// <param name="reqType">Req type.</param>
	/// <param name="uIdx">U idx.</param>
	public void RequestFriendAdd(RecvCallBack recvCB, ReqFriendAddDeleteType reqType, int uIdx)
	{
		base.StartCoroutine(Send(recvCB, reqType, uIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, ReqFriendAddDeleteType reqType, int uIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendMng";

		ReqFriendAddDelete reqData	= new ReqFriendAddDelete();
		// The same gubun serves both actions, so reqType is the only field that differs between an
		// add request and a delete request.
		reqData.reqType			= reqType;
		reqData.fUIdx			= uIdx;
		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();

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
		recvCB(packet, packet.resultCode);
	}

	#endregion RECEIVE
}
