/*
 * Gathers game-wide enums and delegate types: scene ids, load phases, layers, sectors, weapons,
 * states and callback signatures. Several enums give a second name to an existing value, so those
 * names compare equal and cannot both appear as case labels in one switch.
 */
using UnityEngine;

#region Scene
[System.Serializable]
public enum SCENE_ID
{
	None = -1,
	Intro,
	LogoAndLogin,
	CharSelectAndCreate,
	Loading,
	Town,
	Mission,
	/// <summary>
	/// Max is 6, one past Mission, while None sits at -1 outside that count.
	/// </summary>
	Max,
}

public enum SCENE_BUNDLE_INFO_PHASE
{
	READY,
	TEXTURES,
	MATRIALS,
	ANIMATION,
	SOUND,
	XML,
	MODELS,
	CHARS,
	DATA,
}

public enum XML_LOAD_STATE
{
	READY,
	NONE = READY,
	BEGIN = READY,
	LOADING,
	LOADED,
}

public delegate void XmlLoadCompleteCB();
#endregion

#region Layer
/// <summary>
/// Values are Unity layer indices between 0 and 31, not masks. A mask for Char is 1 &lt;&lt; 10 =
/// 1024. The aliases at the end reuse these indices.
/// </summary>
public enum TagLayerID
{
	Default				= 0,
	TransparentFX		= 1,
	IgnoreRaycast		= 2,
	Water				= 4,
	Ground				= 8,
	Obstacles			= 9,
	Char				= 10,
	UI					= 11,
	NPC					= 12,
	DEBUG				= 13,
	SkyBox				= 14,
	Picker				= 15,
	Follower			= 16,
	FieldItem			= 17,
	EnemyBullet			= 18,
	ProtectObject		= 19,
	UI_3dLayer			= 24,
	UI_UpperLayer		= 25,
	Invisible			= 31,
	UI3D = UI_3dLayer,
	NGUI_3D = UI_3dLayer,
	h3DBottomObject = UI_3dLayer,
	h3DBoard = UI_UpperLayer,
	AD = UI_UpperLayer,
	FrameAnimation = UI,
	UI_Loaded = UI,
	UI_NotLoaded = Invisible,
	Default_UI = Default,
	INVISIBLELAYER = Invisible,
}
#endregion

#region Sector
public enum SecterSearchingType
{
	block_9,
	block_25,
	block_49,
	block_All,
}

public enum SectorState
{
	None,
	PC_Active,
	Cam_Active,
	Target_Have,
}
#endregion

#region Weapon
[System.Serializable]
public enum WeaponType
{
	Melee,
	Ranged,
	Magic,
	Ext,
	Max,
}

[System.Serializable]
public enum WeaponSoundType
{
	Action,
	Hit,
	Critical,
	Max,
}
#endregion

#region State
public enum StatUpdateInterval
{
	EveryFrame,
	Fast,
	Moderate,
	Slow,
	NotNoticeable,
	OneShot,
}

public enum TownNoticeIcon
{
	Mail,
	Skill,
	Evolution,
}

public enum lazerState
{
	ready,
	growup,
	dealing,
	growdown,
}

public enum npcScanState
{
	ready,
	scanning,
	scanned,
	none = ready,
}
#endregion

#region Callbacks
public delegate void SelectItemTextCB(ItemTextInfo info);
public delegate void SelectStringCB(string text, int callType);
public delegate void TalkBaloonLifeEndCB(TalkBaloon cbCaller);
/// <summary>
/// A value type passed as boxingObj is boxed, so the handler must unbox it to the exact type: a
/// boxed int cast to long throws InvalidCastException.
/// </summary>
public delegate void TimerEndDelegate(object boxingObj);
public delegate void TimerEventCallBack(TimerEvent cEvent);
public delegate void UserDeadResurrectionCB(object boxingObj);
public delegate void UserFriendListCallBack(UserFriendList uflist);
#endregion
