/*
 * Requests friend bonus experience with "fBonusExp" and no body, then passes the mapped
 * RecvFriendBonusExp array to the callback. The connect-failure behavior is Ignore, unlike the
 * list requests, which retry.
 */
using System.Collections;

public class FriendBonusExpSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Ignore; } }

	#region REQUEST
	/// <summary>
	/// 친구 보너스 경험치를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendExp(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}
	
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "fBonusExp";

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
		// The full array is passed on, and an empty reply is not replaced with a default here.
		RecvFriendBonusExp[] recvData = this.m_midetorJSON.MappingToObject<RecvFriendBonusExp[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
