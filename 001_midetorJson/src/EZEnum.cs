using UnityEngine;

public enum ActorStateID : int
{
	NullState = 0,
	Idle,
	Move,
	ActionMove,
	Combat,
	Dead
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
	Resurrection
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
	Max
}
