/*
 * Base scene class for scenes with characters. It exposes the main PC, start position, NPC
 * manager, camera effects, pointer input and joystick, and several of these are looked up on first
 * access and cached. Setting pause passes the state to the NPC manager, the user's animations and
 * effects, and the friend character if one exists. Init sets up the mission rule before user info
 * exists, hooks pointer input into UIManager, and fetches the quarter-view camera controller in
 * Town and Mission scenes.
 */
using UnityEngine;

public class CharacterSceneMain : BaseSceneMain 
{	
	[SerializeField]
	protected	BaseCharInfo	m_MainPcInfo ;
	public BaseCharInfo mainPC{	get{ return m_MainPcInfo; }}

	[SerializeField]
	protected	Transform		m_MainCharStartPos;

	[SerializeField]
	NpcManager		m_NpcMgr;

	public	NpcManager	npcMgr
	{
		get{
			// Falls back to a child search only while the serialized reference is empty.
			if( m_NpcMgr == null )
				m_NpcMgr = GetComponentInChildren<NpcManager>();
			return m_NpcMgr;
		}
	}
	
	[SerializeField]
	CameraVibrationEffect		m_CamVib;
	
	public	CameraVibrationEffect	CamVib
	{
		get{
			// Requires a main camera; the component found on it is cached.
			if( m_CamVib == null )
				m_CamVib = Camera.main.GetComponent<CameraVibrationEffect>();
			return m_CamVib;
		}
	}
	
	[SerializeField]
	FogImpact	m_fogImpact;

	public	FogImpact	fogImpact
	{
		get{
			if( m_fogImpact == null )
				m_fogImpact = Camera.main.GetComponent<FogImpact>();
			return m_fogImpact;
		}
	}
	
	public	Transform	startPos{ get{ return m_MainCharStartPos; } }

	/// <summary>
	/// Defaults off; derived scenes override to enable target marks or nav-path height adjustment.
	/// </summary>
	public virtual bool	visibleTargetMark	{	get{	return false;	}	}

	public virtual bool	useNavPathHeightAdjust	{	get{	return false;	}	}
		

	public override bool pause {
		get{
			return base.pause;
		}
		set{
			base.pause = value;
			// The pause value is forwarded to the NPC manager, and to the user characters below.
			npcMgr.Pause( value );

			// user. 
			{
				UserInfoSystem	userSys = SystemManager.Instance.userInfo;

				userSys.user.actorCtrler.aniStateController.aniHandler.PauseAniAll(value);
				// GamePause receives no flag, so unlike the animations it is invoked the same way
				// when pausing and unpausing.
				userSys.user.reactor.gameEffectManager.GamePause();
	
				BaseCharInfo friendChar = userSys.charInfoSystem.friendsManager.friendPcInfo;
				// A friend character is optional; without one only the user is paused.
				if( friendChar )
				{
					friendChar.actorCtrler.aniStateController.aniHandler.PauseAniAll(value);
					friendChar.reactor.gameEffectManager.GamePause();
				}
			}
		}
	}

	PointDeviceController		m_pointInputCtrler;
	/// <summary>
	/// Stays null until Init reads it from the main camera.
	/// </summary>
	public	PointDeviceController		pointInputCtrler{															get{	return m_pointInputCtrler;				}}

	QuarterViewCamCtrler	m_quarterViewCamCtrler;
	public QuarterViewCamCtrler	quarterViewCamCtrler	{	get{	return m_quarterViewCamCtrler;	}}

	Joystick		m_joyStick;
	public	Joystick	joyStick
	{
		get{
			if( m_joyStick == null )
				m_joyStick = ( FindObjectOfType(typeof(Joystick)) as Joystick);
			return m_joyStick;
		}
		set{
			m_joyStick = value;
		}
	}
	
	public virtual void	SelectUserChar( PcInfo userInfo, bool first )
	{
		DebugUtil.Log("userInfo = " + GameObject.Find("TargetPointMark") );
	}
	
	public virtual void	RemoveSelectedUserChar(){}
	
	public virtual void		UpdateInput( POINTER_INFO ptr )
	{
		// Relies on Init having set pointInputCtrler; it is registered with UIManager in Init.
		pointInputCtrler.UpdateInput( ptr );
	}

	protected override void Init()    
	{
		base.Init();

		// MissionRuleManager의 룰은 매니저들을 세팅하지 않으며 UserInfo가 만들어지기 전에 설정해줘야하므로 이렇게 초기화
		MissionRuleManager rule = GetComponentInChildren<MissionRuleManager>();
		if( rule )
		{
			rule.Init();
		}

		m_pointInputCtrler = Camera.main.GetComponent<PointDeviceController> ();
		UIManager.instance.AddMouseTouchPtrListener( UpdateInput );
		// Only Town and Mission scenes look up the quarter-view controller; elsewhere it stays
		// null.
		if ( sceneid == SCENE_ID.Town || sceneid == SCENE_ID.Mission )
		{
			m_quarterViewCamCtrler = Camera.main.GetComponent<QuarterViewCamCtrler>();
			if( m_quarterViewCamCtrler == null )
				DebugUtil.Log("QuarterViewCamCtrler can't find");
		}
	}
}
