/*
 * Declares the data shapes carried by requests and replies, plus a few client-side enums, grouped
 * by feature: login, inventory, evolution, friends, missions, billing, arena, shop, mail, skills,
 * tutorial and treasure. Most are structs of public fields, so copies are independent, and unset
 * fields default to null strings, zero numbers, false, and the enum member valued 0.
 * ReqDataDefault is the common envelope: it carries the session identity and one request-specific
 * payload as the string reqData. ReqInfoDefault pairs that envelope with a RecvCallBack. Several
 * fields, such as fEquipInfo, are strings that hold structured data, so the type does not check
 * what they contain.
 */
using System;
using UnityEngine;

#region Package
public struct ReqLoginData
{
	public string	uid;
	public int		userType;
	public string	snsImgURL;
	
	public string	sysInfo;
	public string	rev;
	
	public string countryCode;
	public string platform;
	public string deviceModel;
}

public struct RecvSession
{
	/// <summary>
	/// uIdx and sessionKey match ReqDataDefault's fields by name and type (int and long), so they
	/// can be copied into an envelope without conversion.
	/// </summary>
	public int		uIdx;
	public long		sessionKey;
	
	public string	name;

	public int		caramel;
	public int		leaf;

	public int		invenMax;

	public int		ticket;
	public int		lastTicketCheck;
	/// <summary>
	/// Flags here, such as ticketYN, isNew and newUser, are ints rather than bools, so what each
	/// value means rests on agreed numbers rather than on the type.
	/// </summary>
	public int		ticketYN;

	public int arenaKey;

	public string	charList;
	public string	equip;
	public string	snsFrnd;
	public int		dailyVisits;
	public int		dailyRwd;

	public string	img;
	public string	msg;
	public int		isNew;
	public int		ap;

	public int		rwdAll;
	public int		rwdFrnd;
	
	public int		newUser;
}

public struct ReqMakeCharData
{
	public string	nick;
	/// <summary>
	/// job is a plain int here, while RecvLoginData and RecvFriend type it as PC_JOB, so a value
	/// moved between them needs a conversion.
	/// </summary>
	public int		job;
}

public struct RecvLoginData
{
	public int		cIdx;
	public PC_JOB		job;
	public int		exp;
	public int		level;
}

public struct RecvInventoryExpand
{
	public int		invenResult;
	public int		costType;
}

public struct RecvInvenActionData
{
	public int		invenResult;
	public int		invenIdx;
}

public struct ReqInvenActionData
{
	public int				invenIdx;
	public InvenActionType	reqType;
	public int				seq;
}

public struct ReqDropItemOpenData
{
	public int		pIdx;
}

public struct ServerItemData
{
	public int		d1;
	public int		d2;
	public int		d3;
	public int		d4;
}

public struct ReqEvolutionStart
{
	public int		itemIdx;
}


public struct ReqEvolutionHelpData
{
	public string	fUIdxSet;
	public int		evolIdx;
}

public struct ReqEvolutionEnd
{
	public int		evolIdx;
}

public struct ReqEvolUnlock
{
	public int		itemIdx;
	public int		isKey;
}

public struct ReqFriendAddDelete
{
	public ReqFriendAddDeleteType		reqType;
	public int		fUIdx;
}
/// <summary>
/// Add is 0, so a default ReqFriendAddDelete asks for Add unless reqType is set.
/// </summary>
public enum ReqFriendAddDeleteType
{
	Add,
	Delete,
}
public struct ReqFriendSearch
{
	public string		name;
}
public struct RecvFriendList
{
	public string		friend;
	public string		equip;
}

public struct RecvFriend
{
	public int		cIdx;
	public int		uIdx;
	public string	name;
	public PC_JOB	job;
	public int		level;
	public int		fType;
	public string	fbCode;
	public string	img;
	public bool		favor;
	public int		location;
}

public struct RecvFriendBonusExp
{
	public int		newLevel;
	public int		newExp;
	public int		maxExp;
	public bool		isLevel;
}

public struct RecvFriendBonusList
{
	public string	name;
	public int		fExp;
	public string	img;
}

public struct ReqFriendDetail
{
	public int		fcIdx;
}

public struct RecvFriendProfile
{
	public string		fProfile;
	public string		fSkill;
}

public struct ReqFriendProfileData
{
	public string	cIdxList;
}

public struct ReqResurrectData
{
	/// <summary>
	/// logIdx is long here but int in RecvMissionStartData and ReqMissionEndData. An int value from
	/// those widens implicitly, but going back to int needs an explicit cast.
	/// </summary>
	public long		logIdx;
	public int		mCode;
}

public struct RecvResurrectData
{	
	public int		dbCash;
}

