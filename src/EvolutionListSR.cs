/*
 * Fetches evolution state with "getEvolve" and builds an EvolutionListData from the inventory
 * items, the evolve entries and the index of the first entry whose status is 0. Retry is the
 * connect-failure behavior.
 */
using System.Collections;

public class EvolutionListSR : PacketDef
{
	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed { get { return PacketBehaviorOnConnectFailed.Retry; } }

	#region REQUEST

	public void RequestEvolutionList(RecvCallBack recvCB)
	{
		base.StartCoroutine(Send(recvCB));
	}
		
	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault reqDefault = new ReqInfoDefault();
		{
			reqDefault.recvCB								= recvCB;
			reqDefault.reqPacket.gubun						= "getEvolve";
		}

		return base.SendPacket(reqDefault, true);
	}

	#endregion REQUEST

	#region RECEIVE

	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		// Only the first ReceiveEvolveList is used. Its inven field is a JSON string that is
		// mapped again into ServerItemData.
		ReceiveEvolveList evoList		= this.m_midetorJSON.MappingToObject<ReceiveEvolveList[]>(packet.data)[0];
		EvolutionListData evolData		= new EvolutionListData();
		evolData.inven					= this.m_midetorJSON.MappingToObject<ServerItemData[]>(evoList.inven);
		evolData.evolve					= evoList.evolve;
		// -1 stays when no entry has status 0 or when evolve is null. For example, statuses {1, 0,
		// 0} give evDataIndex 1, because the loop stops at the first match.
		evolData.evDataIndex			= -1;
		if(evolData.evolve != null)
		{
			for(int i = 0, cnt = evolData.evolve.Length;i < cnt;i++)
			{
				if(evolData.evolve[i].status == 0)
				{
					evolData.evDataIndex = i;
					break;
				}
			}
		}

		recvCB(evolData, packet.resultCode);
	}

	#endregion RECEIVE
}
