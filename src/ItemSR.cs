/*
 * Sends every inventory action through one "invenAction" request and maps the reply to a
 * RecvInvenActionData array. The connect-failure behavior depends on the action type of the most
 * recent send.
 */
using System.Collections;
using LitJson;

public class ItemSR : PacketDef
{
	/// <summary>
	/// Set in Send just before SendPacket. It holds only the latest action, so a later request
	/// overwrites the value for an earlier one still in flight.
	/// </summary>
	InvenActionType				m_recentActionType;

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get
		{
			PacketBehaviorOnConnectFailed retBehavior;
			switch(this.m_recentActionType)
			{
			// equip, unequip, sell, inchen and reset_inchen return an error code, and sort
			// retries. Every other action type is ignored.
			case InvenActionType.equip:
			case InvenActionType.unequip:
			case InvenActionType.sell:
			case InvenActionType.inchen:
			case InvenActionType.reset_inchen:
				retBehavior = PacketBehaviorOnConnectFailed.ReturnErrorCode;
				break;
			case InvenActionType.sort:
				retBehavior = PacketBehaviorOnConnectFailed.Retry;
				break;
			default:
				retBehavior = PacketBehaviorOnConnectFailed.Ignore;
				break;
			}
			return retBehavior;
		}
	}

	#region REQUEST

	public void RequestItemAction(RecvCallBack recvCB, ReqInvenActionData reqData)
	{
		base.StartCoroutine(Send(recvCB, reqData));
	}

	IEnumerator Send(RecvCallBack recvCB, ReqInvenActionData reqData)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "invenAction";
		this.m_midetorJSON.MappingToJson(reqData);
		req.reqPacket.reqData	= this.m_midetorJSON.GetWriterString();

		// Recorded before SendPacket, so the property above already reflects this request while it
		// is being sent.
		this.m_recentActionType	= reqData.reqType;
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
		RecvInvenActionData[] recvData = this.m_midetorJSON.MappingToObject<RecvInvenActionData[]>(packet.data);
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
