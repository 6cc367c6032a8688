/*
 * Loads the boss-rush mission list under "msnListBoss", setting the user and character indexes
 * from the user info and sending an empty body. On success, each entry's searchItem string holds
 * JSON of its own and is decoded into itemList; entries with an empty searchItem keep whatever the
 * first decode gave them. Any other result code gives the callback a null array.
 */
using UnityEngine;
using System.Collections;

public class BossRushListSR : PacketDef
{
	public BossRushListSR()
	{
	}

	public override PacketBehaviorOnConnectFailed packetBehaviorOnConnectFailed
	{
		get { return PacketBehaviorOnConnectFailed.Retry; }
	}

	public void RequestBossRushList(RecvCallBack recvCB)
	{
		StartCoroutine(Send(recvCB));
	}

	IEnumerator Send(RecvCallBack recvCB)
	{
		ReqInfoDefault info = new ReqInfoDefault();
		info.recvCB = recvCB;
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		info.reqPacket.uIdx = userInfo.uIdx;
		info.reqPacket.cIdx = userInfo.cIdx;

		info.reqPacket.gubun = "msnListBoss";
		info.reqPacket.reqData = string.Empty;
		return SendPacket(info, true);
	}

	// 리턴 처리
	protected override void checkResult(RecvDataDefault packet, RecvCallBack recvCB)
	{
		Receive(packet, recvCB);
	}

	protected override void Receive(RecvDataDefault packet, RecvCallBack recvCB)
	{
		RecvBossRushList[] array = null;
		if (packet.resultCode == (int)ResultCode.SUCCESS)
		{
			array = m_midetorJSON.MappingToObject<RecvBossRushList[]>(packet.data);
			int i2 = array.Length;
			for (int i = 0; i < i2; ++i)
			{
				if (!SystemUtil.StringIsNullOrEmpty(array[i].searchItem))
				{
					array[i].itemList = m_midetorJSON.MappingToObject<RecvBossRushItem[]>(array[i].searchItem);
				}
			}
		}
		recvCB(array, packet.resultCode);
	}
}
