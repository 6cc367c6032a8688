/*
 * Drives the mission-failure panel. ShowFailPanel opens it through a lazily found singleton, but
 * only outside the arena and while the mission's success state is still None. The panel offers
 * resurrection and a return to town. Resurrection is free during the resurrection tutorial step;
 * otherwise it goes through a Resurrect request or, when caramel is short, a charge prompt. After
 * a reply, ProcessResurrect revives the character and resumes play. The town button sends
 * MissionEnd with result Fail, applies the returned level and experience, and loads the town
 * through the Loading scene.
 */
using UnityEngine;

public class MissionFailController : BaseMissionResultController {
    #region Fields
    [SerializeField] BaseUiController m_baseController = null;

    [SerializeField] UIButton m_gotoTownBtn = null;
    [SerializeField] Transform m_gotoTownBtnCenterPosition = null;

    [SerializeField] UIButton m_resurrectBtn = null;
    [SerializeField] SpriteText m_resurrectTutorialText = null;


    /// <summary>
    /// Layout positions captured in OnInitPanelCtrl, so InitControl can restore them after the
    /// resurrect button has been moved off-screen.
    /// </summary>
    Vector3 m_resurrectBtn_origPos, m_gotoTownBtn_origPos;
    /// <summary>
    /// Whether the current failure allows resurrection. It is set in InitControl and read when the
    /// panel transition ends, to decide whether the tutorial starts.
    /// </summary>
    bool m_canResurrect = false;
    #endregion


    #region Property
    static MissionFailController instance = null;
    /// <summary>
    /// The first access finds the controller under the panel named "MissionFailPanel" of the
    /// mission scene's UI manager and caches it.
    /// </summary>
    public static MissionFailController Instance {
        get {
            if (instance == null) {
                GameUIManager uiManager = ((MissionSceneMain)SystemManager.Instance.sceneMain).GameUIMgr;
                UIPanelBase panelBase = uiManager.GetNamedPanel("MissionFailPanel");
                instance = panelBase.GetComponentInChildren<MissionFailController>();
            }
            return instance;
        }
    }
    #endregion

    #region Event Listeners

    protected override void OnInitPanelCtrl() {
        base.OnInitPanelCtrl();
        m_resurrectBtn_origPos = m_resurrectBtn.transform.localPosition;
        m_gotoTownBtn_origPos = m_gotoTownBtn.transform.localPosition;
    }
    #endregion

    public static void ShowFailPanel(bool canresurrect) {
        MissionRuleManager ruleMgr = (MissionRuleManager)Object.FindObjectOfType(typeof(MissionRuleManager));

        bool isArena = (ruleMgr.missoinType == MissionType.Arena);
        bool isFailStateNone = (ruleMgr.missionSuccess == MissionRuleManager.MissionSuccessState.None);

        // In the arena, or once the success state has left None, the fail panel is not opened.
        if (isArena == false && isFailStateNone)
            Instance.InitControl(canresurrect);
    }

    //// callbacks
    public void OnResurrenctBtn() {
        SystemManager systemMgr = SystemManager.Instance;
        TutorialManager tutorialMgr = systemMgr.tutorialManager;

        // In the resurrection tutorial step, the died-once flag is set, the tutorial advances and
        // the revival happens locally with no packet. With enough caramel the server is asked.
        // Otherwise popup 2102 appears: Yes opens the caramel charge panel, and No has no
        // callback.
        if (tutorialMgr.InTutorialMode && tutorialMgr.UserDefinedChunkID == "8-Resurrection") {
            systemMgr.userInfo.tutorialDiedOnce = true;
            tutorialMgr.NextState();
            ProcessResurrect();
        } else if (systemMgr.userInfo.caramel >= SystemConstants.ItemPrice.resurrection) {
            RequesetResurrectPacket();
        } else {
            GlobalUIManager uiManager = GlobalUIManager.instance;
            uiManager.MessageBox.Popup(
                2102,
                MSG_BTN_STYLE.Yes_No,
                new MsgBtnCB[2]
                {
                  new MsgBtnCB(uiManager.ChargePanel.PopupCaramel)
                  , null
                }
            );
        }
    }



