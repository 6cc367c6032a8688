// Holds every request component (PacketDef) by Packet_id, names the server to connect to, and checks its status at url + "Status".
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using midetorJson;

/// <summary>
/// Awake adds one request component per table entry and stamps it with its id. It then scans this
/// object and its children, so every PacketDef, whether added here or already present, is kept by
/// its packetId. CheckMaintenanceMode runs a status request as a coroutine on this manager and
/// stores the outcome for lastServiceStat and IsOnline.
/// </summary>
public class NetworkSRManager : MonoBehaviour
{
	public enum ServerType { Developer, Test, Live, Global_Test, Global_Live, Local }

	public enum ServiceStatus { Available, UnderMaintenance, NetworkFail }

	public delegate void ServiceStatusCB(ServiceStatus stat);

	/// <summary>
	/// Serialized, so the inspector value replaces the Local default.
	/// </summary>
	public ServerType connectTo = ServerType.Local;

	/// <summary>
	/// Each type here is added to this object once in Awake under its id; a Packet_id listed twice
	/// would throw when the class is first used.
	/// </summary>
	private static readonly Dictionary<Packet_id, System.Type> s_packetTable = new Dictionary<Packet_id, System.Type>
	{
		{ Packet_id.Login, typeof(LoginSR) },
		{ Packet_id.SetUserSetting, typeof(SetUserSettingSR) },
		{ Packet_id.Unsubscribe, typeof(UnsubscribeSR) },
		{ Packet_id.SendLog, typeof(SendLogSR) },
		{ Packet_id.AppExit, typeof(AppExitSR) },
		{ Packet_id.SendFunnel, typeof(SendFunnelSR) },
		{ Packet_id.CharCreate, typeof(CharCreateSR) },
		{ Packet_id.CharList, typeof(CharListSR) },
		{ Packet_id.CharDelete, typeof(CharDeleteSR) },
		{ Packet_id.CharBuy, typeof(TstoreSR) },
		{ Packet_id.TownJoin, typeof(TownJoinSR) },
		{ Packet_id.InvenAction, typeof(ItemSR) },
		{ Packet_id.InvenList, typeof(RequestInvenSR) },
		{ Packet_id.ShopList, typeof(ShopListSR) },
		{ Packet_id.ShopBuy, typeof(ShopBuySR) },
		{ Packet_id.FriendList, typeof(FriendListSR) },
		{ Packet_id.FriendBonusList, typeof(FriendBonusListSR) },
		{ Packet_id.FriendBonusExp, typeof(FriendBonusExpSR) },
		{ Packet_id.FriendProfile, typeof(FriendProfileSR) },
		{ Packet_id.FriendSearch, typeof(FriendSearchSR) },
		{ Packet_id.FriendAddDelete, typeof(FriendAddDeleteSR) },
		{ Packet_id.FriendDetail, typeof(FriendDetailSR) },
		{ Packet_id.FriendRandom, typeof(FriendRandomListSR) },
		{ Packet_id.ItemDrop, typeof(ItemDropSR) },
		{ Packet_id.Resurrect, typeof(ResurrectSR) },
		{ Packet_id.MissonList, typeof(MissionListSR) },
		{ Packet_id.MissonStart, typeof(MissionStartSR) },
		{ Packet_id.MissionEnd, typeof(MissionEndSR) },
		{ Packet_id.SkillList, typeof(SkillListSR) },
		{ Packet_id.SkillUp, typeof(SkillUpSR) },
		{ Packet_id.MailList, typeof(MailListSR) },
		{ Packet_id.MailItemRecv, typeof(MailReceiveItemSR) },
		{ Packet_id.MailAcceptHelp, typeof(MailAcceptHelpSR) },
		{ Packet_id.MailDelete, typeof(MailDeleteSR) },
		{ Packet_id.CashShopList, typeof(CashShopListSR) },
		{ Packet_id.CashShopBuy, typeof(CashShopBuySR) },
		{ Packet_id.SearchEnd, typeof(SearchEndSR) },
		{ Packet_id.EvolutionList, typeof(EvolutionListSR) },
		{ Packet_id.EvolutionStart, typeof(EvolutionStartSR) },
		{ Packet_id.EvolutionEnd, typeof(EvolutionEndSR) },
		{ Packet_id.EvolutionHelp, typeof(EvolutionReqHelpSR) },
		{ Packet_id.EvolCashFriend, typeof(EvolutionCashFriendSR) },
		{ Packet_id.EvolutionUnlock, typeof(EvolutionUnlockSR) },
		{ Packet_id.EvolCashEnd, typeof(EvolutionCashEndSR) },
		{ Packet_id.CheckStamina, typeof(CheckStaminaSR) },
		{ Packet_id.TutorialStatus, typeof(TutorialStatusSR) },
		{ Packet_id.Arena_Start, typeof(ArenaStartSR) },
		{ Packet_id.ArenaRanking, typeof(ArenaRankingSR) },
		{ Packet_id.ArenaEnd, typeof(ArenaEndSR) },
		{ Packet_id.ArenaTicketRecv, typeof(ArenaTicketRecvSR) },
		{ Packet_id.ArenaTicketSend, typeof(ArenaTicketSendSR) },
		{ Packet_id.ArenaTicketCheck, typeof(ArenaTicketSendListSR) },
		{ Packet_id.ArenaRewardList, typeof(ArenaRewardInfoSR) },
		{ Packet_id.ArenaRewardGet, typeof(ArenaRewardGetSR) },
		{ Packet_id.TreasureOpen, typeof(TreasureOpenSR) },
		{ Packet_id.TreasureNotice, typeof(TreasureNoticeSR) },
		{ Packet_id.BoxWingOpen, typeof(TreasureWingOpenSR) },
		{ Packet_id.InvenExpand, typeof(InventoryExpandSR) },
		{ Packet_id.BillingStart, typeof(BillingStartSR) },
		{ Packet_id.BillingEnd, typeof(BillingEndSR) },
		{ Packet_id.InvitationList, typeof(KakaoInvitationSentListSR) },
		{ Packet_id.InviteFriend, typeof(KakaoInviteFriendSR) },
		{ Packet_id.MessageReward, typeof(KakaoMessageRewardSR) },
		{ Packet_id.InviteComplete, typeof(KakaoInviteCompleteSR) },
		{ Packet_id.TownChange, typeof(TownChangeSR) },
		{ Packet_id.ReviewReward, typeof(ReviewRewardSR) },
		{ Packet_id.BossRushList, typeof(BossRushListSR) },
	};

