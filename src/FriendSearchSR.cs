using System.Collections;
using LitJson;

/// <summary>
/// A search result row. ToRecvFriend copies each field into a RecvFriend one by one.
/// </summary>
public struct RecvFriend_Search
{
	public int			uIdx;					// int	유저 인덱스
	public int			cIdx;					// int	캐릭터 인덱스
	public PC_JOB		job;					// int	캐릭터 직업
	public int			level;					// int	레벨
	public string		name;					// string	닉네임
	/// <summary>
	/// By the field note, null means all, 1 means Kakao friends and 2 means Facebook friends.
	/// </summary>
	public int			fType;					// int	null : 전체, 1 : 카카오 친구, 2 : 페이스북 친구
	public string		fbCode;					// string	페이스북 고유 번호
	public string		img;					// string	캐릭터 이미지

	public RecvFriend ToRecvFriend()
	{
		return new RecvFriend { uIdx = uIdx, cIdx = cIdx, job = job, level = level, name = name, fbCode = fbCode, fType = fType, img = img };
	}
}

/// <summary>
/// Searches for users by name. A connection failure is retried.
/// </summary>
public class FriendSearchSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST
	/// <summary>
	/// 이름으로 친구를 검색한다.
	/// </summary>
	/// <param name="recvCB">Recv cb.</param>
	public void RequestFriendSearch(RecvCallBack recvCB, string srchname)
	{
		base.StartCoroutine(Send(recvCB, srchname));
	}

	IEnumerator Send(RecvCallBack recvCB, string srchname)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "friendSearch";
		
		ReqFriendSearch reqData	= new ReqFriendSearch();
		// The name is sent as given, with no trimming or empty check here.
		reqData.name		= srchname;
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

	/// <summary>
	/// The reply uses the friend list type, not RecvFriend_Search.
	/// </summary>
	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvFriendList[] recvData = this.m_midetorJSON.MappingToObject<RecvFriendList[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
