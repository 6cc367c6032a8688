/*
 * Fetches a random set of players with "friendRnd" and no body, and returns them as a
 * RecvFriendList array, the same type the regular friend list uses. The connect-failure behavior
 * is Retry.
 */
using System.Collections;

public class FriendRandomListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 랜덤 친구 리스트를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendRandomList(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendRnd";

		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	/// <summary>
	/// Replies with any result code go to Receive and then to the callback, which has to check the
	/// code.
	/// </summary>
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvFriendList[] recvData = this.m_midetorJSON.MappingToObject<RecvFriendList[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
