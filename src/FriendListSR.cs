/*
 * Fetches the friend list with "getFriend" and no body, then passes the mapped RecvFriendList
 * array and its result code to the callback. The connect-failure behavior is Retry.
 */
using System.Collections;

public class FriendListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 친구 리스트를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendList(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "getFriend";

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
		// The random friend list reply is mapped to this same RecvFriendList array type.
		RecvFriendList[] recvData = this.m_midetorJSON.MappingToObject<RecvFriendList[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