public struct ReqMissionStartData
{
	public int		mCode;
	public int		friend_cIdx;
}

public struct RecvMissionStartData
{
	public int		uIdx;
	public string	nick;
	public int		job;
	public int		exp;
	public int		level;
	public int		stamina;
	public int		staminaMax;
	public int		lastStaminaCheck;
	public int		location;
	public string	status;
	public int		logCount;
	public bool		compensationFlag;
	public int		lastLogTime;
	public int		lastWarpTime;
	public int		regDate;
	public int		logIdx;
	public int		fcIdx;			// 친구 : 대리 전투 사용자 번호
	public string	fName;			// 친구 : 대리 전투 사용자 이름
	public int		fJob;			// 친구 : 대리 전투 사용자 직업
	public int		fLevel;			// 친구 : 대리 전투 사용자 레벨
	public string	skillInfo;
	public string	fSkillInfo;
	public string	fEquipInfo;		// 친구 : Equip JSON String
}

public struct RecvRankingData
{
	public string		rank;
	public int			leftTime;
}

/// <summary>
/// Doing aliases Open (1) and is declared after Max, so Max stays 3, the count of the distinct
/// states Lock, Open and Cleared. Doing and Open compare equal and cannot both be case labels in
/// one switch.
/// </summary>
[System.Serializable]
public enum StageMissionState
{
	Lock,
	Open,
	Cleared,
	Max,
	Doing = Open,
}

public struct RecvMissionListData
{
	public int					code;
	public int					mission_type;
	public int					chapter;
	public int					stage;
	public StageMissionState	state;
}


public struct ReqMissionEndData
{
	public int			mCode;
	public int			logIdx;
	public int			mResult;
	public int			monsExp;
	public int			leafValue;
	public string		items;
	public int			fcIdx;
	public int			isNew;
}

public struct RecvMissionEndData
{
	public MissionEndError		ErrorNumber;
	public int					cLevel;
	public int					cExp;
	public int					cExpMax;
	public int					cExpMin;
	public int					monsExp;
	public int					mEndExp;
	public int					leaf;
	public int					isPrmtRwd;
	public bool					isLevel;
}

public struct ReqSearchEnd
{
	public int			sCode;
}

public struct SearchDropData
{
	public int			code;
	public int			pcs;
}

public struct RecvSearchEndData
{
	public int				ErrorNumber;
	public int				cLevel;
	public int				cExp;
	public int				cExpMax;
	public int				mEndExp;
	public int				leaf;
	public int				stamina;
	public string			drop;
	public int				lastStaminaCheck;
	public bool				isLevel;
}

/// <summary>
/// Bundles the raw result, whose drop stays a string, with a typed array of code and pcs pairs. The
/// array is null in a default value, so check it before reading its Length.
/// </summary>
public struct SearchEndData
{
	public RecvSearchEndData	result;
	public SearchDropData[]		drop;
}

public struct ReqCashFriend
{
	public int			evolIdx;
	public int			isTut;
}

/// <summary>
/// Keeps one envelope together with a RecvCallBack, so both can be passed around as a single value.
/// </summary>
public struct ReqInfoDefault
{
	public ReqDataDefault		reqPacket;
	public RecvCallBack		recvCB;
}

/// <summary>
/// reqData is a string, so a request struct such as ReqMissionStartData must be encoded as text
/// before it is stored here.
/// </summary>
public struct ReqDataDefault
{
	public long		sessionKey;
	public int		uIdx;
	public int		cIdx;
	public string	gubun;
	public string	reqData;
}
#endregion

#region SetSessionData
/// <summary>
/// This is a class, unlike the structs around it. Assigning it shares one instance, and an unset
/// variable is null rather than a set of zeroed fields.
/// </summary>
public class RecvTownJoinInfoData
{
	public int			uIdx;
	public string		nick;
	public int			job;
	public int			exp;
	public int			expMax;
	public int			expMin;
	public int			level;
	public int			stamina;
	public int			staminaMax;
	public int			lastStaminaCheck;
	public int			location;
	public string		status;
	public int			logCount;
	public bool			compensationFlag;
	public int			lastLogTime;
	public int			lastWarpTime;
	public int			regDate;
	public string		items;
	public string		skills;
}

public struct RecvTicketInfo
{
	public int			dbTicket;
	public int			logIdx;
}


public struct ReqEnemyData
{
	public int level;
}

public struct ReqTownJoinInfoData
{
	public string updateFrnd;
}

#endregion



#region REQ_BILLIG
public struct ReqBillingStart
{
	public int shopCode;
	public string pid;
	public int priceType;
	public int level;
}

