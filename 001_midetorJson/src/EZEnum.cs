using UnityEngine;

public enum ActorStateID : int
{
	NullState = 0,
	Idle,
	Move,
	ActionMove,
	Combat,
	Dead,
	NullStateID = NullState, INVALID = NullState, IDLE = Idle, IdleState = Idle, idle = Idle, MOVE = Move, MoveState = Move, move = Move, ASTATE_MOVE = Move, Run = Move,
	ACTION_MOVE = ActionMove, ActionMoveState = ActionMove, Follow = ActionMove, COMBAT = Combat, CombatState = Combat, ASTATE_ATTACK = Combat, ATTACK = Combat, DEAD = Dead, Die = Dead, ASTATE_DIE = Dead,
	MoveSkillState, Skill = MoveSkillState, CASTING = MoveSkillState, ROAM, DASH, RANGE_MOB_RUNAWAY,
}

public enum ActorTransition
{
	NullTransition = 0,
	Stand,
	Move,
	Arrive,
	Action,
	Ondamage,
	TargetLost,
	Die,
	Resurrection,
	GoIdleState = Stand, GotoIdle = Stand, GoMoveState = Move, GotoMove = Move, ON_MOVE = Move, OnMove = Move, ON_ARRIVE = Arrive, OnTargetLost = Arrive, ArriveToIdle = Arrive,
	GoActionMoveState = Action, GotoAction = Action, ON_ACTION = Action, OnAction = Action, ON_LOST_TARGET = TargetLost, OnArrive = TargetLost,
	GoDeadState = Die, GotoDead = Die, ON_DYING = Die, OnDead = Die, ResurrectToIdle = Resurrection, Revival = Resurrection, OnRespawn = Resurrection, ON_ENABLE = Resurrection,
	Command, GoCombatState = Command, GotoCombat = Command, OnCommand = Command, ON_FIND_TARGET = Command, GoMoveSkillState, GotoSufferCombat, StopToIdle, ON_NONTARGET_ACTIONREACTION, OnDamaged = ON_NONTARGET_ACTIONREACTION, READY,
}

public enum GameMsgType
{
	None = 0,
	Stand,
	Move,
	Arrive,
	Action,
	OnDamage,
	OnDead,
	OnTargetLost,
	DoResurrection,
	RequestMenu,
	RequestAction,
	Max,
	Idle = Stand, MOVE = Move, MSG_ACTION = Move, ON_MOVE = Move, ON_ARRIVE = Arrive, ON_ACTION = Action, MSG_MOVE = Action, REQUEST_ACTION = RequestAction, Talk = RequestMenu,
	ON_DMG = OnDamage, Damage = OnDamage, MSG_DAMAGED = OnDamage, OnHit = OnDamage, ON_DYING = OnDead, Die = OnDead, B_MSG_COMBAT_DEAD = OnDead,
	TargetLost = OnTargetLost, ON_LOST_TARGET = OnTargetLost, MSG_TARGET_LOST = OnTargetLost, Revival = DoResurrection,
	CheckBattle = Arrive, ON_REACTION = Max + 1, OnTargetDie, Inspect, OpenedDoor, ON_CLICKMOUSE, MSG_GROGGY, End, B_MSG_RESET_FSM, StopPathMove, Msg_StopImmediate,
}



[ System.Serializable ]
public enum CHAR_ANI_INDEX
{
	ATTACK01 = 1000, 
	ATTACK02,	
	/// <summary>
	/// ATTACK02 took 1001 implicitly, so ATTACK01_01 is set to 1002 to avoid a duplicate;
	/// ATTACK02_04 ends at 1009.
	/// </summary>
	ATTACK01_01 = 1002, 
	ATTACK01_02,
	ATTACK01_03,
	ATTACK01_04,
	ATTACK02_01,
	ATTACK02_02,
	ATTACK02_03,
	ATTACK02_04,
	
	/// <summary>
	/// Each group starts on its own thousand, so entries can be added to a group without shifting
	/// the others.
	/// </summary>
	DIE01 = 2000, 
	DIE02,
	
	BATTLE_STAND = 3000,
	IDLE01, 
	IDLE02, 
	
	SKILL01 = 4000, 
	SKILL02,
	SKILL03,
	
	Event01 = 5000,
	Event02,
	Event03,
	
	DAMAGE = 6000,
	
	Rise = 6500,
	
