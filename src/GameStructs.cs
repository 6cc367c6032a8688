/*
 * Defines plain data structs for shop items, login and character lists, stamina, evolution,
 * friends, arena, billing and other server replies. Being value types, they are copied on
 * assignment. Even so, array, string and LinkedList fields still refer to the same objects after a
 * copy. A default instance has null references and zero numbers.
 */
using UnityEngine;
using System.Collections.Generic;

public struct BuffIconInfo {
	public int ID;
	public string path;
	public float showTime;
	public float alertTime;
	public float injuryTime;
}

/// <summary>
/// Holds two price sets, pid/Price/bonus and pid2/Price2/bonus2. In a default instance type is 0,
/// which is not a named ChargeType.
/// </summary>
public struct CashItemInfo {
	public int shopCode;
	public ChargeType type;
	public int pcs;
	public PaymentType cashType;
	public string pid;
	public int Price;
	public int bonus;
	public string pid2;
	public int Price2;
	public int bonus2;
}

/// <summary>
/// data and equips are separate arrays. Each RecvEquip carries its own cIdx, so equip rows can be
/// matched to characters by that field.
/// </summary>
public struct CharListData {
	public RecvLoginData[] data;
	public RecvEquip[] equips;
}

public struct CheckStaminaData {
	public int stamina;
	public int staminaMax;
	public int lastStaminaCheck;
}

public struct CryptedPacket {
	public string pack;
}

/// <summary>
/// Carries a panel type plus the caller and three parameters typed as object. Receivers must cast
/// each field back, and value-type arguments are boxed when stored.
/// </summary>
public struct DynamicCB_Param {
	public DynamicPanels type;
	public object caller;
	public object param1;
	public object param2;
	public object param3;
}

public struct EvolutionListData {
	public ServerItemData[] inven;
	public EvolutionStatusData[] evolve;
	public int evDataIndex;
}

public struct EvolutionStatusData {
	public int idx;
	public int baseItem;
	public int status;
	public int rate;
	public int startTime;
	public string frndHelp;
	public int baseEvolFail;
}

public struct FriendProfile {
	public int cIdx;
	public string msg;
}

/// <summary>
/// Copying this struct copies only the LinkedList reference, so both copies read and change the
/// same skill list.
/// </summary>
public struct FriendProfileChunk {
	public FriendProfile profile;
	public LinkedList<FriendProfileSkill> skill;
}

/// <summary>
/// Profiles and skills come as two flat arrays. Both element types carry cIdx, which lets skills be
/// grouped per profile into the shape FriendProfileChunk holds.
/// </summary>
public struct FriendProfileData {
	public FriendProfile[] fProfile;
	public FriendProfileSkill[] fSkill;
}

public struct FriendProfileSkill {
	public int cIdx;
	public int code;
	public int level;
}

/// <summary>
/// price is a float and rawPrice a string, so both a numeric and a text form of the price can be
/// kept.
/// </summary>
public struct InAppPriceInfo {
	public string pID;
	public float price;
	public string currencyCode;
	public string rawPrice;
}

public struct ItemTextInfo {
	public string name;
	public string description;
}

public struct LoadModelCostumeParam {
	public cItemEquipStyle.ItemEquipStyle equipPos;
	public int level;
}

/// <summary>
/// Has the same two arrays as CharListData, plus a resultCode.
/// </summary>
public struct LoginResult {
	public int resultCode;
	public RecvLoginData[] data;
	public RecvEquip[] equips;
}

public struct RankingData {
	public int uIdx;
	public string name;
	public int score;
	public bool ticketYN;
	public string img;
	public int myRank;
}

public struct ReceiveEnemyData {
	public string uSkill;
	public string enemy;
	public string skill;
	public string equip;
	public string ticket;
}

/// <summary>
/// inven and slots are strings here, while EvolutionListData holds inven as a ServerItemData array.
/// </summary>
public struct ReceiveEvolveList {
	public string inven;
	public string slots;
	public EvolutionStatusData[] evolve;
}

public struct ReceiveInvenList {
	public string inven;
	public string slots;
}

public struct ReceivefrndHelp {
	public string name;
	public string img;
}

public struct RecvArenaEnd {
	public int dbKey;
	public int addedKey;
	public int dbAp;
}

public struct RecvArenaRewardGet {
	public int dbAp;
}

public struct RecvArenaTicketSendInfo {
	public int toIdx;
}

public struct RecvBillingEnd {
	public int caramel;
	public int leaf;
}

public struct RecvBillingStart {
	public int orderIdx;
}

public struct RecvBossRushItem {
	public int c;
	public int r;
	public int n;
}

public struct RecvBossRushList {
	public int code;
	public int lvLimit;
	public string searchItem;
	public int done;
	public string udt;
	public string lvRecmd;
	public RecvBossRushItem[] itemList;
}

public struct RecvCashFriend {
	public int rate;
	public int dbCash;
}

public struct RecvCashShopBuy {
	public int resultCode;
	public int leaf;
	public int caramel;
	public int stamina;
	public int ticket;
	public int arenaKey;
}

public struct RecvCharList {
	public string charList;
	public string equip;
}

public struct RecvCheckStamina {
	public int mail;
	public int evol;
	public CheckStaminaData stamina;
}

/// <summary>
/// data is a string, so any payload beyond these fixed ints has to be parsed from it by the
/// receiver.
/// </summary>
public struct RecvDataDefault {
	public int resultCode;
	public string data;
	public int uIdx;
	public int cIdx;
	public int serverTime;
}

public struct RecvDropItemOpenData {
	public int code;
	public int pcs;
}

public struct RecvEnemyInfo {
	public int uIdx;
	public int cIdx;
	public PC_JOB job;
	public int level;
	public string name;
	public string img;
}

public struct RecvEquip {
	public int cIdx;
	public int code;
	public int lv;
}

/// <summary>
/// lv and tryLvCnt are separate fields, so the current level and the attempt count are tracked
/// apart.
/// </summary>
public struct RecvEquipInfoData {
	public int idx;
	public int cIdx;
	public int code;
	public int pcs;
	public int lv;
	public int tryLvCnt;
	public int vested;
	public int IOrder;
}

public struct RecvEvolCashEndData {
	public int dbCash;
	public int invenFull;
}

public struct RecvEvolUnlock {
	public int dbCash;
}

public struct RecvEvolutionEndData {
	public int invenFull;
}
