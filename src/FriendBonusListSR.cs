/*
 * Requests the friend bonus list with "friendBonusList" and no body, then passes the mapped
 * RecvFriendBonusList array and result code to the callback. The connect-failure behavior is
 * Retry.
 */
using System.Collections;

public class FriendBonusListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 친구 보너스 리스트를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendBonus(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendBonusList";

		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	/// <summary>
	/// checkResult forwards every reply to Receive, so replies with any result code reach the
	/// callback with whatever data mapped.
	/// </summary>
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvFriendBonusList[] recvData = this.m_midetorJSON.MappingToObject<RecvFriendBonusList[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
