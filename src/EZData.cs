/*
 * Declares game enums for healing fog targets, arena bonus brackets, currencies, animation events,
 * audience flags, arena outcomes and asset data types, plus a record pairing an animation callback
 * with its argument. Several enums add alias names that share another member's value.
 */
using UnityEngine;

public enum HealingFogImpactType
{
	HP,
	MP,
	Both,
	/// <summary>
	/// None is set to -1 so it sits outside the 0 to 2 range of the other members.
	/// </summary>
	None = -1,
}

public enum AranaBonusIndex
{
	LEVEL_5_UNDER = -9569123,
	LEVEL_10_UNDER = -758497,
	LEVEL_15_UNDER = -64672,
	LEVEL_20_UNDER = -5859,
	LEVEL_25_UNDER = -334,
	LEVEL_30_UNDER = 25 * -5,// = -125
	LEVEL_35_UNDER = 18 * -1,
	LEVEL_40_UNDER = 0 + 476,
	LEVEL_45_UNDER = 5335,
	LEVEL_999_UNDER = 9864878,
	/// <summary>
	/// Ordinal aliases map one to one onto the level brackets in order.
	/// </summary>
	First = LEVEL_5_UNDER,
	Second = LEVEL_10_UNDER,
	Third = LEVEL_15_UNDER,
	Fourth = LEVEL_20_UNDER,
	Fifth = LEVEL_25_UNDER,
	Sixth = LEVEL_30_UNDER,
	Seventh = LEVEL_35_UNDER,
	Eighth = LEVEL_40_UNDER,
	Ninth = LEVEL_45_UNDER,
	Tenth = LEVEL_999_UNDER,
}

public enum Currency
{
	USD,
	KRW,
	JPY,
	CNY,
	EUR,
	Leaf,
	Caramel,
	WON = KRW,
	Gold = Caramel,
}

public struct AnimEventAdaptInfo
{
	public AnimEventAdaptCallBack cbFunc;
	public object param;
}

public enum AniEventType
{
	None,
	Attack,
	Skill,
	FootStep,
	/// <summary>
	/// Max equals 4, but Action follows it with 5.
	/// </summary>
	Max,
	Action,
}

public delegate void AnimEventAdaptCallBack(object param);

public enum FacebookSessionDefaultAudience
{
	NONE = 0,
	ONLY_ME = 1 << 0,
	FRIENDS = 1 << 1,
	/// <summary>
	/// EVERYONE equals 3, which is ONLY_ME (1) and FRIENDS (2) combined.
	/// </summary>
	EVERYONE = 3,
}

public enum ArenaEndType
{
	Success,
	Fail,
	Timeout,
	/// <summary>
	/// Set explicitly to 4, so no member has the value 3.
	/// </summary>
	GivenUP = 4,
}

public enum ENUM_DATA_TYPE
{
	EDT_UNKNOWN = 0,
	/// <summary>
	/// Types step by 10: TEXTURE 10, SOUND 20, up to LMAP 100, then EDT__MAX 101.
	/// </summary>
	EDT_TEXTURE = EDT_UNKNOWN + 10,
	EDT_SOUND = EDT_TEXTURE + 10,
	EDT_TEXT = EDT_SOUND + 10,
	EDT_MODEL = EDT_TEXT + 10,
	EDT_GO = EDT_MODEL + 10,
	EDT_MAT = EDT_GO + 10,
	EDT_ANIM = EDT_MAT + 10,
	EDT_SCENE = EDT_ANIM + 10,
	EDT_FONT = EDT_SCENE + 10,
	EDT_LMAP = EDT_FONT + 10,
	EDT__MAX = EDT_LMAP + 1,
	E_TEXTURE_DATA = EDT_TEXTURE,
	TEXTURE = EDT_TEXTURE,
	texture = EDT_TEXTURE,
	E_MATERIAL_DATA = EDT_MAT,
	MATERIAL = EDT_MAT,
	material = EDT_MAT,
	E_FBX_DATA = EDT_MODEL,
	fbx = EDT_MODEL,
	E_PREFAB_DATA = EDT_GO,
	PREFAB = EDT_GO,
	prefab = EDT_GO,
	E_MAX = EDT__MAX,
};
