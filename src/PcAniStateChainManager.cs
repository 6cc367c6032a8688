/*
 * Picks the player character's current animation chain each update from its life state and user
 * input. A button press becomes an NPC menu request in the town scene, or an attack chain
 * elsewhere. Init caches the input handler and character, attaches a menu-range trigger to the
 * character, then runs the base initialisation; Final destroys that trigger. UpdateChain writes
 * m_curChain and may set passPlaingCheck on the state controller, while m_npcTalkCheck limits menu
 * requests to one per press.
 */
using UnityEngine;

[System.Serializable]
public class PcAniStateChainManager : AniStateChainManager
{
// member
	private	UserInputHandler	m_inputHandler = null;
	private BaseCharInfo		m_charInfo = null;

	/// <summary>
	/// Set after a menu attempt in town. It is cleared only when there is neither attack input nor
	/// movement, so holding the button opens at most one menu.
	/// </summary>
	private bool				m_npcTalkCheck = false;


	// charcter 근처에서 메뉴를 연결해주는거지요...
	protected BoundCheck		m_menuBound = null;
	public BoundCheck			menuBound { get{ return m_menuBound; } }

	[SerializeField] float		m_menuRange = 5.0f;
	[SerializeField] string		m_menuZonePath = "TargetBoundaryBase";

public	void Init( AnimationStateController stateCtrler, UserInputHandler inputHandler, ActorFSMAgent fsmAgent )
{
	m_inputHandler = inputHandler;
	m_charInfo = fsmAgent.ownerChar;

	AttactchMenuBound(m_charInfo);

	Init( stateCtrler, fsmAgent );
}

public	void Final()
{
	if( m_menuBound )
	{
		GameObject.Destroy(m_menuBound.gameObject);
		m_menuBound = null;
	}
}

protected virtual void AttactchMenuBound( BaseCharInfo owner )
{
	if( string.IsNullOrEmpty( m_menuZonePath ) )
	{
		DebugUtil.Log("no menuZonePath");
		return;
	}

	string prefabPath = "Data/Common/Prefabs/Char/Skill/Bound/" + m_menuZonePath;
	Object zonePrefab = null;
	zonePrefab = FileSystemUtil.Load(prefabPath);
	GameObject zoneObj = (GameObject) Object.Instantiate(zonePrefab);

	zoneObj.name = owner.name + "'s MenuBound " + zoneObj.name;
	zoneObj.transform.position = owner.transform.position;
	zoneObj.transform.rotation = owner.transform.rotation;
	// The owner's pose is copied before parenting, so the trigger starts centred on the character
	// and then moves with it.
	zoneObj.transform.parent = owner.transform;

	m_menuBound = zoneObj.GetComponent<BoundCheck>();
	// m_menuRange sets both the trigger's size here and the distance cutoff in OnMenu.
	m_menuBound.m_range = m_menuRange;

	m_menuBound.AdjustVolume();
}

public	override void UpdateChain( bool holdCheck = true )
{
	// Passing holdCheck = false forces a decision even while the controller reports holding.
	if( holdCheck &&
		m_stateCtrler.IsHolding() )
		return;

	if( m_charInfo == null )
		return;

	if(m_charInfo.alive == false)
	{
        // The die chain is picked only once. While the controller already reports dead, later
        // updates leave the chain alone.
        if (m_stateCtrler.IsDead() == false)
        {
            m_stateCtrler.lastChain = true;
            m_stateCtrler.passPlaingCheck = true;

				m_curChain = GetRandomDieAniIndex();
        }
        return;
	}

	if(m_inputHandler.curAttackState == true &&
	   m_stateCtrler.IsSkillAniRunning() == false )	// 이펙트나 사운드가 실행중일때 Idle로 전환이 되는 경우가 발생하기 때문에 막음
	{
		// Order matters because of short-circuiting. DoButtonAction runs only when not already
		// attacking, and when it returns true it has already set a chain, so the run/idle choice
		// below is skipped.
		if( m_stateCtrler.IsAttacking() == false && DoButtonAction() == false &&
			m_charInfo.alive == true && SystemManager.Instance.scenemaRunning == false &&
			m_stateCtrler.IsDead() == false )
		{
			if( m_inputHandler.curInput.magnitude > 0.0f )
			{
				// Coming from idle, the run chain restarts from its first state; while already
				// running it keeps playing.
				if( m_stateCtrler.IsIdling() )
				{
					m_stateCtrler.passPlaingCheck = true;
					m_runChain.ResetState();
				}

				m_curChain = m_runChain;
			}
			else
			{
				if( m_stateCtrler.IsRunning() )
					m_curChain = GetRandomIdleAniIndex();
			}
		}
	}
	else
	{
		if(m_inputHandler.curInput.magnitude > 0.0f)
		{
			if( m_stateCtrler.IsIdling() )
			{
				m_stateCtrler.passPlaingCheck = true;
				m_runChain.ResetState();
			}

			m_curChain = m_runChain;
		}
		else
		{
			// Falls back to the default idle when the current chain is not an idle or battle-stand
			// chain, or when the animation has stopped. An idle variant that is still playing is
			// kept.
			if((m_curChain != m_idleChain_1 &&
				m_curChain != m_idleChain_2 &&
				m_curChain != m_battleStandChain) ||
				m_stateCtrler.aniHandler.isPlaying == false)
			{
				AniStateChain defaultIdleChain = GetDefaultIdleAniIndex();
				if (m_curChain != defaultIdleChain)
				{
					m_stateCtrler.passPlaingCheck = true;
					defaultIdleChain.ResetState();
					m_stateCtrler.ResetStepWalk(1);
					m_curChain	= defaultIdleChain;
				}
			}
			
			m_npcTalkCheck = false;
		}
	}
}

bool DoButtonAction()
{
	if( SystemManager.Instance.scenemaRunning )
		return false;

	BaseSceneMain baseMain = SystemManager.Instance.sceneMain;
	if( baseMain.sceneid == SCENE_ID.Town )
	{
		bool success = false;
		// Only the first frame of a press tries the menu. Later frames of the same press return
		// false, so UpdateChain then handles run or idle.
		if( m_npcTalkCheck == false )
		{
			success = OnMenu();
			m_npcTalkCheck = true;
		}
		
		return success;
	}
	else
	{
		return OnAttack();
	}
}

bool OnMenu()
{
	SystemManager sysMgr = SystemManager.Instance;	// 시작할 때 스태틱 초기화가 제때 처리되지 않아서
	// The town scene main must be a PickingMovableSceneMain, or this cast throws.
	PickingMovableSceneMain pickMov = (PickingMovableSceneMain) sysMgr.sceneMain;
	GameUIManager gameUIMgr = pickMov.GameUIMgr;

	int touchCount = Input.touchCount;
	// A moving joystick accounts for one touch, so it is not counted as an extra finger.
	if( m_inputHandler.curInput.sqrMagnitude > 0.0f )		// 조이스틱 이동
		touchCount--;

	bool openedGUI = (gameUIMgr.activePanel != null);
	bool moreTouch = (touchCount > 1);
	bool blockInput = UIManager.instance.blockInput;
	bool blockSlideMenu = (BaseSlideCamMenu.CanShowSlideMenu == false);
	if(openedGUI || moreTouch || blockInput || blockSlideMenu)
		return false;
	
	Vector3 charPos = m_charInfo.transform.position;

	BaseCharInfo targetChar = null;

	// The NPC search returns a distance and may set targetChar. The friends search takes both by
	// ref and can replace them.
	float dist = sysMgr.characterSceneMain.npcMgr.GetIntersectListForMenu(charPos, menuBound, ref targetChar);

	FriendsManager friendMgr = sysMgr.userInfo.charInfoSystem.friendsManager;
	friendMgr.GetIntersectListForMenu(menuBound, ref targetChar,  ref dist);

	// For example, with m_menuRange 5 a distance of 6 gives false. At 5 or less the press counts
	// as handled even when no target was found.
	if( dist > m_menuRange )
		return false;

	if( targetChar != null )
		targetChar.RequestMenu();

	return true;
}

bool OnAttack()
{
	if( m_charInfo.alive == false )
		return false;

    // In these two states, queued button presses are cleared before the attack chain restarts.
    if ((int)m_stateCtrler.curstate == 1005 || (int)m_stateCtrler.curstate == 1009) // attacking, DoublehwinyAni
    {
        m_inputHandler.BtnQueClear();
    }

	m_stateCtrler.passPlaingCheck = true;
	AniStateChain attackChain = GetRandomAttackAniIndex();
	attackChain.ResetState();
	m_stateCtrler.ResetStepWalk(0);
	m_curChain = attackChain;

	// Any living character gets true here, so outside town each press handled by DoButtonAction is
	// consumed as an attack.
	return true;
}
}
