/*
 * Holds the game-wide enumerations and one constants class used by gameplay, UI, networking and
 * localization code. Many enums end with a Max, MAX or Total member set one past their highest
 * regular value. Several define aliases that share a number with another member. Some codes are
 * banded by hundreds or thousands so related values sit in one numeric range.
 */
using UnityEngine;

public enum AccountType {
	None = 0,
	Guest = 1,
	Facebook = 2,
	Kakao = 3,
	KakaoNonfriend = 4,
}

public enum ActorControllType {
	target = 0,
	hero = 1,
	friend = 2,
	custom = 3,
}

public enum ActorControlledBy {
	None = 0,
	User = 1,
	AI = 2,
	Unknown = 3,
}

public enum BGM_FADE_MODE {
	In = 0,
	Out = 1,
	Compleate = 2,
}

public enum BUFF_Type {
	AP_UP = 0,
	DP_UP = 1,
	Max = 2,
}

public enum CameraTriggerLookType {
	center = 0,
	target = 1,
	hero = 2,
}

/// <summary>
/// Starts at 1 and has None = -1, so default(ChargeType), which is 0, matches no named member.
/// </summary>
public enum ChargeType {
	Caramel = 1,
	Leaf = 2,
	Stamina = 3,
	Ticket = 4,
	Key = 5,
	None = -1,
}

public enum CombatNotifyType {
	None = 0,
	OnDamage = 1,
	OnDead = 2,
	OnTargetDie = 3,
	OnPositiveHP = 4,
	OnPositiveMP = 5,
	Max = 6,
}

public enum DamageMode {
	fix = 0,
	caller = 1,
	percent = 2,
}

/// <summary>
/// Being const, width and height are copied into each caller when it is compiled. 960 by 640 is a
/// 3:2 ratio.
/// </summary>
internal static class Default_Resolution {
	public const int width = 960;
	public const int height = 640;
}

public enum DialogueSeqChunkType {
	Portrait = 0,
	Text = 1,
	CharName = 2,
	Unknown = -1,
}

public enum DynamicPanels {
	MissionList = 0,
	SkillList = 1,
	Inventory = 2,
	Item_Shop = 3,
	FriendList = 4,
	MailBox = 5,
	Evolution = 6,
	Item_Tooltip = 7,
	Item_Shop_Tooltip = 8,
	FriendMissionSelect = 9,
	Option = 10,
	Arena = 11,
	ArenaFriendInvite = 12,
	ArenaFriendInfo = 13,
	TreasureQuick = 14,
	TreasureBoxOpen = 15,
	RecommendItemPanel = 16,
	BossRushPanel = 17,
	CitizenMenu = 18,
	/// <summary>
	/// Jumps from 18 to 99, leaving 19 to 98 unused. Max = 100 sits right after it, so Max is not a
	/// count of members.
	/// </summary>
	CitizenMenu_01 = 99,
	Max = 100,
	/// <summary>
	/// An alias: PlayerInfoTooltip and ArenaFriendInfo are both 13, so they compare equal and
	/// ToString may return either name.
	/// </summary>
	PlayerInfoTooltip = ArenaFriendInfo,
}

public enum ENUM_TRIGGER_TYPE {
	NONE = 0,
	NPC_POP = 1,
	NPC_ATTACK = 2,
	TRAP = 3,
	ObstacleTransform = 4,
	ObstacleAnimation = 5,
	Mission = 6,
	FieldItem = 7,
	DropItem = 8,
	DropCoin = 9,
	TalkBox = 10,
	CameraControl = 11,
	DropShip = 12,
	MissionStart = 13,
	DoorMissionStart = 14,
	MAX = 15,
}

public enum EffectType {
	None = -1,
	Billboard = 0,
	AniEffect = 1,
	ParticleEffect = 2,
	Complex = 3,
	Max = 4,
}

public enum EnumCharSoundType {
	FootStep = 0,
	Die = 1,
	LastAttackShout = 2,
	Max = 3,
	/// <summary>
	/// Footstep aliases FootStep and Total aliases Max, so each pair holds the same value.
	/// </summary>
	Footstep = FootStep,
	Total = Max,
}

/// <summary>
/// Failures are negative: level and job limits at -999 and -1000, space at -1100 and -1101, key
/// overlaps at -1199 and -1200, and other faults at -9000 and -9999. none is 0 and only success is
/// positive, so result &gt; 0 singles out success.
/// </summary>
public enum EquipResultCode {
	job_limit = -1000,
	lv_limit = -999,
	full = -1100,
	slot_full = -1101,
	overlaped_inven_Key = -1200,
	overlaped_equip_key = -1199,
	cannot_equip = -9000,
	cannot_find = -9999,
	none = 0,
	success = 1,
}

public enum EvolutionCurrentState {
	UnderProcess = 0,
	End = 1,
}

public enum FB_MessageType {
	None = 0,
	Authorize = 1,
	Logout = 2,
	UserInfo = 3,
	PostFeed = 4,
	PostImage = 5,
	PostLink = 6,
	Invite = 7,
	Request = 8,
	FriendList = 9,
	UserPicture = 10,
	FriendPicture = 11,
}

