/*
 * Runs as one persistent object that builds the game's sub-systems as components on itself in
 * Awake, creates the plain option and service managers, and exposes them through read-only
 * properties. Data table loaders are found lazily among its children. It tracks the current
 * scene's BaseSceneMain, resetting it on each level load and starting it through StartSceneMain.
 * Player control is held by a flag plus a named coroutine timer, and UI control by UIManager's
 * input block; the cutscene methods switch both together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Boot object kept across scenes: holds and hands out the running sub-systems, the current
/// scene main and the global play state (pause, cutscene, PC and UI control).
/// </summary>
public class SystemManager : MonoBehaviour
{
	public static class TargetType
	{
		public const int Google_Market = 1;
		public const int A_Market = 2;
	}

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves. It returns to null only when that
	/// first object is destroyed.
	/// </summary>
	private static SystemManager s_instance = null;
	public static SystemManager Instance { get { return s_instance; } }

	public int m_AndroidTargetType = TargetType.Google_Market;

	public bool showUI = true;
	public bool dashTestMode = false;

	UserInfoSystem			m_userInfo;
	NetworkSRManager		m_networkSRMgr;
	BundleLoadSystem		m_bundleLoadSystem;
	BundleSceneManager		m_bundleSceneManager;
	SocialNetworkSystem		m_socialNetworkSystem;
	TutorialManager			m_tutorialManager;
	NavAgentManger			m_navAgentMgr;
	NavigationUtility		m_navUtility;
	ServerTime				m_serverTime;
	MultiLangSupport		m_multiLanguage;
	LocalUserInfoSystem		m_localUserInfo;
	ShopItemListRepository	m_shopItemList;
	InAppPurchaseManager	m_inAppPurchase;
	TicketRechargeSyncTimer	m_ticketRechargeTimer;
	ArenaDataRepository		m_arenaData;
	AutoTimeScale			m_autoTimeScale;
	CharFactory				m_charfactory;
	ServiceTypeManager		m_serviceMgr;
	OptionManager			m_optionManager;
	FileCashSystem			m_resourceCashSys;

	/// <summary>
	/// Serialized so they can be set in the Inspector. Any left empty is filled on first use by
	/// Lookup from this object's children.
	/// </summary>
	[SerializeField] ItemTableXmlLoader			m_itemTbl;
	[SerializeField] DailyRewardXmlLoader		m_dailyRewardList;
	[SerializeField] SkillListXmlLoader			m_SkillList;
	[SerializeField] Skill_IconTableXmlLoader	m_Skill_IconList;
	[SerializeField] SkillParamXmlLoader		m_SkillParamList;
	[SerializeField] ActiveSkillParamXmlLoader	m_ActiveSkillParamList;
	[SerializeField] MissionDropInfoXmlLoader	m_missionDropInfo;
	[SerializeField] TutorialSequenceXmlLoader	m_tutorialSequenceList;
	[SerializeField] DialogueXmlLoader			m_dialogueSequenceList;
	[SerializeField] TutorialBubbleXmlLoader	m_tutorialBubbleTextList;
	[SerializeField] BossRushXmlLoader			m_bossRushData;

	/// <summary>
	/// Cached until the next level load. Unity's == makes a destroyed main read as null, so it is
	/// searched for again.
	/// </summary>
	BaseSceneMain		m_sceneMain;
	BaseContectTrigger	m_activeTrigger;
	bool				m_scenemaRunning = false;
	bool				m_pcControlEnable = true;
	string				m_PUODID = null;
	List<GameObject>	m_excludeMaterialClearList = new List<GameObject>();

	#region sub-systems
	public UserInfoSystem			userInfo			{ get { return m_userInfo; } }
	public NetworkSRManager			networkSRMgr		{ get { return m_networkSRMgr; } }
	public BundleLoadSystem			bundleLoadSystem	{ get { return m_bundleLoadSystem; } }
	public BundleSceneManager		bundleSceneManager	{ get { return m_bundleSceneManager; } }
	public SocialNetworkSystem		socialNetworkSystem	{ get { return m_socialNetworkSystem; } }
	public TutorialManager			tutorialManager		{ get { return m_tutorialManager; } }
	public NavAgentManger			navAgentMgr			{ get { return m_navAgentMgr; } }
	public NavigationUtility		navUtility			{ get { return m_navUtility; } }
	public ServerTime				serverTime			{ get { return m_serverTime; } }
	public MultiLangSupport			multiLanguage		{ get { return m_multiLanguage; } }
	public LocalUserInfoSystem		localUserInfo		{ get { return m_localUserInfo; } }
	public ShopItemListRepository	shopItemList		{ get { return m_shopItemList; } }
	public InAppPurchaseManager		inAppPurchase		{ get { return m_inAppPurchase; } }
	public TicketRechargeSyncTimer	ticketRechargeTimer	{ get { return m_ticketRechargeTimer; } }
	public ArenaDataRepository		arenaData			{ get { return m_arenaData; } }
	public AutoTimeScale			autoTimeScale		{ get { return m_autoTimeScale; } }
	public CharFactory				charfactory			{ get { return m_charfactory; } }
	public ServiceTypeManager		serviceMgr			{ get { return m_serviceMgr; } }
	public OptionManager			optionManager		{ get { return m_optionManager; } }
	public FileCashSystem			resourceCashSys		{ get { return m_resourceCashSys; } }
	#endregion

	#region data tables (loader components under this object)
	/// <summary>
	/// Each getter caches a hit in its field. A loader that is not found stays null and is searched
	/// for again on every call.
	/// </summary>
	public ItemTableXmlLoader			itemTbl					{ get { return Lookup(ref m_itemTbl); } }
	public DailyRewardXmlLoader			dailyRewardList			{ get { return Lookup(ref m_dailyRewardList); } }
	public SkillListXmlLoader			SkillList				{ get { return Lookup(ref m_SkillList); } }
	public Skill_IconTableXmlLoader		Skill_IconList			{ get { return Lookup(ref m_Skill_IconList); } }
	public SkillParamXmlLoader			SkillParamList			{ get { return Lookup(ref m_SkillParamList); } }
	public ActiveSkillParamXmlLoader	ActiveSkillParamList	{ get { return Lookup(ref m_ActiveSkillParamList); } }
	public MissionDropInfoXmlLoader		missionDropInfo			{ get { return Lookup(ref m_missionDropInfo); } }
	public TutorialSequenceXmlLoader	tutorialSequenceList	{ get { return Lookup(ref m_tutorialSequenceList); } }
	public DialogueXmlLoader			dialogueSequenceList	{ get { return Lookup(ref m_dialogueSequenceList); } }
	public TutorialBubbleXmlLoader		tutorialBubbleTextList	{ get { return Lookup(ref m_tutorialBubbleTextList); } }
	public BossRushXmlLoader			bossRushData			{ get { return Lookup(ref m_bossRushData); } }
	#endregion

	#region scene mains
	public BaseSceneMain sceneMain
	{
		get
		{
			if (m_sceneMain == null)
				m_sceneMain = FindObjectOfType(typeof(BaseSceneMain)) as BaseSceneMain;
			return m_sceneMain;
		}
	}
	public CharacterSceneMain		characterSceneMain		{ get { return sceneMain as CharacterSceneMain; } }
	public PickingMovableSceneMain	pickingMovableSceneMain	{ get { return sceneMain as PickingMovableSceneMain; } }
	public MissionSceneMain			missionSceneMain		{ get { return sceneMain as MissionSceneMain; } }
	#endregion

	#region play state
	public bool pause
	{
		// With no scene main, the game reads as not paused and setting pause does nothing.
		get { return sceneMain != null && sceneMain.pause; }
		set { if (sceneMain != null) sceneMain.pause = value; }
	}

	public bool scenemaRunning { get { return m_scenemaRunning; } }
	public BaseContectTrigger activeTrigger { get { return m_activeTrigger; } }
	public bool PcControlEnable { get { return m_pcControlEnable; } }
	public string PUODID { get { return m_PUODID; } }
	#endregion

	void Awake()
	{
		// A second copy destroys its whole GameObject and returns before building anything, so
		// only the first object's sub-systems exist.
		if (s_instance != null && s_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		m_serviceMgr = new ServiceTypeManager();
		m_optionManager = new OptionManager();
		// Saved options are read here, before any component below is added and runs its own Awake.
		m_optionManager.Load();
		m_resourceCashSys = new FileCashSystem();

		// Components already on this object are reused rather than added twice. A newly added one
		// runs its Awake inside AddComponent, so through Instance it sees only the fields assigned
		// above it.
		AddComponentIfMissing<SceneController>();
		m_multiLanguage = AddComponentIfMissing<MultiLangSupport>();
		m_bundleLoadSystem = AddComponentIfMissing<BundleLoadSystem>();
		m_bundleSceneManager = AddComponentIfMissing<BundleSceneManager>();
		m_networkSRMgr = AddComponentIfMissing<NetworkSRManager>();
		m_serverTime = AddComponentIfMissing<ServerTime>();
		m_userInfo = AddComponentIfMissing<UserInfoSystem>();
		m_localUserInfo = AddComponentIfMissing<LocalUserInfoSystem>();
		m_charfactory = AddComponentIfMissing<CharFactory>();
		m_socialNetworkSystem = AddComponentIfMissing<SocialNetworkSystem>();
		m_tutorialManager = AddComponentIfMissing<TutorialManager>();
		m_navAgentMgr = AddComponentIfMissing<NavAgentManger>();
		m_navUtility = AddComponentIfMissing<NavigationUtility>();
		m_shopItemList = AddComponentIfMissing<ShopItemListRepository>();
		m_arenaData = AddComponentIfMissing<ArenaDataRepository>();
		m_autoTimeScale = AddComponentIfMissing<AutoTimeScale>();
		m_ticketRechargeTimer = AddComponentIfMissing<TicketRechargeSyncTimer>();
		// Added only on Android and not kept in a field.
		if (Application.platform == RuntimePlatform.Android)
			AddComponentIfMissing<JalvizoAndroidBehavior>();
		m_inAppPurchase = AddComponentIfMissing<InAppPurchaseManager>();
	}

	void Start()
	{
		// The first scene is not reached through a level load, so its main starts here.
		StartSceneMain();
	}

	void OnLevelWasLoaded(int level)
	{
		// A duplicate still waiting for its deferred Destroy returns here and leaves the shared
		// state alone.
		if (s_instance != this) return;
		// Cleared so sceneMain searches the new level rather than keeping the old main, and so a
		// cutscene from the old level does not stay marked as running.
		m_sceneMain = null;
		m_activeTrigger = null;
		m_scenemaRunning = false;
		StartSceneMain();
	}

	void OnDestroy()
	{
		// Only the live instance clears the static, so destroying a duplicate leaves Instance in
		// place.
		if (s_instance == this) s_instance = null;
	}

	void StartSceneMain()
	{
		BaseSceneMain main = sceneMain;
		// A town main starts with PC and UI control given back, which ends the lock that
		// Prepare2Town set before the load.
		if (main is TownSceneMain)
			DoTriggerScenematic(true);
		// SceneController is notified even when the main is null. The main's own OnLevelLoaded
		// runs after it.
		SceneController.Instance.OnSceneLoaded(main);
		if (main != null)
			main.OnLevelLoaded();
	}

	T AddComponentIfMissing<T>() where T : Component
	{
		T comp = GetComponent<T>();
		if (comp == null)
			comp = gameObject.AddComponent<T>();
		return comp;
	}

	T Lookup<T>(ref T field) where T : Component
	{
		// Unity's == treats a destroyed component as null, so a destroyed loader is looked up
		// again. GetComponentInChildren also checks this object itself and skips inactive
		// children.
		if (field == null)
			field = GetComponentInChildren<T>();
		return field;
	}

	#region control
	public void DoPcControlEnable()
	{
		StopCoroutine("PcControlTimer");
		m_pcControlEnable = true;
	}

	/// <summary>
	/// Player input stays off for the given seconds, or until DoPcControlEnable.
	/// </summary>
	public void DoPcControlDisable(float time)
	{
		// An earlier timer must be stopped, or it would give control back too soon. For example,
		// Disable(1) at t=0 followed by Disable(5) at t=0.5 would return control at t=1 instead of
		// t=5.5.
		StopCoroutine("PcControlTimer");
		m_pcControlEnable = false;
		StartCoroutine("PcControlTimer", time);
	}

	/// <summary>
	/// Started only by name, which is what lets StopCoroutine("PcControlTimer") find and end it.
	/// </summary>
	IEnumerator PcControlTimer(float time)
	{
		yield return new WaitForSeconds(time);
		m_pcControlEnable = true;
	}

	public void DoUiControlEnable(bool enable)
	{
		// Without a UIManager this does nothing, and the block is not remembered for one made
		// later.
		if (UIManager.instance != null)
			UIManager.instance.blockInput = !enable;
	}

	/// <summary>
	/// A trigger starts a cutscene (PC and UI control off); null ends it and gives control back.
	/// </summary>
	public void DoTriggerScenematic(BaseContectTrigger trigger)
	{
		m_activeTrigger = trigger;
		m_scenemaRunning = (trigger != null);
		if (m_scenemaRunning)
		{
			// A running timer is stopped so it cannot give control back during the cutscene.
			StopCoroutine("PcControlTimer");
			m_pcControlEnable = false;
			DoUiControlEnable(false);
		}
		else
		{
			DoPcControlEnable();
			DoUiControlEnable(true);
		}
	}

	/// <summary>
	/// A scripted camera event without a trigger: only turns PC and UI control off or on.
	/// </summary>
	public void DoTriggerScenematic(bool controlEnable)
	{
		if (controlEnable)
		{
			DoPcControlEnable();
		}
		else
		{
			// Unlike DoPcControlDisable, there is no timer here: control stays off until something
			// turns it on, such as a town start in StartSceneMain.
			StopCoroutine("PcControlTimer");
			m_pcControlEnable = false;
		}
		DoUiControlEnable(controlEnable);
	}

	public void DoResurrectPC()
	{
		// The PC is resurrected only when user info holds one, but control is given back either
		// way.
		PcInfo user = m_userInfo.user;
		if (user != null)
			user.DoResurrect();
		DoPcControlEnable();
	}

	/// <summary>
	/// Leaves the mission state behind before the town is loaded: the PC stands (as a cutscene sets it) and its control stays off
	/// until the town is in (StartSceneMain), so that no swing or press of the mission goes on into the loading level, which holds no
	/// characters for its hit.
	/// </summary>
	public void Prepare2Town()
	{
		// Resets any slowed or stopped time scale so the town runs at normal speed.
		Time.timeScale = 1.0f;
		DoTriggerScenematic(false);
		// Requires a current user with its actor and animation controllers in place.
		m_userInfo.user.actorCtrler.aniStateController.SetCurrentAniChaine(CHAR_ANI_INDEX.STAND);
		m_userInfo.charInfoSystem.friendsManager.ClearSelectedFriend();
	}
	#endregion

	public void InitPUODID(string uuid)
	{
		// A non-empty id passed in is used for this run only and is never written to PlayerPrefs.
		if (!string.IsNullOrEmpty(uuid))
		{
			m_PUODID = uuid;
			return;
		}
		// Without a device id, one made on first run is kept.
		m_PUODID = PlayerPrefs.GetString("PUODID", string.Empty);
		if (string.IsNullOrEmpty(m_PUODID))
		{
			// The hyphenated Guid text is saved and flushed, so the same id comes back on later
			// runs.
			m_PUODID = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString("PUODID", m_PUODID);
			PlayerPrefs.Save();
		}
	}

	public void AddObjectToExcludeMaterialClearList(GameObject obj)
	{
		if (obj != null && !m_excludeMaterialClearList.Contains(obj))
			m_excludeMaterialClearList.Add(obj);
	}

	public void PushLog(string log)
	{
		DebugUtil.Log(log, true);
	}
}
