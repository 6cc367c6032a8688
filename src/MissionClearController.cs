/*
 * Runs the mission-success flow: ShowClearPanel sends a MissionEnd request with result Success,
 * the experience from kills, the dropped leaf and the collected drop items as JSON.
 * RecvMissionSuccess then advances the saved chapter and stage, keeps the returned level and
 * experience in fields, adds the leaf and shows the clear panel with the XP gauge, success music
 * and a pause. OnOk applies the stored level and experience to the main character, records the
 * cleared mission, sends a funnel code for a few missions and goes to the town through the Loading
 * scene.
 */
using UnityEngine;

public class MissionClearController : BaseMissionResultController, IMissionClearPanel
{
#region [MissionRules]
	#region [Private Members]
	[SerializeField]		private	UIButton	m_OKBtn			= null;
	[SerializeField]		private	GameObject[]	m_noRenderUIs	= null;
    [SerializeField]      private SimpleSprite m_costumeSprite = null;
    [SerializeField]      private string m_successAudioClip_Path = null;

	/// <summary>
	/// Level, experience and experience range from the success reply, held from RecvMissionSuccess
	/// until OnOk writes them onto the main character.
	/// </summary>
	private int m_cLevel;
	private int m_cExp;
	private int m_minXP;
	private int m_maxXP;
	#endregion
	#endregion

    #region [Public Methods]
    public	void ZoomIn() {
		DoSlideForword();
	}

	public	void ShowClearPanel() {
		DoRequestMissionSuccess();
	}
	#endregion

	#region [Initialize MissionClear Canvas]
	void DoRequestMissionSuccess() {

		if(IsOkToRequest == false)
			return;

		SystemManager systemMgr = SystemManager.Instance;
		MissionSceneMain missionMgr = systemMgr.missionSceneMain;
        UserInfoSystem userinfo = systemMgr.userInfo;

		// The rule FSM is torn down before the request is built. A failed reply comes back here
		// through the retry popup, so DestroyFSM can run more than once.
		missionMgr.m_RuleMgr.DestroyFSM();
		
		PacketDef reqPak = null;
		if(systemMgr.networkSRMgr.GetPacket(Packet_id.MissionEnd, out reqPak)) {

			ReqMissionEndData req;
			req.mCode = SceneController.Instance.m_select_mCode;
			req.logIdx = (int)userinfo.Hero_logIdx;
			req.mResult = (int)MissionEndResult.Success;
			req.monsExp = missionMgr.m_RuleMgr.totalXpByEnemyKilled;
			req.leafValue = missionMgr.dropleafValue;
			req.fcIdx = userinfo.charInfoSystem.friendsManager.selectFriend_cIdx;
			req.isNew = userinfo.townCode;
			
			// ReadyTempDropEnum restarts the drop enumerator and each GetNextTempDrop call fills
			// one slot, so an array sized to TempDropCount receives every queued drop in list
			// order. With no drops the array is empty.
			RecvDropItemOpenData[] tempItems = new RecvDropItemOpenData[missionMgr.TempDropCount];
			missionMgr.ReadyTempDropEnum();
			for(int i=0; i < tempItems.Length; i++) {
				missionMgr.GetNextTempDrop(ref tempItems[i]);
			}
			
			req.items = reqPak.MappingToJson(tempItems);
			BeginQueryState(true);
			((MissionEndSR)reqPak).RequestMissionEnd(RecvMissionSuccess, req);
		}
	}