public enum FuryCBType {
	Jump = 0,
	RollingAttack = 1,
	Rotate = 2,
}

public enum GameEffectType {
	COLOR = 0,
	SLOW = 1,
	DOT = 2,
	ANIMATION = 3,
	STATUS = 4,
	IMMUNE = 5,
	BUFF = 6,
	SIZE = 7,
}

public enum InfiniteDungeonColorType {
	Red = 0,
	Green = 1,
	Blue = 2,
}

public enum InputBlockerArrowDirection {
	Up = 0,
	UpLeft = 1,
	Left = 2,
	DownLeft = 3,
	Down = 4,
	DownRight = 5,
	Right = 6,
	UpRight = 7,
}

public enum InvenActionType {
	equip = 0,
	unequip = 1,
	sell = 2,
	use = 3,
	inchen = 4,
	reset_inchen = 5,
	sort = 6,
}

/// <summary>
/// full and both overlap members carry the same numbers as in EquipResultCode, so those members
/// keep their meaning when a value is cast between the two enums.
/// </summary>
public enum InvenAddResultCode {
	full = -1100,
	overlaped_inven_Key = -1200,
	overlaped_equip_key = -1199,
	none = 0,
	success = 1,
}

/// <summary>
/// pos_0 to pos_9 are 0-based slot indices and max = 10 is their count. The negative members fall
/// outside any array of max slots.
/// </summary>
public enum ItemEquipPos {
	invalid = -2,
	full = -1,
	pos_0 = 0,
	pos_1 = 1,
	pos_2 = 2,
	pos_3 = 3,
	pos_4 = 4,
	pos_5 = 5,
	pos_6 = 6,
	pos_7 = 7,
	pos_8 = 8,
	pos_9 = 9,
	max = 10,
}

/// <summary>
/// Codes step mostly by 10, with 11 and 21 filling gaps. They are not contiguous, so they cannot
/// index an array directly.
/// </summary>
public enum LOCALIZATION_CLIENT_TYPE {
	Korean = 0,
	Chinese_simplified = 10,
	Chinese_traditional = 11,
	Japanese = 20,
	Turkish = 21,
	English = 30,
	Spanish = 40,
	Portuguese = 50,
	French = 60,
	German = 70,
	Italian = 80,
	Russian = 90,
	Polish = 100,
	Greek = 110,
}

/// <summary>
/// MissionList through Evolution, and CitizenMenu_01, are each numbered one higher than the
/// DynamicPanels member of the same name. Converting between the two enums therefore needs an
/// offset of 1, not a plain cast.
/// </summary>
public enum MENU_TYPE {
	None = 0,
	MissionList = 1,
	SkillList = 2,
	Inventory = 3,
	Item_Shop = 4,
	FriendList = 5,
	MailBox = 6,
	Evolution = 7,
	CitizenMenu_01 = 100,
	Max = 101,
	/// <summary>
	/// Nothing is an alias of None (0).
	/// </summary>
	Nothing = None,
}

/// <summary>
/// Names share values: OK, Yes and Start are 0, while Cancel, No and Skip are 1. A button index
/// reads the same under any style, but ToString on a value may give any name in its group.
/// </summary>
public enum MSG_BTN_ID {
	OK = 0,
	Cancel = 1,
	Yes = 0,
	No = 1,
	Start = 0,
	Skip = 1,
}

public enum MSG_BTN_STYLE {
	OK = 0,
	OK_Cancel = 1,
	Yes_No = 2,
	Start_Skip = 3,
}

/// <summary>
/// Inven_Full is negative while the other errors are positive. Invalid_mCode is an alias of
/// MCODE_ERROR (200).
/// </summary>
public enum MissionEndError {
	Inven_Full = -300,
	None = 0,
	UIDX_Error = 100,
	MCODE_ERROR = 200,
	Invalid_mCode = MCODE_ERROR,
}

public enum MissionEndType {
	Success = 1,
	Fail = 2,
	Giveup = 3,
	Max = 4,
}

public enum MissionImgId {
	Elimination = 0,
	Guard = 1,
	Collect = 2,
	Escort = 3,
	Assassination = 4,
	Search = 5,
	Rescue = 6,
	Defeat_Type = 7,
	Max = 8,
}

public enum MissionState {
	None = 0,
	Ready = 1,
	Running = 2,
	Fail = 3,
	Success = 4,
	Pause = 5,
	GiveUp = 6,
	TimeOut = 7,
	Max = 8,
}

/// <summary>
/// Types are banded by hundreds, so value / 100 gives the band. For example, Guard 401 / 100 = 4,
/// the same band as Escort 400.
/// </summary>
public enum MissionType {
	None = 0,
	Defeat_One = 100,
	Defeat_Type = 101,
	Elimination = 102,
	Defeat_Door = 103,
	Defeat_LIST = 104,
	Ruin_Destruct = 200,
	Annihilation = 201,
	Delivery = 300,
	Search_Region = 301,
	Escort = 400,
	Guard = 401,
	Collect_Item = 500,
	Rescue = 501,
	Activate = 600,
	Tutorial = 10000,
	Arena = 99999,
}

