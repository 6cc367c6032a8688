/*
 * Requests profiles for several friends with "friendProfileList", joining their character indexes
 * into one comma-separated cIdxList. The reply is unpacked in two stages into a FriendProfileData
 * that holds profile and skill arrays. The connect-failure behavior is Retry.
 */
using System.Collections;

public class FriendProfileSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 친구 프로필 리스트를 가져온다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendProfile(RecvCallBack recvCB, int[] friendcIdx)
	{
		base.StartCoroutine(Send(recvCB, friendcIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int[] friendcIdx)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendProfileList";
		
		// For example, {7, 21} becomes "7,21", and an empty array gives an empty cIdxList.
		int cnt					= friendcIdx.Length;
		string[] cIdxs			= new string[cnt];

		for(int i = 0;i < cnt;i++)
		{
			cIdxs[i]			= friendcIdx[i].ToString();
		}
		ReqFriendProfileData reqData	= new ReqFriendProfileData();
		reqData.cIdxList		= string.Join(",", cIdxs);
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
		RecvFriendProfile[] recvData	= this.m_midetorJSON.MappingToObject<RecvFriendProfile[]>(packet.data);
		FriendProfileData data			= new FriendProfileData();
		// Only the first RecvFriendProfile is read. Its fProfile and fSkill fields are JSON
		// strings that are mapped again into FriendProfile and FriendProfileSkill arrays.
		data.fProfile					= this.m_midetorJSON.MappingToObject<FriendProfile[]>(recvData[0].fProfile);
		data.fSkill						= this.m_midetorJSON.MappingToObject<FriendProfileSkill[]>(recvData[0].fSkill);
		recvCB(data, packet.resultCode);
	}

	#endregion RECEIVE
}
