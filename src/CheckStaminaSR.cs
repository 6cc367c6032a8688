/*
 * Asks the server for stamina with "getStamina" and gives the callback a single RecvCheckStamina.
 * The connect-failure behavior is Retry.
 */
using System.Collections;

public class CheckStaminaSR : PacketDef
{	
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST

	public void RequestStamina(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqDefault = new ReqInfoDefault();
		{
			reqDefault.recvCB				= recvCB;
			reqDefault.reqPacket.gubun		= "getStamina";
		}

		return base.SendPacket(reqDefault, true);
	}

	#endregion REQUEST

	#region RECEIVE

	/// <summary>
	/// checkResult goes straight to Receive, so a reply with any result code reaches the handling
	/// below.
	/// </summary>
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvCheckStamina recvData;
		// Empty data is reported as c_resultCodeConnectFailed with a default RecvCheckStamina,
		// which replaces whatever resultCode the packet carried.
		if(string.IsNullOrEmpty(packet.data))
		{
			recvData = new RecvCheckStamina();
			recvCB(recvData, PacketDef.c_resultCodeConnectFailed);
		}
		else
		{
			// Only the first mapped element is used.
			recvData = this.m_midetorJSON.MappingToObject<RecvCheckStamina[]>(packet.data)[0];
			recvCB(recvData, packet.resultCode);
		}
	}

	#endregion RECEIVE
}