	RUN = 7000,
	
	Stun = 7500,

	Generate = 8000,
	
	/// <summary>
	/// Max is 8001, one past Generate; it is a sentinel, not the number of clips.
	/// </summary>
	Max = 8001,
	Unknown = 0, Attack_1 = ATTACK01, Attack_2 = ATTACK02, Attack_1_1 = ATTACK01_01, Attack_1_2 = ATTACK01_02, Attack_1_3 = ATTACK01_03, Attack_1_4 = ATTACK01_04,
	Attack_2_1 = ATTACK02_01, Attack_2_2 = ATTACK02_02, Attack_2_3 = ATTACK02_03, Attack_2_4 = ATTACK02_04, ATTACK_00 = ATTACK01_01, ATTACK_01 = ATTACK01_02, ATTACK_02 = ATTACK01_03, ATTACK_03 = ATTACK01_04,
	AN_ATK_01 = ATTACK01, AN_W_01_ATK_SP = ATTACK01_01, AN_W_01_ATK_SP3 = ATTACK01_02, AN_ATK_03 = ATTACK01_03, AN_ATK_04 = ATTACK01_04,
	AN_ATK_02 = ATTACK02, AN_ATK_06 = ATTACK02_01, AN_ATK_07 = ATTACK02_02, AN_ATK_08 = ATTACK02_03, AN_ATK_09 = ATTACK02_04,
	Die_1 = DIE01, Die_2 = DIE02, AN_DIE_01 = DIE01, AN_DIE_02 = DIE02, Idle_1 = BATTLE_STAND, AN_IDLE_BATTLESTAND = BATTLE_STAND, ANI_STAND = BATTLE_STAND, STAND = BATTLE_STAND,
	Idle_2 = IDLE01, Idle_3 = IDLE02, IDLE_A = IDLE01, IDLE_B = IDLE02, ANI_IDLE = IDLE01, Skill_1 = SKILL01, Skill_2 = SKILL02, Skill_3 = SKILL03, AN_SKILL_01 = SKILL01, AN_SKILL_02 = SKILL02, AN_SKILL_03 = SKILL03,
	JA_SKILL_HARDBATTER = SKILL01, JA_SKILL_POWERSWING = SKILL02, JA_SKILL_RUSHDOWN = SKILL03, Event_1 = Event01, Event_2 = Event02, Event_3 = Event03,
	Damage = DAMAGE, AN_D_ENERGY = DAMAGE, HIT = DAMAGE, H1 = DAMAGE, Hold_Rise_Damage = Rise, AN_RISE = Rise, GETUP = Rise, Run = RUN, Hold_Stun_Stan = Stun, AN_STUN = Stun, GROGGY = Stun, AN_GENERATE = Generate,
	RA_SKILL_THUNDERATTACK = 4100, RA_SKILL_SKYPIERCE, RA_SKILL_PAINSHOT, RA_DODGE_BACKWARD, VICTORY = 9000, LEVEL_UP_START,
};

[ System.Serializable ]
public enum Bone_ID
{
	Bip001, 
	Bip001_Spine,
	Bip001_Spine1,
	Bip001_HeadNub, 
	Bip001_R_Hand, 
	Bip001_L_Hand,
	Bip001_Head,
	Bip001_HeadNub_alt,
	Bip001_R_UpperArm,
	Bip001_L_UpperArm,
	
	/// <summary>
	/// Max is 10, the number of bones, usable as an array length.
	/// </summary>
	Max,
	CENTER = Bip001, ApproxBody_SPINE = Bip001_Spine, BONE_SPINETOP = Bip001_Spine1, HEAD = Bip001_Head, BONE_HAND_R = Bip001_R_Hand, rFingerA = Bip001_R_Hand, lFingerA = Bip001_L_Hand, R_B2_H = Bip001,
};

[ System.Serializable ]
public enum Char_Identity
{
	None = 0,
	Pc,
	Npc,
	Mob,	
	/// <summary>
	/// Max is 4 and marks the end; it is not a valid identity.
	/// </summary>
	Max,
	RECOGNIZE_PEOPLE = Pc, NPC_NORMAL = Pc, USER = Pc, User = Pc, OWN_PC = Max, Player = Pc, UNRECOGNIZE_PEOPLE = Npc, NPC_RARE = Npc, MONSTER = Mob, MOB = Mob, Guard = Mob,
}