public struct ReqBillingEnd
{
	public int orderIdx;
	public int shopCode;
	public string pid;
	public string uid;
	public int billType;

	public string billingData;

	public string signature;
	public string dateTime;

	public long priceMicro;
	public string currencyCode;

	public string signed_data;

}

public struct ReqCashShopBuy
{
	public int shopCode;
}

public struct ReqSignedData
{
	public string txid;
	public string appid;
	public string signdata;
}
#endregion

public struct ReqFunnelData
{
	public int		fnlCode;
}

#region GAME_ARENA
public struct ReqArenaEnd
{
	public int		score;
	public int		killPC;
	public int		logIdx;
	public int		cLevel;
	public int		endType;
	public int		rTime;
}

public struct ReqArenaTicketSend
{
	public int		toIdx;
}

public struct ReqArenaTicketRecv
{
	public int		YN;
}

/// <summary>
/// data is an array of the nested Data struct. Each entry carries its own startRank to endRank
/// range with itemCode and pcs, and repeats myRank and myScore. In a default value the array is
/// null.
/// </summary>
public struct ServerArenaRewardInfo
{
	public string		reward;
	public int			isReward;

	public Data[]	data ;
	public struct Data
	{
		public int		rCode;
		public int		rType;
		public int		startRank;
		public int		endRank;
		public int		itemCode;
		public int		pcs;
		public int		myRank;
		public int		myScore;
	}
}

public struct ReqArenaRewardInfo
{
	public int		type;
}

public struct ReqArenaRewardGet
{
	public int		type;
}
#endregion


#region Shop
public struct ReqShopBuyData
{
	public int		shopIdx;
}

public struct RecvShopListData
{
	public int		shopIdx;
	public int		itemCode;
	public int		category;
	public int		pcs;
	public int		cashType;
	public int		price;
	public int		ectLevel;
	public bool		rcmd;
	public int		loc;
}

public struct RecvShopBuyData
{
	public int		cashType;
	public int		price;
	public int		shopIdx;
	public int		invenIdx;
	
	public int		pcs;
	
	public int		vested;
}
#endregion


#region Mail
public enum RecvMailType
{
	Item,
	Help,
	Ticket,
	Tokens,
}

public enum RecvMailTokenType
{
	Coin,
	Caramel,
	Key,
	ArenaPoint,
}

public struct RecvMailData
{
	public int				idx;
	public int				fromIdx;
	public RecvMailType			type;
	public string			name;
	public string			img;
	public string			Msg;			// 아이템 보상 : 아이템 명
	/// <summary>
	/// The notes on code, pcs and lv tie their meaning to the Help and Item values of type, so read
	/// type before these fields.
	/// </summary>
	public int				code;			// 도움 요청 : 미션 코드		| 아이템 보상 : 아이템 코드
	public int				pcs;			// 도움 요청 : 필요한 도움수	| 아이템 보상 : 개수
	public int				lv;				// 도움 요청 : 진화 레벨		| 아이템 보상 : 아이템 레벨
	public int				tryLvCnt;		// 도움 요청 : 대리전 진행수
	public int				regDate;
}

public struct ReqMailRecvItem
{
	public int				postIdx;
}
public struct ReqMailAcceptHelp
{
	public int				postIdx;
}
#endregion

#region Skill

public struct ReqSkillUpData
{
	public int		skillCode;
	public int		cashType;
}

public struct RecvSkillUpData
{
	public int		dbCash;
}

public struct RecvSkillListData
{
	public int		code;
	public int		sType;
	public int		level;
	public string	name;
	public string	msg;
	
	public int		reqLevel;
	public int		leaf;
	public int		caramel;
}
#endregion

#region TownChange
public struct RecvTownChange
{
	public int		dbCash;
}
#endregion

#region SNS SEND MESSAGE
public struct ReqSetUserSetting
{
	public string	msg;
	public string	img;
}

public struct ReqMessageReward
{
	public int		toIdx;

	public SNSMessageType		msgType;
}

/// <summary>
/// Holds the same three int fields as the RecvInviteComplete struct, but as a class, so copies
/// share one instance and a missing value is null.
/// </summary>
public class RecvMessageReward
{
	public int		postType;
	public int		code;
	public int		pcs;
}

public enum SNSMessageType
{
	None,

	EvolSuccess,
	ArenaRankUp,
	EnchantSuccess,
	TreasureBox,
	LevelUp,
	ItemSent,
}
#endregion

#region Sns friend
/// <summary>
/// None is -1, so default(SNSType) is 0, the first real member, not None. Set None explicitly when
/// no service applies.
/// </summary>
public enum SNSType
{
	None = -1,
	KakaoTalk,
	Facebook,
}