	private Dictionary<Packet_id, PacketDef> m_packets = new Dictionary<Packet_id, PacketDef>();
	/// <summary>
	/// Starts at NetworkFail, so IsOnline is false until a status check succeeds.
	/// </summary>
	private ServiceStatus m_lastServiceStat = ServiceStatus.NetworkFail;
	private string m_lastServiceStatError = string.Empty;

	public ServiceStatus lastServiceStat { get { return m_lastServiceStat; } }
	public string lastServiceStatError { get { return m_lastServiceStatError; } }
	public bool IsOnline { get { return m_lastServiceStat == ServiceStatus.Available; } }

	void Awake()
	{
		// The id field is private to PacketDef, so it is set by reflection; a listed type that is
		// not a PacketDef would make SetValue throw.
		FieldInfo idField = typeof(PacketDef).GetField("m_PacketID", BindingFlags.NonPublic | BindingFlags.Instance);
		foreach (KeyValuePair<Packet_id, System.Type> entry in s_packetTable)
			idField.SetValue(gameObject.AddComponent(entry.Value), entry.Key);

		// Runs after the adds so that the new components are registered too; inactive children are
		// included.
		ScanPacketAdditive(gameObject);
	}

	public void AddPacket(Packet_id id, PacketDef packet)
	{
		// The last packet added for an id replaces any earlier one.
		m_packets[id] = packet;
	}

	public void RemovePacket(Packet_id id)
	{
		m_packets.Remove(id);
	}

	public bool GetPacket(Packet_id id, out PacketDef packet)
	{
		// False both for an id never added and for one whose component is null or has been
		// destroyed.
		return m_packets.TryGetValue(id, out packet) && packet != null;
	}

	public void ScanPacketAdditive(GameObject go)
	{
		foreach (PacketDef packet in go.GetComponentsInChildren<PacketDef>(true))
			AddPacket(packet.packetId, packet);
	}

	public void StopAllPacketRequests()
	{
		// StopAllCoroutines stops only coroutines started on that component, so the status check,
		// which runs on this manager, goes on.
		foreach (PacketDef packet in m_packets.Values)
		{
			if (packet != null)
				packet.StopAllCoroutines();
		}
	}

	public Coroutine CheckMaintenanceMode(ServiceStatusCB callback = null)
	{
		// The returned Coroutine can be yielded on to wait until the status is stored and the
		// callback has run.
		return StartCoroutine(CheckServiceStatus(callback));
	}

	private IEnumerator CheckServiceStatus(ServiceStatusCB callback)
	{
		// "Status" is appended with no separator, so url must already end with whatever separator
		// the route needs.
		WWW www = new WWW(PacketDef.url + "Status");
		yield return www;

		if (www.error != null)
		{
			m_lastServiceStat = ServiceStatus.NetworkFail;
			m_lastServiceStatError = www.error;
		}
		else
		{
			// The body is JSON whose pack field is decrypted by PacketDef and then parsed again as
			// the result.
			CryptedPacket crypted = midetorJSON.MapToObject<CryptedPacket>(www.text);
			RecvDataDefault stat = midetorJSON.MapToObject<RecvDataDefault>(PacketDef.Decrypt(crypted.pack));
			// A resultCode of 0 means Available; 1, -1 or any other code means UnderMaintenance.
			m_lastServiceStat = (stat.resultCode == 0) ? ServiceStatus.Available : ServiceStatus.UnderMaintenance;
			m_lastServiceStatError = string.Empty;
		}

		// The callback gets the status just stored; with no callback, the check only updates the
		// fields.
		if (callback != null)
			callback(m_lastServiceStat);
	}
}