	public void RecvMissionSuccess(object recvData, int resultCode) {
        
		if(IsOkToReceiveData == false)
			return;

		EndQueryState();

		// On any network error, message 4003 is shown and its OK button calls
		// DoRequestMissionSuccess again, which retries the whole request.
		if(resultCode != (int)NetMessageError.NoError) {
			GlobalUIManager.instance.MessageBox.Popup(4003
	                                                  , MSG_BTN_STYLE.OK
	                                                  , new MsgBtnCB[1] { new MsgBtnCB(DoRequestMissionSuccess) }
	                                                  );
			return;
		}
		
		// The saved chapter and stage advance as soon as the result code is good, before the reply
		// body is checked.
		UpdateLastChapterStage();
		
		RecvMissionEndData[] resStr;
		
		resStr = (RecvMissionEndData[])recvData;
        
		if(resStr == null) {
			DebugUtil.Log("//// MissionClearController:RecvMissionSuccess count failed!", false);
			return;
		}
		
		// An error in the first reply entry is only logged, with popup 4001 added for Inven_Full.
		// The clear screen is still shown below.
		if(resStr[0].ErrorNumber != MissionEndError.None) {
			DebugUtil.Warning("ErrorNumber = " + resStr[0].ErrorNumber, false);
			if(resStr[0].ErrorNumber == MissionEndError.Inven_Full) {
				GlobalUIManager.instance.MessageBox.Popup(4001, MSG_BTN_STYLE.OK);
			}
		}
		
		m_cLevel = resStr[0].cLevel;
		m_cExp = resStr[0].cExp;
		m_minXP = resStr[0].cExpMin;
		m_maxXP = resStr[0].cExpMax;
		m_leafText.Text = string.Format(formatStr_coinAmount, resStr[0].leaf);
		SystemManager.Instance.userInfo.leaf += resStr[0].leaf;
		
		
		// The UI listed in m_noRenderUIs is hidden and the main character's path is stopped before
		// the panel is brought in and the scene is paused.
		RemoveNorenderUI();
		SetMissionClearPos();
		UIPanelManager.instance.BringIn("MissionClear");
		SystemManager.Instance.sceneMain.pause = true;
		
		RefreshList();
		
		SoundManager.Instance.ChangeBgm(m_successAudioClip_Path);
		
		// A nonzero townCode makes the gauge use its full form. The gauge grows from the reply's
		// monster experience and mission-end experience.
		bool useFullGage = (SystemManager.Instance.userInfo.townCode != 0);
		ShowXPGageGrowUp(resStr[0].monsExp, resStr[0].mEndExp, useFullGage);
		
		if(resStr[0].isLevel == true)
		{
			PushLevelUpMessage();
		}
		
		DoSlideForword();
	}
    #endregion
    
    
	#region [OnOK]
	public void OnOk() {

		if(IsOkToRequest == false)
			return;

		SystemManager  systemMgr = SystemManager.Instance;
        PickingMovableSceneMain missionSceneMain = systemMgr.pickingMovableSceneMain;
        
		PcInfo mainPCPre = missionSceneMain.mainPC as PcInfo;
        PcParameter mainPCParam =mainPCPre.parameter as PcParameter;

		mainPCPre.Level		= m_cLevel;
		mainPCParam.exp		= m_cExp;
		mainPCParam.minXP   = m_minXP;
		mainPCParam.maxXP	= m_maxXP;
		UserInfoSystem userInfo = systemMgr.userInfo;
		userInfo.WriteSelectedChar(mainPCPre);
		
		SystemManager.Instance.pause = false;
        StopAllCoroutines();
		
		
		int cMSCode = SceneController.Instance.m_select_mCode;
		systemMgr.tutorialManager.LastClearedMission = cMSCode;
		
		SendFunnelCodeByClearedMission(cMSCode);
		
		
		userInfo.showTreasureBoxOnStartup = true;
		
		
		systemMgr.Prepare2Town();
		BeginQueryState(false);
		SceneController.Instance.GotoScene(SCENE_ID.Loading);
	}
	#endregion

	/// <summary>
	/// Only mission codes 101, 102, 103 and 112 map to a funnel code. The value -1 means no match,
	/// so every other code sends nothing.
	/// </summary>
	private	static void SendFunnelCodeByClearedMission(int missionCode) {
		int funnelCodeToSend = -1;
		switch (missionCode) {
		case 101:
			funnelCodeToSend = (int)FunnelCode.FINISH_2_5;
			break;
		case 102:
			funnelCodeToSend = (int)FunnelCode.FINISH_3_5;
			break;
		case 103:
			funnelCodeToSend = (int)FunnelCode.FINISH_4_5;
			break;
		case 112:
			funnelCodeToSend = (int)FunnelCode.FINISH_5_5;
			break;
		default:
			break;
		}
		
		if (funnelCodeToSend != -1)
			SystemUtil.SendFunnelCode(funnelCodeToSend);
	}
	
	void RemoveNorenderUI() {
		foreach(GameObject obj in m_noRenderUIs) {
			obj.SetActive(false);
		}
	}
	
	void SetMissionClearPos() {
		SystemManager.Instance.characterSceneMain.mainPC.pathAgent.StopPath();
	}

	private void OnPCLevelUP() {
		DebugUtil.Log("OnPCLevelUP", false);
	}

	/// <summary>
	/// Moves the local selection one stage forward and saves it. When the stage passes
	/// m_stageMaxPerChaper, it rolls over to stage 1 of the next chapter. With a maximum of 10,
	/// chapter 2 stage 10 becomes chapter 3 stage 1.
	/// </summary>
	void UpdateLastChapterStage() {
		LocalUserInfoSystem localUserInfo = SystemManager.Instance.localUserInfo;
		LocalCharacterInfo charInfo = localUserInfo.CurrentCharInfo;
		
		int selectChapter = charInfo.select_chapter;
		int selectStage = charInfo.select_stage;
		
		selectStage += 1;
		if (selectStage > MissionListPanelController.m_stageMaxPerChaper) {
			selectChapter += 1;
			selectStage = 1;
		}
		
		charInfo.select_chapter	= selectChapter;
		charInfo.select_stage	= selectStage;
		localUserInfo.Save();
	}

	/// <summary>
	/// The explicit interface member forwards to the inherited RefreshList.
	/// </summary>
	void IMissionClearPanel.RefreshList ()
	{
		RefreshList();
	}
}
