/*
 * Sends "evolhelpCsh" with a ReqCashFriend made of evolIdx and a tutorial flag. The callback gets
 * the first mapped RecvCashFriend, or a default one if nothing mapped. The connect-failure
 * behavior is ReturnErrorCode.
 */
using System.Collections;

public class EvolutionCashFriendSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestEvolutionCashFriend(RecvCallBack recvCB, int evolIdx, bool inTutorial = false)
	{
		base.StartCoroutine(Send(recvCB, evolIdx, inTutorial));
	}

	IEnumerator Send(RecvCallBack recvCB, int evolIdx, bool inTutorial)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "evolhelpCsh";

		ReqCashFriend reqData	= new ReqCashFriend();
		reqData.evolIdx			= evolIdx;
		// The bool goes to the server as an int: 1 in the tutorial, otherwise 0.
		reqData.isTut				= inTutorial ? 1 : 0;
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
		RecvCashFriend[] recvData = this.m_midetorJSON.MappingToObject<RecvCashFriend[]>(packet.data);
		// A null or empty mapping gives a new RecvCashFriend, so the callback always receives an
		// instance. Any elements after the first are ignored.
		if(recvData != null && recvData.Length > 0)
		{
			recvCB(recvData[0], packet.resultCode);
		}
		else
		{
			recvCB(new RecvCashFriend(), packet.resultCode);
		}
	}

	#endregion RECEIVE
}
