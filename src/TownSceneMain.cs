/*
 * Sets up and runs the town scene, starting from a network chain that Init begins: the stamina
 * check, then the friend list, then the friend bonus request. In package mode it first loads the
 * town materials from bundles, and the loading screen stays up until a character is selected. One
 * frame after Init, Init_Late records the level and starts the stamina timer. Unless a level-up
 * message has already been handled, it then starts the startup processing, which waits until
 * CheckFriendBonusPanel sets m_friendBonusCheck. Level-up and new-town messages play a splash
 * coroutine guarded by m_onLevelUpEffect, and that coroutine starts the same startup processing
 * when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownSceneMain : PickingMovableSceneMain
{
    /// <summary>
    /// Wait before the level-up effect object is spawned and the splash is shown.
    /// </summary>
    const float c_levelUpEffectPreDelay = 0.5f;
    /// <summary>
    /// Time after the splash before the effect flag clears and the tutorial and startup popups are
    /// processed; with the pre-delay, a splash runs about 4 seconds.
    /// </summary>
    const float c_tutorialCheckDelayAfterlvUp = 3.5f;

    [SerializeField] private LoadingScreen m_loadingScreen;
    [SerializeField] private RandomTransformProvider m_citizenPosProvider;
    [SerializeField] private StaminaRechargeSyncTimer m_staminaRechargeTimer;
    [SerializeField] private FriendBonusCtrler m_friendBonusBox;
    [SerializeField] private TownInfoController m_townInfoController;
    [SerializeField] private  LevelUpPanel m_levelUpPanel;
    [SerializeField] private LevelUpPanel m_newTownPanel;

    /// <summary>
    /// Used only in package mode: LoadTownResource loads each path from the bundle system into
    /// m_townMaterials, in array order.
    /// </summary>
    [SerializeField]
    private string[] m_townMaterialsPaths = new string[]
    {
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/TreasureBox/Materials/Treasurebox_Clothes000.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/TreasureBox/Materials/Treasurebox_Clothes001.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/TreasureBox/Materials/Treasurebox_Clothes002.mat",
        "Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/TreasureBox/Materials/Treasurebox_Clothes003.mat",
    };

    /// <summary>
    /// Set when a LevelUp system message is handled, so Init_Late does not start the startup
    /// processing itself and leaves that to the end of the splash coroutine.
    /// </summary>
    bool m_lvUpEffectOnTownEnter;

    [SerializeField]
    private List<Material> m_townMaterials = new List<Material>();

    public override bool useNavPathHeightAdjust { get { return true; } }
    public RandomTransformProvider citizenPosProvider { get { return m_citizenPosProvider; } }
    public StaminaRechargeSyncTimer staminaRechargeTimer { get { return m_staminaRechargeTimer; } }
    public NoticeIconController NoticeIconCtrl { get { return m_townInfoController.NoticeIconCtrl; } }

    /// <summary>
    /// Baseline level captured in Init_Late; UpdateLevelExpChange compares against it to detect a
    /// level change.
    /// </summary>
    int m_charLevelOld;
    /// <summary>
    /// Gate polled every frame by WaitAndProcessAfterFriendBonus; only CheckFriendBonusPanel sets
    /// it, and nothing here resets it.
    /// </summary>
    bool m_friendBonusCheck;
    /// <summary>
    /// True for the whole splash coroutine, which blocks both ShowLevelUpEffect and NewTownEffect
    /// from starting a second one.
    /// </summary>
    bool m_onLevelUpEffect;
    public bool isLevelUpEffectShowing { get { return m_onLevelUpEffect; } }

    /// <summary>
    /// Releases any WaitAndProcessAfterFriendBonus coroutine that is waiting, whether Init_Late or
    /// a finished splash started it.
    /// </summary>
    public void CheckFriendBonusPanel()
    {
        m_friendBonusCheck = true;
    }

    protected override void Init()
    {
        // Materials are loaded before base.Init so they exist before the rest of the scene
        // initializes.
        if (SystemManager.Instance.bundleLoadSystem.packageMode == true)
            LoadTownResource();

        base.Init();

		SystemManager.Instance.shopItemList.SetListToBeReloaded();
        // Starts the stamina → friend list → friend bonus request chain; if the stamina packet
        // cannot be obtained, none of the later requests are sent.
        RequestCheckStamina();

        m_loadingScreen.gameObject.SetActive(true);

        CheckHeroAlive();

		StartCoroutine(Init_Late());
    }

    /// <summary>
    /// Resurrects the user character if any of four death signs holds: not alive, HP at or below
    /// zero, FSM in the Die state, or the animator reporting dead; does nothing without a user.
    /// </summary>
    void CheckHeroAlive()
    {
        PcInfo userChar = SystemManager.Instance.userInfo.user;
        if (userChar == null)
            return;

        if (userChar.alive == false || userChar.parameter.curHP <= 0f
            || userChar.fsmAgent.GetCurState().ID == ActorStateID.Die
            || userChar.actorCtrler.aniStateController.IsDead() == true)
        {
            userChar.DoResurrect();
            DebugUtil.Log("CheckHeroAlive");
        }
    } 

	IEnumerator Init_Late()
	{
		// Awake()와 Start() 호출시점에 발생하는 일부 이슈를 해결하기 위해 이곳에서 초기화 추가 작업
		yield return new WaitForEndOfFrame();
        // Reading the level here rather than in Init gives the baseline for UpdateLevelExpChange.
        m_charLevelOld = SystemManager.Instance.userInfo.user.Level;
        m_staminaRechargeTimer.StartTimer();

        if (m_lvUpEffectOnTownEnter == false)
            StartCoroutine(WaitAndProcessAfterFriendBonus());
	}

	public override void SelectUserChar(PcInfo userInfo, bool first)
	{
		base.SelectUserChar(userInfo, first);
		// The loading screen shown in Init is hidden only once a character has been selected.
		m_loadingScreen.gameObject.SetActive(false);
	}

    void RequestCheckStamina()
    {
		PacketDef sp;
		if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.CheckStamina, out sp) == true)
		{
			GlobalUIManager.instance.SpinnerPanel.StartSpinner();
			((CheckStaminaSR)sp).RequestStamina(ResponseCheckStamina);
		}
    }

	void ResponseCheckStamina(object recvData, int resultCode)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();

        // On success the server's stamina data feeds the timer and sets the mail and evolution
        // notice icons.
        if (resultCode == ServerCode.SUCCESS)
		{
            RecvCheckStamina recvCheckStamina = (RecvCheckStamina)recvData;

            CheckStaminaData checkStaminaData = recvCheckStamina.stamina;
            m_staminaRechargeTimer.StaminaCheckData = checkStaminaData;

            // 2. 메일 수신 함에 새로운 메일이 있는지?
            LocalUserInfoSystem l_UserInfo = SystemManager.Instance.localUserInfo;
            // The mail icon appears only when the server's mail index exceeds the locally stored
            // one, e.g. 12 vs 10 shows it, while 10 vs 10 does not.
            if(recvCheckStamina.mail > l_UserInfo.Info.recentMail_Idx)
			{
                m_townInfoController.NoticeIconCtrl.AddIcon(TownNoticeIcon.Mail);
			}

            // The evolution icon appears only when evol is exactly 1.
            if (recvCheckStamina.evol == 1)
			{
                DebugUtil.Warning("Show evol icon");
                m_townInfoController.NoticeIconCtrl.AddIcon(TownNoticeIcon.Evolution);
            }
        }
		else
		{
			DebugUtil.Warning("Stamina check error code : " + resultCode);

			// 서버에서 stamine 체크하여 받아오기 전 로컬에서 사용하는 기본값 입력
			CheckStaminaData checkStaminaData = new CheckStaminaData();
			checkStaminaData.lastStaminaCheck = SystemManager.Instance.serverTime.CurrentServerTime;
			checkStaminaData.stamina = 5;
			checkStaminaData.stamina = 5;
			m_staminaRechargeTimer.StaminaCheckData = checkStaminaData;

			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true);
		}

		// Runs after both success and failure, so the chain always moves on to the friend list.
		RequestFirendList();
	}

	public void RequestFirendList()
	{
		PacketDef pd;
		if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendList, out pd) == true)
		{
			GlobalUIManager.instance.SpinnerPanel.StartSpinner();
			((FriendListSR)pd).RequestFriendList(ResponseFriendList);
		}
	}

	void ResponseFriendList(object recvData, int resultCode)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();

		if (resultCode == ServerCode.SUCCESS)
		{
			// 로직처리
			// friend system의 로직
			SystemManager.Instance.userInfo.charInfoSystem.friendsManager.OnReceiveFriendList(recvData, resultCode);
		}
		else
		{
			DebugUtil.Warning("FriendList recv fail - resultCode : " + resultCode);

			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true);
		}

		// Requested whatever the friend list result was, which completes the startup request
		// chain.
		m_friendBonusBox.DoRequestFriendBonus();
	}

    protected override bool ProcessSystemMsg(SystemMessage msg)
    {
        bool processed;

        switch (msg.type)
        {
            // LevelUp plays the effect, marks the level-up-on-enter flag and may send a funnel
            // code; NewTown plays the new-town splash; every other type goes to the base class.
            case SystemMessageType.LevelUp:
                ShowLevelUpEffect();
                m_lvUpEffectOnTownEnter = true;
                processed = true;
                SendFunnelCodeOnLevelUp();
                break;

            case SystemMessageType.NewTown:
                NewTownEffect();
                processed = true;
                break;

            default:
                processed = base.ProcessSystemMsg(msg);
                break;
        }

        return processed;
    }

    /// <summary>
    /// Sends code 20 at level 5 and 21 at level 7; any other level sends nothing.
    /// </summary>
    static void SendFunnelCodeOnLevelUp()
    {
        int funnelCode = -1;

        switch (SystemManager.Instance.userInfo.user.Level)
        {
            case 5:
                funnelCode = 20;
                break;

            case 7:
                funnelCode = 21;
                break;
        }

        if (funnelCode != -1)
        {
            SystemUtil.SendFunnelCode(funnelCode);
        }
    }

    /// <summary>
    /// Ignored while a splash is already running.
    /// </summary>
    public void ShowLevelUpEffect()
    {
        if (m_onLevelUpEffect == false)
            StartCoroutine(ShowLevelUpEffect_Late(m_levelUpPanel));
    }

    public void NewTownEffect()
    {
        if (m_onLevelUpEffect == false)
        {
            // Both coroutines start together, so the popup comes 4 seconds later, about when the
            // splash finishes.
            StartCoroutine(ShowLevelUpEffect_Late(m_newTownPanel));
            StartCoroutine(ShowNewTownItemMessage());
        }
    }

    /// <summary>
    /// Order: set the flag, wait 0.5 s, spawn and init the effect for the user, show the splash,
    /// wait 3.5 s, clear the flag, then start the startup processing.
    /// </summary>
    IEnumerator ShowLevelUpEffect_Late(LevelUpPanel lvupsplash)
    {
        m_onLevelUpEffect = true;

        yield return new WaitForSeconds(c_levelUpEffectPreDelay);
        
        GameObject goLvUp = EffectManager.GenerateLvUp();
        goLvUp.GetComponent<LevelUpEventController>().Init(SystemManager.Instance.userInfo.user);

        lvupsplash.ShowLevelUpSplash();

        yield return new WaitForSeconds(c_tutorialCheckDelayAfterlvUp);

        m_onLevelUpEffect = false;
        StartCoroutine(WaitAndProcessAfterFriendBonus());
    }

    IEnumerator ShowNewTownItemMessage()
    {
        yield return new WaitForSeconds(4f);
        GlobalUIManager.instance.MessageBox.Popup(StringTable.ID.SYSTEM_MESSAGE_9102, MSG_BTN_STYLE.OK);
    }

    public void StartStaminaLocalRecharge()
    {
        m_staminaRechargeTimer.StartTimer(false);
    }

    /// <summary>
    /// Extra work happens only on a level change, e.g. old 9 and new 10: the baseline is updated,
    /// NPC name-card locks are refreshed, the effect plays if asked, and stamina is refilled to its
    /// maximum before the timer checks whether it should stop.
    /// </summary>
    public void UpdateLevelExpChange(bool showLvUpEffect)
    {
        m_townInfoController.UpdateLevelExpChange();

        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        int curLevel = userInfo.user.Level;
        if(m_charLevelOld != curLevel)
        {
            m_charLevelOld = curLevel;
            npcMgr.UpdateNameCardLock();

            if (showLvUpEffect == true)
                ShowLevelUpEffect();

            // 스테미너 회복
            PcParameter param = (PcParameter)userInfo.user.parameter;
            param.stamina = param.MaxStamina;
            m_staminaRechargeTimer.StopIfConditionIsOver();
        }
    }

    /// <summary>
    /// After the friend bonus gate opens, the tutorial check runs. Outside tutorial mode it opens
    /// at most one popup, in the priority arena, treasure box, recommended item. It then clears all
    /// three flags, including ones that were not shown.
    /// </summary>
    IEnumerator WaitAndProcessAfterFriendBonus()
    {
        while (m_friendBonusCheck == false)
            yield return null;

        SystemManager sysMgr = SystemManager.Instance;

        TutorialManager tutorial = sysMgr.tutorialManager;
        tutorial.OnTownSceneTutorialCheck();

        if (tutorial.InTutorialMode == false)
        {
            UserInfoSystem userInfo = sysMgr.userInfo;
            DynamicUISystem dynamic = UIPanelManager.instance.GetComponent<DynamicUISystem>();

            if (userInfo.showArenaListOnStartup == true)
            {
                ArenaPanelController.CheckReiewPopup();
                dynamic.DoLoadUI((int)DynamicUISystem.LoadVal.ArenaDungeonDetailPopup, null, 0, 0, 0);
            }
            else if (userInfo.showTreasureBoxOnStartup == true)
            {
                dynamic.DoLoadUI((int)DynamicUISystem.LoadVal.TreasureBoxInfo, null, true, 0, 0);
            }
            else if (userInfo.showRecommendItemOnStartup == true)
            {
                dynamic.DoLoadUI((int)DynamicUISystem.LoadVal.RecommendItemDetailPopup, null, 0, 0, 0);
            }

			userInfo.showArenaListOnStartup = false;
            userInfo.showTreasureBoxOnStartup = false;
            userInfo.showRecommendItemOnStartup = false;
        }
    }

    /// <summary>
    /// Rebuilds m_townMaterials from scratch with one entry per path.
    /// </summary>
    void LoadTownResource()
    {
        Material mat = null;
        BundleLoadSystem blSystem = SystemManager.Instance.bundleLoadSystem;

        m_townMaterials.Clear();

        foreach (string path in m_townMaterialsPaths)
        {
            mat = blSystem.LoadResource<Material>(SCENE_BUNDLE_INFO_PHASE.MATRIALS, path);

            if (mat == null)
            {
                DebugUtil.Error("path is invalid : " + path);
            }

            try
            {
                // Replaces each loaded material's shader with the one Shader.Find returns for the
                // same shader name; errors here are logged, not rethrown.
                mat.shader = Shader.Find(mat.shader.name);
            }
            catch
            {
                DebugUtil.Error("mat = " + mat + ", path = " + path);
            }
            
            m_townMaterials.Add(mat);
        }
    }

}
