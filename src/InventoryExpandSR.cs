/*
 * Asks the server to expand the inventory with "invenExp" and no body, and gives the callback one
 * RecvInventoryExpand. The connect-failure behavior is ReturnErrorCode.
 */
using System.Collections;

public class InventoryExpandSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.ReturnErrorCode; } }

	#region REQUEST

	public void RequestInvenExpand(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault req		= new ReqInfoDefault();
		req.recvCB				= recvCB;
		req.reqPacket.gubun		= "invenExp";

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
		// A default instance is made first, so empty data still yields an object with the packet's
		// own result code. Otherwise the first mapped element replaces it.
		RecvInventoryExpand recvData = new RecvInventoryExpand();
		if(!string.IsNullOrEmpty(packet.data))
		{
			recvData = this.m_midetorJSON.MappingToObject<RecvInventoryExpand[]>(packet.data)[0];
		}
		recvCB(recvData, packet.resultCode);
	}

	#endregion RECEIVE
}
