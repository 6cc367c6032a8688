/*
 * Pause-menu panel. Resume dismisses the panel, resets the pause toggle and unpauses. Quit takes
 * one of several paths: a tutorial quit commits the tutorial state; a zero mission code outside
 * the tutorial goes to town, after an ArenaEnd request for arena missions; other missions mark a
 * give-up, send MissionEnd with result GiveUp, and go to town when the reply arrives.
 */
using UnityEngine;

public class PausePanelController : BaseNetworkPanel {
	#region [Inspector Properties]
	[SerializeField]
	private UIStateToggleBtn m_pauseBtn = null;

	[SerializeField]
	private UIButton m_quitBtn			= null;
	#endregion

    public void OnResumeBtn () {
        UIPanelManager.instance.Dismiss();
        m_pauseBtn.SetToggleState((int)ToggleState.Off);
        SystemManager.Instance.pause = false;
    }

	public void OnQuitBtn () {
		// The quit button stays disabled after the click, which blocks repeated quit requests.
		m_quitBtn.controlIsEnabled = false;
		QuitMission();
	}

	public void OnCashShopBtn () {
        DebugUtil.Log("OnCashShopBtn", false);
	}

	void QuitMission () {
		SceneController sceneCntr = SceneController.Instance;
		SystemManager systemMgr = SystemManager.Instance;
		GlobalUIManager uiManager = GlobalUIManager.instance;
		
		// Mission code 0 takes the tutorial path. In tutorial mode, quitting unpauses, hides the
		// direction indicator, removes the input blocker and force-commits the tutorial state
		// without leaving the scene.
		if(sceneCntr.m_select_mCode == 0) {
			// Main Tutorial
			
			TutorialManager tuotialMgr = SystemManager.Instance.tutorialManager;
			
			if(tuotialMgr.InTutorialMode) {
				// Cancel All Tutorial Message

				systemMgr.pause = false;
				uiManager.DirectionIndicator.Hide ();
				uiManager.TutorialInputBlocker.UnBlock ();
				tuotialMgr.ForceCommitCurrentState();
			} else {
				// Outside tutorial mode, only an arena rule contacts the server before leaving.
				// Any other rule goes straight to town.
				MissionRuleManager ruleMgr =
					(SystemManager.Instance.sceneMain as MissionSceneMain).m_RuleMgr;
				if(ruleMgr.rule.missoinType == MissionType.Arena) {
					DoRequestArenaGiveup();
				} else {
					GotoTownScene ();
				}
			}
		} else {
			
			(systemMgr.sceneMain as MissionSceneMain).m_RuleMgr.DoMissionGiveUp();
			DoRequestMissionGiveup();
			
		}
	}


	void DoRequestMissionGiveup() {

		if(IsOkToRequest == false)
			return;

		SystemManager systemMgr = SystemManager.Instance;
		SceneController sceneCntr = SceneController.Instance;

		PacketDef reqPak = null;
		if(systemMgr.networkSRMgr.GetPacket(Packet_id.MissionEnd, out reqPak)) {
			
			MissionSceneMain missionSceneMain = systemMgr.sceneMain as MissionSceneMain;
			UserInfoSystem userInfo = systemMgr.userInfo;

			ReqMissionEndData req;
			req.mCode = sceneCntr.m_select_mCode;
			req.logIdx = (int)userInfo.Hero_logIdx;
			req.mResult = (int)MissionEndResult.GiveUp;
			req.monsExp = missionSceneMain.m_RuleMgr.totalXpByEnemyKilled;
			req.leafValue = missionSceneMain.dropleafValue;
			// A give-up, like a failure, sends no drop items.
			req.items = string.Empty;
			req.fcIdx = userInfo.charInfoSystem.friendsManager.selectFriend_cIdx;
			req.isNew = userInfo.townCode;

			BeginQueryState(true);
			((MissionEndSR)reqPak).RequestMissionEnd(RecvMissionGiveup, req);
		}
	}

	private void RecvMissionGiveup(object recvData, int resultCode) {
		if(IsOkToReceiveData == false)
			return;

        EndQueryState();

		// The result code is not checked. Any non-null reply clears the last-cleared mission and
		// leads to town, and a null reply is only logged.
		RecvMissionEndData[] resStr = (RecvMissionEndData[])recvData;
		
		if(resStr == null) {
			DebugUtil.Log("//// PausePanelController:RecvMissionEnd count = 0  //////", false);
			return;
		}

		SystemManager.Instance.tutorialManager.LastClearedMission = -1;
		
		GotoTownScene();
	}

    private void DoRequestArenaGiveup() {

        if (IsOkToRequest == false)
            return;

        SystemManager systemMgr = SystemManager.Instance;
        MissionSceneMain missionSceneMain = systemMgr.sceneMain as MissionSceneMain;
        MissionRuleManager ruleMgr = missionSceneMain.m_RuleMgr;
        Arena_Rule arenaRule = ruleMgr.rule as Arena_Rule;

        PacketDef reqPak = null;
        if (systemMgr.networkSRMgr.GetPacket(Packet_id.ArenaEnd, out reqPak)) {
            ReqArenaEnd req;
            req.score = arenaRule.totalbasicScore;
            req.killPC = arenaRule.enemyPcKillCount;
            req.cLevel = (int)missionSceneMain.mainPC.Level;
            req.rTime = (int)arenaRule.totalGameTime;
            req.endType = (int)ArenaEndType.GivenUP;

            long logIdx = systemMgr.arenaData.logIdx;
            // The long arena log index is narrowed to int for the request.
            req.logIdx = (int)logIdx;
            BeginQueryState(true);
            ((ArenaEndSR)reqPak).RequestArenaEnd(RecvArenaGiveup, req);
        }
    }

    void RecvArenaGiveup(object recvData, int resultCode) {

        if (IsOkToReceiveData == false)
            return;

        // Invalid_mCode shows popup 5009, whose OK button quits or stops the app. This path
        // returns before EndQueryState.
        if (resultCode == (int)MissionEndError.Invalid_mCode) {
            GlobalUIManager.instance.MessageBox
                .Popup(5009, MSG_BTN_STYLE.OK, new MsgBtnCB[1]{
                    new MsgBtnCB(SystemUtil.QuitOrStopApp)
                });
            return;
        }

        EndQueryState();
        GotoTownScene();
    }

    /// <summary>
    /// Shared exit: unpause, prepare the town, begin a non-blocking query state, then load the
    /// Loading scene.
    /// </summary>
    private void GotoTownScene() {
        SystemManager.Instance.pause = false;
        SystemManager.Instance.Prepare2Town();
        BeginQueryState(false);
        SceneController.Instance.GotoScene(SCENE_ID.Loading);
    }
}
