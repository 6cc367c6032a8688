/*
 * Fetches one friend's details with "friendDetail", sending the given cIdx as fcIdx in a
 * ReqFriendDetail body. The reply, mapped to a FriendProfileSkill array, goes to the callback. The
 * connect-failure behavior is Retry.
 */
using System.Collections;

public class FriendDetailSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 친구 상세 정보를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	/// <param name="cIdx">C idx.</param>
	public void RequestFriendDetail(RecvCallBack recvCB, int cIdx)
	{
		base.StartCoroutine(Send(recvCB, cIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int cIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendDetail";

		ReqFriendDetail reqData	= new ReqFriendDetail();
		// The parameter is named cIdx but the request field is fcIdx, and the value goes across as
		// is.
		reqData.fcIdx			= cIdx;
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
		FriendProfileSkill[] recvData = this.m_midetorJSON.MappingToObject<FriendProfileSkill[]>(packet.data);
		// The whole array goes to the callback with the packet's result code, and no element is
		// picked out here.
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