public struct reqUpdateSNSFriend
{
	public string	add;
	public string	del;
}

public struct ReqInviteFriend
{
	public string	toIdx;
}

public struct RecvInviteFriend
{
	public int		ErrorNumber;
}

public struct ReqInviteComplete
{
	public string	toIdx;
}

public struct RecvInviteComplete
{
	public int		postType;
	public int		code;
	public int		pcs;
}

public struct RecvInvitationSentList
{
	public string	toIdx;
	public int		regDate;
	public int		inviteCount;
}
#endregion

#region Log_Send_Error_Report
public struct ReqSendLog
{
	public int			os;
	public string		rvsn;
	public string		err;
}

public struct ReqReviewReward
{
	public int			os;
	public string		rvsn;
}
#endregion


#region ETC_Defines
public enum SystemMessageType
{
	LevelUp,
	NewTown,
	NetworkTimeout,
}

public struct SystemMessage
{
	public SystemMessageType	type;
}

public struct WebViewParamPair
{
	public string	field;
	public string	data;
}
#endregion

#region tutorial

public enum TutorialSeqChunkType
{
	Dialogue,
	// 해당 NPC 메뉴 접근 잠금.
	NpcMenuLockOthers,
	// UI 잠금 해제.
	UnlockUI,
	UnlockNpcMenu,
	BubbleText,
	UserDefined,
}

/// <summary>
/// Only three distinct values exist: Unknown -1, StateUpdate 0 and StateCommitted 1. Every other
/// name is an alias of 0, so they compare equal, and a switch can list only one of them.
/// </summary>
public enum TutorialNotifyInfoType
{
	StateUpdate,
	StateCommitted,
	Unknown = -1,
	NEW_CHUNK = StateUpdate,
	InChunk = StateUpdate,
	CHUNK_ENTER = StateUpdate,
	OnInState = StateUpdate,
	Enable = StateUpdate,
	Tutorial = StateUpdate,
	Bubble = StateUpdate,
	BUTTON_CLICK = StateUpdate,
	Begin_Request_Packet = StateUpdate,
	DESTINATION_POINTING = StateUpdate,
	TextCommitted = StateUpdate,
}

public struct ReqTutorialStatus
{
	public int		tut;
	public int		die;
}

public struct RecvTutorialStatus
{
	public int				ErrorNumber;

	public int				leaf;
	public int				caramel;
}

#endregion


#region TreasureBox
public struct RecvTreasureNotice
{
	public int		grade;
	public int		cnt;
	public int		lastTime;
}

public struct ReqTreasureOpen
{
	public int		boxIdx;
	public int		bCode;
	public int		jobCode;
	public int		cLevel;
	public int		isKey;
}

public struct RecvTreasureOpen
{
	public int		ErrorNumber;
	public int		arenaKey;

	public int		itemIdx;
	public int		rwItem;
	public int		rwPcs;
	public int		vested;

	/// <summary>
	/// cnt and lastTime repeat RecvTreasureNotice's fields with the same int types, so a reply can
	/// refresh a stored notice directly.
	/// </summary>
	public int		cnt;
	public int		lastTime;
}
#endregion

#region TreasureWing
public struct ReqTreasureWingOpen
{
	public int		bCode;
}

public struct RecvTreasureWingOpen
{
	public int		ErrorNumber;

	public int		dbCash;

	public int		rwItem;
	public int		itemIdx;

	public int		eqCIdx;
	public int		eqLv;
}
#endregion


#region WW_EVENT
/// <summary>
/// ACT_GIFT equals request (5) and TEXT_IMAGE equals image_post (3). ToString on such a value may
/// return either name.
/// </summary>
public enum SendMsg_type
{
	none,
	invite,
	post,
	image_post,
	friend_post,
	request,
	ACT_GIFT = request,
	TEXT_IMAGE = image_post,
}
#endregion

#region ExtendInterfaces
#region RemoteAlan
public struct TStoreInfo
{
	public string market;
}
#endregion

#region Tapjoy
/// <summary>
/// Each size keeps its width-by-height text in a DescriptionAttribute, which is read back through
/// reflection on the member's field. The enum values themselves are just 0 to 2.
/// </summary>
public enum TapjoyDisplayAdSize
{
	[System.ComponentModel.DescriptionAttribute("320x50")]
	SIZE_320X50,

	[System.ComponentModel.DescriptionAttribute("640x100")]
	SIZE_640X100,

	[System.ComponentModel.DescriptionAttribute("768x90")]
	SIZE_768X90,
}

public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	DAILY_REWARD_AD,
	VIDEO_AD,
}
#endregion
#endregion
