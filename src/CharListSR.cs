/*
 * Requests the user's character list with "loadCharList" and the current uIdx, and unpacks the
 * reply into a CharListData that holds character rows and equipment. The connect-failure behavior
 * is Retry.
 */
using System.Collections;

public class CharListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST

	public void RequestCharList(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqDefault = new ReqInfoDefault();
		{
			reqDefault.recvCB								= recvCB;
			reqDefault.reqPacket.uIdx						= SystemManager.Instance.userInfo.uIdx;
			reqDefault.reqPacket.gubun						= "loadCharList";
		}

		return base.SendPacket(reqDefault, false);
	}

	#endregion REQUEST

	#region RECEIVE

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvCharList[] recvCharList = this.m_midetorJSON.MappingToObject<RecvCharList[]>(packet.data);
		// With empty data the callback still gets a CharListData, with zero-length data and equips
		// arrays rather than nulls, so callers can iterate without null checks.
		if(string.IsNullOrEmpty(packet.data))
		{											// 캐릭터 정보가 서버에 저장되어 있지 않음
			DebugUtil.Warning("cIdx == 0 : no character", false);
			recvCB(new CharListData { data = new RecvLoginData[0], equips = new RecvEquip[0] }, packet.resultCode);
			return;
		}

		CharListData charListData		= new CharListData();
		// Only the first RecvCharList entry is read. Its charList and equip fields are themselves
		// JSON strings, so each is mapped a second time into a typed array.
		charListData.data				= this.m_midetorJSON.MappingToObject<RecvLoginData[]>(recvCharList[0].charList);
		charListData.equips				= this.m_midetorJSON.MappingToObject<RecvEquip[]>(recvCharList[0].equip);

		recvCB(charListData, packet.resultCode);
	}

	#endregion RECEIVE
}
