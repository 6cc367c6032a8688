/*
 * Arena end-of-match result panel. ShowClearPanel snapshots the score, bonus, last enemy index and
 * rewards from the arena rule, then sends an ArenaEnd request whose end type comes from the last
 * mission state. On success or code -300 the response fills in the score texts and rewards, flags
 * a new high score, lists the last enemy, pauses the scene and brings the panel in. When the
 * transition ends, a 3D model of that enemy is loaded and dressed. From the list the player can
 * send that enemy a friend request, and successful requests are tracked for each showing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ArenaResultPanelController : BaseSlideCamMenu, IMissionClearPanel
{
    [SerializeField]
    Camera m_uiUpperLayer;

    [SerializeField]
    SpriteText m_arenaBestScore;

    [SerializeField]
    SpriteText m_arenaBonusScore;

    [SerializeField]
    SpriteText m_arenaScore;

    [SerializeField]
    SpriteText m_arenaTotalScore;

    [SerializeField]
    UIStateToggleBtn m_newScore;

    [SerializeField]
    UIScrollList m_enemyList;

    [SerializeField]
    string m_emenyListItemPath;

    [SerializeField]
    RankingchangePanelController m_rankingChangePanel;

    [SerializeField]
    string[] m_charModelPrefabPath;

    [SerializeField]
    Vector3 m_cameraTranslate;

    [SerializeField]
    ArenaRewardView m_rewardView;

    Arena_Rule m_arenaRule;

    int m_curScore;
    int m_curBonusScore;
    int m_curHighScore;

    int m_curRanking;
    int m_uIdxToAdd;

    /// <summary>
    /// Holds the uIdx values friend-requested successfully since the last ShowEnemyList; the set is
    /// recreated every time the list is rebuilt.
    /// </summary>
    HashSet<int> m_uIdxAdded;

    /// <summary>
    /// Index into arenaData.enemyPcInfoList of the last enemy. A value of -1 skips both the list
    /// row and the 3D model.
    /// </summary>
    int m_lastEnemyIndex;

    GameObject m_loadedChar;
    ArenaRewardInfo[] m_rewardInfo;


    MissionState m_lastActiveMissionState;
    /// <summary>
    /// DoRequestArenaEnd reads this to choose the endType sent to the server.
    /// </summary>
    public MissionState lastActiveMissionState
    {
        get { return m_lastActiveMissionState; }
        set { m_lastActiveMissionState = value; }
    }

    public void ZoomIn()
    {
        DoSlideForword();
    }

    public void ShowClearPanel()
    {
        DoRequestArenaEnd();
    }

    void DoRequestArenaEnd()
    {
        PacketDef endReqDef;
        // Nothing is sent and no values are captured unless the panel allows a request and an
        // ArenaEnd packet definition is available.
        if(IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaEnd, out endReqDef))
        {
            SystemManager systemManager = SystemManager.Instance;
            ArenaSceneMain mainScene = systemManager.sceneMain as ArenaSceneMain;
            m_arenaRule = mainScene.m_RuleMgr.rule as Arena_Rule;
            // These values are snapshotted before the request, so the response handler shows the
            // numbers from the moment the request was built.
            m_curScore = m_arenaRule.totalScore;
            m_curBonusScore = m_arenaRule.totalArenaBonus;
            m_lastEnemyIndex = m_arenaRule.currentEnemyIndex;

            m_rewardInfo = m_arenaRule.currentReward;

            ReqArenaEnd reqData;
            int logIdx = (int)systemManager.arenaData.logIdx;
            reqData.logIdx = logIdx;
            reqData.killPC = m_arenaRule.enemyPcKillCount;
            reqData.cLevel = mainScene.mainPC.Level;
            reqData.score = m_curScore;
            reqData.rTime = (int)m_arenaRule.totalGameTime;

            // Fail maps to 1, TimeOut to 2 and every other state to 3.
            switch(m_lastActiveMissionState)
            {
                case MissionState.Fail:
                    reqData.endType = 1;
                    break;

                case MissionState.TimeOut:
                    reqData.endType = 2;
                    break;

                default:
                    reqData.endType = 3;
                    break;
            }

            m_uiUpperLayer.enabled = true;

            DebugUtil.Warning("endType = " + reqData.endType + ", missionState : " + m_arenaRule.missionState);

            // The query state begun here is ended in ResponseArenaEnd.
            BeginQueryState(true);
            (endReqDef as ArenaEndSR).RequestArenaEnd(ResponseArenaEnd, reqData);
        }
    }

    void ResponseArenaEnd(object recvData, int resultCode)
    {
        if(IsOkToReceiveData)
        {
            EndQueryState();

            MessageController msgBox = GlobalUIManager.instance.MessageBox;
            SystemManager systemMgr = SystemManager.Instance;
            UserInfoSystem userInfo = systemMgr.userInfo;

            // Code -300 takes the success path and additionally shows message 9031 after the panel
            // is brought in.
            if(resultCode == 0 || resultCode == -300)
            {
                // This must run before the high-score comparison below, because it sets
                // m_curHighScore from the cached ranking list.
                FindCurrentUserRankingInfo();

                RecvArenaEnd responseData = (RecvArenaEnd)recvData;

                userInfo.arenaKey = responseData.dbKey;
                userInfo.arenaPoint = responseData.dbAp;

                // The base score shown is the total minus the bonus; for example, a total of 1500
                // with a bonus of 200 shows 1300, 200 and 1500.
                m_arenaScore.Text = (m_curScore - m_curBonusScore).ToString();
                m_arenaBonusScore.Text = m_curBonusScore.ToString();
                m_arenaTotalScore.Text = m_curScore.ToString();

                m_rewardView.Setup(m_rewardInfo);

                // The new-score marker goes on layer 11 only when the total strictly exceeds the
                // cached best score, and on layer 31 otherwise. For example, 1500 against 1400
                // gives 11, while 1400 against 1400 gives 31.
                int layer = (m_curScore > m_curHighScore) ? 11 : 31;
                m_newScore.gameObject.layer = layer;

                ShowEnemyList();
                Activate();
                systemMgr.sceneMain.pause = true;

                SetMissionClearPos();

                BaseUiController uiCtrler = UIPanelManager.instance.GetComponent<BaseUiController>();
                uiCtrler.EnableForScenema(false);

                // The temporary delegate runs OnPopupTransitionEnd when the bring-in transition
                // finishes, so the enemy model is loaded after the panel appears.
                m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);

                UIPanelManager.instance.BringIn(m_mainPanel);

                if(resultCode == -300)
                {
                    msgBox.Popup(9031, MSG_BTN_STYLE.OK);
                }
            }
            else
            {
                if(resultCode == -1)
                {
                    // Code -1 shows 5009 and then quits or stops the app. Any other failure shows
                    // 4003, whose OK button retries the whole request.
                    msgBox.Popup(5009, MSG_BTN_STYLE.OK, SystemUtil.QuitOrStopApp);
                }
                else
                {
                    msgBox.Popup(4003, MSG_BTN_STYLE.OK, DoRequestArenaEnd);
                }
                DebugUtil.Error("ArenaResultPanelController error! cannot receive data code : " + resultCode);
            }
        }
    }

    /// <summary>
    /// Loads the last enemy's character model under the object tagged FriendModelPlane and applies
    /// its items as costumes. It then shifts the 3D overlay camera's projection horizontally,
    /// scaled to the screen's aspect ratio.
    /// </summary>
    void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        SystemManager systemMgr = SystemManager.Instance;
        BaseUiController uiCtrler = UIPanelManager.instance.GetComponent<BaseUiController>();

        if(m_lastEnemyIndex != -1)
        {
            Transform position = GameObject.FindGameObjectWithTag("FriendModelPlane").transform;

            ArenaEnemyPcInfo enemyPcInfo = systemMgr.arenaData.enemyPcInfoList[m_lastEnemyIndex];
            // Job values start at 1, so job 1 maps to the first entry of m_charModelPrefabPath.
            int jobIdx = ((int)enemyPcInfo.m_job) - 1;


            BundleLoadSystem _system = SystemManager.Instance.bundleLoadSystem;
            UnityEngine.Object loadedModelObj = null;

            // In package mode the prefab is loaded from the CHARS asset bundle after converting
            // its path; otherwise it is loaded directly by path.
            if(_system.packageMode)
            {
                string prefab = m_charModelPrefabPath[jobIdx];

                FileSystemUtil.MakeBundleGameObjPath(ref prefab);
                loadedModelObj = _system.LoadResource<UnityEngine.Object>(SCENE_BUNDLE_INFO_PHASE.CHARS, prefab);
            }
            else
            {
                loadedModelObj = FileSystemUtil.Load(m_charModelPrefabPath[jobIdx]);
            }


            if(loadedModelObj != null)
            {
                m_loadedChar = (GameObject)GameObject.Instantiate(loadedModelObj, position.position, position.rotation);
                m_loadedChar.transform.parent = position;

                // The whole model hierarchy is moved to layer 24, and the 3D layer camera is
                // enabled only after a model was created.
                SystemUtil.SetLayerRecursively(m_loadedChar, 24);

                Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
                anim.wrapMode = WrapMode.Loop;

                CostumeChanger costumeChanger = m_loadedChar.GetComponent<CostumeChanger>();

                int c_count = enemyPcInfo.m_items.Count;
                // Each item's code and level are applied to the costume changer in list order.
                for(int i = 0; i < c_count; ++i)
                {
                    ClientItemData item = new ClientItemData(enemyPcInfo.m_items[i]);
                    costumeChanger.ChangeCostume((uint)item.code, item.level);
                }

                loadedModelObj = null;
                uiCtrler.Enable3DLayerCam(true);
            }

            Rect r = Camera.main.pixelRect;
            UIManager uiMgr = UIManager.instance;

            // The horizontal offset is scaled by half the target aspect divided by the screen
            // aspect. For example, a 16:9 target on a 4:3 screen gives a factor of 1.333 and an
            // offset rate of 0.667, so a translate x of 0.3 becomes 0.2.
            float targetFrameRatio = uiMgr.TargetResolution.x / uiMgr.TargetResolution.y;
            float screenRatio = r.width / r.height;
            float ratioFactor = targetFrameRatio / screenRatio;
            float offsetRate = ratioFactor * 0.5f;

            Vector3 camTranslate = m_cameraTranslate;
            camTranslate.x *= offsetRate;

            Camera camera = uiCtrler.overlay3DCam;
            // Pre-multiplying by a translation shifts the rendered image in clip space without
            // moving the camera. Each call applies the shift on top of the current projection.
            camera.projectionMatrix = Matrix4x4.TRS(camTranslate, Quaternion.identity, Vector3.one) * camera.projectionMatrix;
        }
    }

    /// <summary>
    /// Searches the cached ranking list linearly for the local user's uIdx, storing the index as
    /// m_curRanking and that entry's score as the high score. If the uIdx is absent, m_curRanking
    /// stays -1 and m_curHighScore keeps its previous value.
    /// </summary>
    void FindCurrentUserRankingInfo()
    {
        RankingData[] cachedData = ArenaPanelController.CachedRankingList;

        int myUidx = SystemManager.Instance.userInfo.uIdx;

        m_curRanking = -1;
        for(int i = 0, count = cachedData.Length; i < count; ++i)
        {
            if(cachedData[i].uIdx == myUidx)
            {
                m_curRanking = i;
                m_curHighScore = cachedData[i].score;
                break;
            }
        }

        if(m_curRanking == -1)
        {
            DebugUtil.Error("Can't find user's uIdx from the cached ranking list");
        }
    }

    public void ShowEnemyList()
    {
        // Builds at most one row, for the last enemy. The added-set is reset first, so requests
        // made during an earlier showing no longer count.
        m_enemyList.ClearList(true);
        m_uIdxAdded = new HashSet<int>();

        if(m_lastEnemyIndex == -1)
            return;

        SystemManager systemInfo = SystemManager.Instance;

        GameObject listItemPrefab = FileSystemUtil.Load(m_emenyListItemPath) as GameObject;
        UIListItemContainer item = m_enemyList.CreateItem(listItemPrefab) as UIListItemContainer;
        ArenaEnemyListItem enemy = item.GetComponent<ArenaEnemyListItem>();

        enemy.SetupData(
            systemInfo.arenaData.enemyPcInfoList[m_lastEnemyIndex],
            OnAddFriend
            );

        listItemPrefab = null;
    }

    public void RefreshList()
    {
    }

    void SetMissionClearPos()
    {
        SystemManager.Instance.characterSceneMain.mainPC.pathAgent.StopPath();
    }

    /// <summary>
    /// Hands the total score to the ranking change panel.
    /// </summary>
    void OnOK()
    {
        m_rankingChangePanel.ShowChangeIfThereIsAny(m_curScore);
    }

    /// <summary>
    /// Ghost users get message 9030. An enemy not yet requested here and not already a friend gets
    /// a yes/no confirmation 9009 with their name, and every other case gets 9011. m_uIdxToAdd
    /// keeps the target for the confirm callback.
    /// </summary>
    void OnAddFriend(ArenaEnemyListItem caller)
    {
        MessageController msgBox = GlobalUIManager.instance.MessageBox;
        m_uIdxToAdd = caller.uIdx;

        SystemManager systemMgr = SystemManager.Instance;
        bool added = m_uIdxAdded.Contains(m_uIdxToAdd);
        bool isAlreadyFriend = systemMgr.userInfo.charInfoSystem.friendsManager.HasAccount(m_uIdxToAdd);

        if(systemMgr.arenaData.IsGhostUser(m_uIdxToAdd))
        {
            msgBox.Popup(9030, MSG_BTN_STYLE.OK);
        }
        else if(!added && !isAlreadyFriend)
        {
            MessageController.BuiltText addConfirmMsg = MessageController.BuildFormatMessage(9009, caller.username);

            msgBox.Popup(addConfirmMsg, MSG_BTN_STYLE.Yes_No, DoRequestAddFriend, null);
        }
        else
        {
            msgBox.Popup(9011, MSG_BTN_STYLE.OK);
        }
    }

    void DoRequestAddFriend()
    {
        if(IsOkToRequest)
        {
            SystemManager systemMgr = SystemManager.Instance;
            PacketDef reqDef;
            if(systemMgr.networkSRMgr.GetPacket(Packet_id.FriendAddDelete, out reqDef))
            {
                // The query state begun here is ended in ReceiveAddFriend.
                BeginQueryState(true);
                (reqDef as FriendAddDeleteSR).RequestFriendAdd(ReceiveAddFriend, ReqFriendAddDeleteType.Add, m_uIdxToAdd);
            }
        }
    }

    /// <summary>
    /// On success the uIdx is recorded so a second request is refused, and the cached ranking list
    /// is invalidated. Code -1 shows 1402, and any other code shows a global error popup.
    /// </summary>
    void ReceiveAddFriend(object recvData, int resultCode)
    {
        if(IsOkToReceiveData)
        {
            EndQueryState();

            if(resultCode == 0)
            {
                GlobalUIManager.instance.MessageBox.Popup(9010, MSG_BTN_STYLE.OK);
                m_uIdxAdded.Add(m_uIdxToAdd);

                ArenaPanelController.InvalidateCachedList();
            }
            else
            {
                if(resultCode == -1)
                {
                    GlobalUIManager.instance.MessageBox.Popup(1402, MSG_BTN_STYLE.OK);
                }
                else
                {
                    GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
                }
                DebugUtil.Warning("ReceiveAddFriend error with code " + resultCode);
            }
        }
    }
}