    void RequesetResurrectPacket() {
        PacketDef reqPak = null;
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.Resurrect, out reqPak)) {
            BeginQueryState(true);
            ReqResurrectData req;
            req.mCode = SceneController.Instance.m_select_mCode;
            req.logIdx = SystemManager.Instance.userInfo.Hero_logIdx;
            ((ResurrectSR)reqPak).RequestResurrectOpen(RecvResurrecPacket, req);
        }
    }

    /// <summary>
    /// On a successful result the first reply entry is applied and the caramel balance is
    /// taken from the server.
    /// </summary>
    public void RecvResurrecPacket(object recvData, int resultCode) {
        // The query state ends before the result checks, so an error or an empty reply still
        // releases it, but the character is not revived.
        EndQueryState();

        SystemManager systemMgr = SystemManager.Instance;
        
        if (resultCode != (int)NetMessageError.NoError)
            return;

        RecvResurrectData[] resStr = recvData as RecvResurrectData[];
        if (resStr == null || resStr.Length == 0)
            return;
        RecvResurrectData revivalData = resStr[0];

        ProcessResurrect();
        // The caramel balance is replaced with the server value, not reduced locally.
        systemMgr.userInfo.caramel = revivalData.dbCash;
    }

    /// <summary>
    /// Revival order: the character is resurrected and the skill icons' mana state is refreshed.
    /// Then the panel is dismissed, the fail flag is cleared and the scene is unpaused. Finally the
    /// rule manager rechecks the mission result.
    /// </summary>
    void ProcessResurrect() {
        SystemManager systemMgr = SystemManager.Instance;
        
        systemMgr.DoResurrectPC();
        SkillIconManager iconMgr = (SkillIconManager)Object.FindObjectOfType(typeof(SkillIconManager));
        iconMgr.UpdateManaReqStatus();

        UIPanelManager.instance.Dismiss();

        m_baseController.m_failPanelActive = false;

        systemMgr.sceneMain.pause = false;

        MissionRuleManager ruleMgr = (MissionRuleManager)Object.FindObjectOfType(typeof(MissionRuleManager));
        ruleMgr.RecheckMissionSuccess();
    }
    


    //when fail Click to Town Btn
    public void OnTownBtn() {
        // The button stays disabled while the request is in flight. Both reply paths in
        // RecvMissionFail turn it back on.
        m_gotoTownBtn.controlIsEnabled = false;

        SystemManager systemMgr = SystemManager.Instance;

        systemMgr.userInfo.showRecommendItemOnStartup = true;
        systemMgr.missionSceneMain.m_RuleMgr.DoMissionFail();
        DoRequestMissionFail();
	}

	void DoRequestMissionFail() {

		if(IsOkToRequest == false)
			return;

		SystemManager systemMgr = SystemManager.Instance;
		PacketDef reqPak = null;
		if(systemMgr.networkSRMgr.GetPacket(Packet_id.MissionEnd, out reqPak)) {

			UserInfoSystem userInfo = systemMgr.userInfo;
			MissionSceneMain missionSceneMain = systemMgr.sceneMain as MissionSceneMain;

			ReqMissionEndData req;
			req.mCode = SceneController.Instance.m_select_mCode;
			req.logIdx = (int)userInfo.Hero_logIdx;
			req.mResult = (int)MissionEndResult.Fail;
			req.monsExp = missionSceneMain.m_RuleMgr.totalXpByEnemyKilled;
			req.leafValue = missionSceneMain.dropleafValue;
			// A failed mission reports no drop items, unlike the success request, which sends them
			// as JSON.
			req.items = string.Empty;
			req.fcIdx = userInfo.charInfoSystem.friendsManager.selectFriend_cIdx;
			req.isNew = userInfo.townCode;

			BeginQueryState(true);
			((MissionEndSR)reqPak).RequestMissionEnd(RecvMissionFail, req);
		}
	}

	public void RecvMissionFail(object recvData, int resultCode) {

		if(IsOkToReceiveData == false)
			return;

		EndQueryState();

		// On a network error, popup 4003 is shown and its OK button resends the fail request.
		if(resultCode != (int)NetMessageError.NoError) {
			m_gotoTownBtn.controlIsEnabled = true;
			GlobalUIManager.instance.MessageBox.Popup(4003
	                                                  , MSG_BTN_STYLE.OK
	                                                  , new MsgBtnCB[1] { new MsgBtnCB(DoRequestMissionFail) }
	                                                  );
			return;
		}
		
		m_gotoTownBtn.controlIsEnabled = true;
		SystemManager.Instance.pause = false;
		
		RecvMissionEndData[] resStr = (RecvMissionEndData[])recvData;
		
		if(resStr == null) {
			DebugUtil.Log("//// MissionFailController:RecvMissionEnd count = 0  //////", false);
			return;
		}

		// Unlike the clear flow, the returned level and experience are applied to the user's
		// character here, right away.
		PcInfo mainPCPre = SystemManager.Instance.userInfo.user;
        PcParameter mainPCParam = mainPCPre.parameter as PcParameter;

		mainPCPre.Level   = resStr[0].cLevel;
		mainPCParam.exp     = resStr[0].cExp;
		mainPCParam.minXP   = resStr[0].cExpMin;
		mainPCParam.maxXP   = resStr[0].cExpMax;
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		userInfo.WriteSelectedChar(mainPCPre);
		userInfo.leaf += resStr[0].leaf;
		
		if(resStr[0].isLevel == true)
		{
			PushLevelUpMessage();
		}
		
		// -1 clears the last-cleared mission, since this mission was not cleared.
		SystemManager.Instance.tutorialManager.LastClearedMission = -1;
		
		SystemManager.Instance.Prepare2Town();
		BeginQueryState(false);
		SceneController.Instance.GotoScene(SCENE_ID.Loading);
	}





    //// Action
    void InitControl(bool canresurrect) {
        MissionSceneMain missionScene = SystemManager.Instance.missionSceneMain;
        m_canResurrect = canresurrect;

        // The leaf shown is what was dropped during the mission. The resurrect label is formatted
        // with the fixed resurrection price.
        m_leafText.Text = string.Format(formatStr_coinAmount, missionScene.dropleafValue);
        m_resurrectBtn.spriteText.Text = string.Format(formatStr_resurrect, SystemConstants.ItemPrice.resurrection);

        UpdateResurrectButton();

        if (m_resurrectTutorialText != null) {
            // The tutorial hint starts invisible. OnTutorialNotify moves it back to the UI layer
            // in the resurrection step.
            SystemUtil.SetLayerRecursively(m_resurrectTutorialText, TagLayerID.Invisible);
        }

        // When resurrection is not allowed, the resurrect button is pushed 10000 units up, out of
        // view, and the town button takes the centre position. Otherwise both buttons return to
        // their saved positions, and a one-off transition callback is registered.
        if (!canresurrect) {
            m_resurrectBtn.transform.Translate(0, 10000, 0f);
            m_gotoTownBtn.transform.localPosition = m_gotoTownBtnCenterPosition.localPosition;
        }else {
            m_resurrectBtn.transform.localPosition = m_resurrectBtn_origPos;
            m_gotoTownBtn.transform.localPosition = m_gotoTownBtn_origPos;

            m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
        }
        
        RefreshList();

        bool useFullGage = (SystemManager.Instance.userInfo.townCode != 0);
        // The gauge shows kill experience with zero mission-end experience.
        ShowXPGageGrowUp(missionScene.m_RuleMgr.totalXpByEnemyKilled, 0, useFullGage);

        UIPanelManager.instance.BringIn("MissionFailPanel");

        SystemManager.Instance.sceneMain.pause = true;
    }


    void UpdateResurrectButton() {
        m_resurrectBtn.controlIsEnabled = true;
    }

    void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition) {
        SystemManager systemMgr = SystemManager.Instance;
        TutorialManager tutoMgr = systemMgr.tutorialManager;
        UserInfoSystem userInfo = systemMgr.userInfo;

        // Tutorial sequence 801 starts only if the player has not yet died in the tutorial and the
        // panel allows resurrection.
        if (!userInfo.tutorialDiedOnce && m_canResurrect) {

            tutoMgr.StartTutorialSequence(801);
        }
    }

    // Tutorial Messages
    public override void OnTutorialNotify(TutorialNotifyInfo info) {
        TutorialInputBlockController tutoInputBlockCtrl = GlobalUIManager.instance.TutorialInputBlocker;

        // Only a BUTTON_CLICK notice for chunk "8-Resurrection" is handled. It blocks input
        // everywhere except the resurrect button, with a downward arrow, enables that button and
        // reveals the hint text.
        if (info.Type == TutorialNotifyType.BUTTON_CLICK) {
            switch ((string)info.UserDefinedChunkID) {
                case "8-Resurrection":
                    tutoInputBlockCtrl
                        .BlockAllOtherArea(
                            m_resurrectBtn, 
                            InputBlockerArrowDirection.Down,
                            true);
                    m_resurrectBtn.controlIsEnabled = true;

                    if (m_resurrectTutorialText != null) {
                        SystemUtil.SetLayerRecursively(m_resurrectTutorialText, TagLayerID.UI);
                    }
                    break;
            }
        }
    }

}