public enum MysteryBoxType {
	AP_UP = 0,
	DP_UP = 1,
	HP_UP = 2,
	MP_UP = 3,
	Max = 4,
}

public enum NPC_TYPE {
	None = 0,
	Worker = 2,
	GetzWorker = 3,
	Doberman = 4,
	Fatman = 5,
	Pirate = 6,
	Farmer = 7,
	FatWorker = 8,
	PsychoWorker = 9,
	SteamPirate = 10,
	Crocy = 1001,
	Rino = 1002,
	Spirittree = 1003,
	SufferingTree = 1004,
	DummyBear = 1005,
}

/// <summary>
/// Door_1 to Door_5 use 11 to 15, leaving 4 to 10 unused. Max = 16 is one past the last door.
/// </summary>
public enum NavLayerID {
	Default = 0,
	Jump = 1,
	Door = 2,
	ConditionJob = 3,
	Door_1 = 11,
	Door_2 = 12,
	Door_3 = 13,
	Door_4 = 14,
	Door_5 = 15,
	Max = 16,
}

public enum OptionLevel_LMH {
	None = 0,
	Low = 1,
	Midddle = 2,
	High = 3,
}

public enum PacketBehaviorOnConnectFailed {
	ReturnErrorCode = 0,
	Retry = 1,
	Ignore = 2,
}

/// <summary>
/// IDs are banded by thousands per feature area. For example, the friend requests run from 2600 to
/// 2607 and the arena requests from 12000 to 12007.
/// </summary>
public enum Packet_id {
	None = 0,
	Login = 1000,
	SetUserSetting = 1001,
	Unsubscribe = 1002,
	SendLog = 1100,
	AppExit = 1101,
	SendFunnel = 1102,
	CharCreate = 2000,
	CharList = 2001,
	CharDelete = 2002,
	CharBuy = 2100,
	TownJoin = 2200,
	InvenAction = 2400,
	InvenList = 2410,
	ShopList = 2500,
	ShopBuy = 2501,
	FriendList = 2600,
	FriendBonusList = 2601,
	FriendBonusExp = 2602,
	FriendProfile = 2603,
	FriendSearch = 2604,
	FriendAddDelete = 2605,
	FriendDetail = 2606,
	FriendRandom = 2607,
	ItemDrop = 2700,
	Resurrect = 2900,
	MissonList = 4000,
	MissonStart = 4001,
	MissionEnd = 4002,
	SkillList = 5000,
	SkillUp = 5001,
	MailList = 6000,
	MailItemRecv = 6001,
	MailAcceptHelp = 6002,
	MailDelete = 6003,
	CashShopList = 7000,
	CashShopBuy = 7001,
	SearchEnd = 8000,
	EvolutionList = 9000,
	EvolutionStart = 9001,
	EvolutionEnd = 9002,
	EvolutionHelp = 9003,
	EvolCashFriend = 9004,
	EvolutionUnlock = 9005,
	EvolCashEnd = 9006,
	CheckStamina = 10001,
	TutorialStatus = 11001,
	Arena_Start = 12000,
	ArenaRanking = 12001,
	ArenaEnd = 12002,
	ArenaTicketRecv = 12003,
	ArenaTicketSend = 12004,
	ArenaTicketCheck = 12005,
	ArenaRewardList = 12006,
	ArenaRewardGet = 12007,
	TreasureOpen = 13000,
	TreasureNotice = 13001,
	BoxWingOpen = 13002,
	InvenExpand = 14000,
	BillingStart = 15000,
	BillingEnd = 15001,
	InvitationList = 16000,
	InviteFriend = 16001,
	MessageReward = 16002,
	InviteComplete = 16003,
	TownChange = 17000,
	ReviewReward = 18000,
	BossRushList = 19000,
}

/// <summary>
/// Only the no-error value is named, so any nonzero result code has no member here.
/// </summary>
public enum Packet_result_code {
	noError = 0,
}

/// <summary>
/// Codes run from 1201 to 1206, so code - AttackPoint_Up gives a 0-based index. For example, HP_UP
/// gives 1203 - 1201 = 2, and Max - AttackPoint_Up = 6 is the count.
/// </summary>
public enum PassivSkillCodeIndex {
	AttackPoint_Up = 1201,
	DefencePoint_Up = 1202,
	HP_UP = 1203,
	MP_UP = 1204,
	CriticalDamge_Up = 1205,
	CriticalRate_Up = 1206,
	Max = 1207,
}

public enum PaymentType {
	Leaf = 0,
	Caramel = 1,
	Cash = 2,
}

public enum Physics_CastType {
	RayCast = 0,
	SphereCast = 1,
	CapsuleCast = 2,
}

public enum PointInputType {
	none = 0,
	down = 1,
	doubleInput = 2,
	up = 3,
	cancel = 4,
	press = 5,
	move = 6,
	wheel = 7,
}
