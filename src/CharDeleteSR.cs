/*
 * Sends a "delChar" request with the current user's uIdx and the given cIdx, then passes the
 * unparsed reply packet and its result code to the callback. The connect-failure behavior is
 * ReturnErrorCode.
 */
using System.Collections;
using LitJson;

public class CharDeleteSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestCharDelete(RecvCallBack recvCB, int cIdx)
	{
		// Returns at once, and the callback fires later from the coroutine.
		base.StartCoroutine(Send(recvCB, cIdx));
	}

	IEnumerator Send(RecvCallBack recvCB, int cIdx)
	{
		ReqInfoDefault reqDefault = new ReqInfoDefault();
		{
			reqDefault.recvCB								= recvCB;
			reqDefault.reqPacket.uIdx						= SystemManager.Instance.userInfo.uIdx;
			reqDefault.reqPacket.cIdx						= cIdx;
			reqDefault.reqPacket.gubun						= "delChar";
		}

		return base.SendPacket(reqDefault, false);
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
