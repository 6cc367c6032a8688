/*
 * Opens a dropped item with "dropItem", using the caller's ReqDropItemOpenData directly as the
 * JSON body, and returns the mapped RecvDropItemOpenData array. The connect-failure behavior is
 * Ignore.
 */
using System.Collections;

public class ItemDropSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Ignore; } }

	#region REQUEST

	public void RequestDropItemOpen(RecvCallBack recvCB, ReqDropItemOpenData reqData)
	{
		// When either uIdx or cIdx is still -1, the request is dropped with only a warning and the
		// callback is never called.
		if(SystemManager.Instance.userInfo.uIdx == -1 || SystemManager.Instance.userInfo.cIdx == -1)
		{
			DebugUtil.Warning("Something's wrong here! - ignoring this request", false);
		}
		else
		{
			base.StartCoroutine(Send(recvCB, reqData));
		}
	}

	IEnumerator Send(RecvCallBack recvCB, ReqDropItemOpenData reqData)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "dropItem";

		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();
		return base.SendPacket(req, true);
	}

	#endregion REQUEST

	#region RECEIVE

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvDropItemOpenData[] recvData = this.m_midetorJSON.MappingToObject<RecvDropItemOpenData[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
