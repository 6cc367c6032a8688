/*
 * Drives a two-tab stage list: a mission tab of scrolling rows and an expedition tab of fixed
 * slots, both built from one server mission list grouped into chapters. DoRequestMissionList sends
 * the request, and RecvMissionListCB rebuilds m_missionData, picks the chapter to show from
 * tutorial state or the saved selection, builds the rows once and opens the panel. RefreshData and
 * the tab and chapter buttons redraw the rows for the zero-based m_curChapter, and OnSelect fills
 * in descriptions, drop icons and friend portraits for the picked row. A mission start runs
 * through DoRequestMissionStart and RecvMissionStart into a scene change, and an expedition runs
 * through DoRequestExpedition and ReceiveExpedition into the expedition popup. Tutorial chunk ids
 * are checked throughout, both to advance the tutorial and to block input around the button it
 * points at.
 */
using System;
using System.Collections;
using UnityEngine;

public class MissionListPanelController : BaseNetworkPanel
{
    /// <summary>
    /// Holds 12, the same row count that RecvMissionListCB passes to InitMissionList.
    /// </summary>
    public static int m_stageMaxPerChaper = 12;

    /// <summary>
    /// Fixed expedition slots. Slot i shows stage i + 1 of the current chapter, and slots past the
    /// chapter's stage count are deactivated. UpdateNewExpeditionMark also indexes this array by
    /// stage - 1.
    /// </summary>
    [SerializeField]
    private MissionInfo[] m_expeditionInfos;
    /// <summary>
    /// Rebuilt from scratch on each mission list reply. Chapters are looked up by their 1-based
    /// chapter id, not by m_curChapter.
    /// </summary>
    private MissionData m_missionData = new MissionData();
    /// <summary>
    /// The row picked in either mode. Each refresh resets it to null, and both start buttons do
    /// nothing while it is null.
    /// </summary>
    private MissionInfo m_Selected;
    [SerializeField]
    private MissionDescTbl m_DescTbl;
    [SerializeField]
    private ChapterNameTbl m_ChapterTbl;
    [SerializeField]
    private UIButton m_missionStartBtn;
    [SerializeField]
    private UIButton m_expeditionStartBtn;

    [SerializeField]
    private UIPanelManager m_pageManager; // 좌/우 페이지, idx0 = mission1, idx1 = expedition1

    [SerializeField]
    private UIPanelTab m_missionTab;
    [SerializeField]
    private UIPanelTab m_expeditionTab;

    [SerializeField]
    private MissionListBackPanel m_backPanel;

    [SerializeField]
    private Transform m_chapterSelectGroup;
    /// <summary>
    /// Anchor the chapter selector moves to in mission mode. The expedition anchor below is used by
    /// RefreshExpeditionData.
    /// </summary>
    [SerializeField]
    private Transform m_chapterSelectMissionPos;
    [SerializeField]
    private Transform m_chapterSelectExpeditionPos;

    [SerializeField]
    private UIScrollList m_missionList;
    /// <summary>
    /// Prefab path for the mission rows that InitMissionList creates.
    /// </summary>
    [SerializeField]
    private string m_missionListItemPath;

    // Friend Item
    [SerializeField]
    KakaoImgDownLoader[] m_kakaoImgDownLoader;
    [SerializeField]
    FbImgDownLoader[] m_fbImgDownLoader;
    /// <summary>
    /// Left null until the imgDownLoader property first runs. It then points at one of the two
    /// serialized arrays.
    /// </summary>
    private ImgDownLoader[] m_imgDownLoader;
    [SerializeField]
    SpriteText[] m_friendNames;

    /// <summary>
    /// 배경이미지
    /// </summary>
    [SerializeField]
    private SimpleSprite m_missionBackground;
    /// <summary>
    /// 원정대 탭 옆의 N To Be New.
    /// </summary>
    [SerializeField]
    private UIStateToggleBtn m_exTabNewIcon;
    /// <summary>
    /// 원정대 목록에 표시하는 N To Be New.
    /// </summary>
    [SerializeField]
    private UIStateToggleBtn m_exSelectNewIcon;
    /// <summary>
    /// Added to the position of an expedition slot when the select "new" icon is placed over it.
    /// </summary>
    [SerializeField]
    private Vector2 m_exSelectNewIconOffset;

    [SerializeField]
    private ExpeditionPanelController m_expeditionPanel;
    [SerializeField]
    private UIStateToggleBtn m_expeditionCost;

    /// <summary>
    /// Drop icon holders. Their count caps how many icons ShowExpeditionitemList spawns, and the
    /// icon under holder i is kept in m_itemIcons[i].
    /// </summary>
    [SerializeField]
    private Transform[] m_itemIconHolder;

    /// <summary>
    /// Moved between the mission and expedition anchors below each time the data is refreshed.
    /// </summary>
    [SerializeField]
    private Transform m_itemList;
    [SerializeField]
    private Transform m_itemListExpeditionPos; // 원정
    [SerializeField]
    private Transform m_itemListMissionPos; // 미션


    //첫번째 미션 버튼
    [SerializeField]
    private UIStateToggleBtn m_firstExpeditionBtn;

    // Tutorial block area
    private UIStateToggleBtn m_firstMissionBtn;
    /// <summary>
    /// These, together with m_firstMissionBtn, are the cover buttons of the first three mission
    /// rows, taken in InitMissionList. Tutorial steps point the input blocker at them.
    /// </summary>
    private UIStateToggleBtn m_secondMissionBtn;
    private UIStateToggleBtn m_thirdMissionBtn;

    // Get itemIcon of expedition mission
    GameObject[] m_itemIcons = new GameObject[5];
    /// <summary>
    /// Taken from SystemManager in OnInitPanelCtrl. OnSelect reads mission and expedition drop
    /// codes from it by chapter and stage.
    /// </summary>
    MissionDropInfoXmlLoader m_missionDropInfoTbl;

    /// <summary>
    /// Zero-based chapter index: the chapter id is m_curChapter + 1 in every query and lookup.
    /// </summary>
    int m_curChapter;
    /// <summary>
    /// Highest chapter id seen in any mission list reply. Only RecvMissionListCB assigns it, and
    /// only upward.
    /// </summary>
    int m_maxChapter;

    /// <summary>
    /// Static, so the mode outlives this instance. OnInitPanelCtrl resets it to false, and each
    /// Refresh*Data method sets it for its own mode.
    /// </summary>
    static bool s_expeditionMode;

    /// <summary>
    /// Set by a level-up expedition reply and consumed by OnEndTransition after the panel closes.
    /// </summary>
    bool m_levelUp;
    SearchEndData m_exEndResult;
    int m_exEndLeaf;

    /// <summary>
    /// Code of the expedition last requested. ReceiveExpedition compares it with the saved
    /// ex_new_played.
    /// </summary>
    int m_lastExCode;
    /// <summary>
    /// Item codes behind the drop icons currently shown. The OnExpeditionDrop_N handlers index into
    /// it.
    /// </summary>
    int[] m_lastItemCodeList;
    #region FriendMissionProgress

    /// <summary>
    /// Guards the one-time row build and friend progress load in RecvMissionListCB.
    /// </summary>
    bool m_missionListInit;
    MissionInfo[] m_missionInfos;
    /// <summary>
    /// Filled once from the friends manager. ShowFriendMissionProgress reads from it the friends
    /// listed for a mission code.
    /// </summary>
    FriendMissionProgress m_missionProgress = new FriendMissionProgress();

    #endregion

    #region Request mission start

    int m_reqMissionCode = -1; // 미션 시작을 할 미션 코드.  이를 scene main 에서 바로 받아오기 때문에 recv 이후에 selectInfo 를 이용해서 받아오지 않음을 주의
    /// <summary>
    /// Chapter and stage of the pending start request. They come from the selection or are split
    /// out of the override code, and RecvMissionStart builds the scene name from them.
    /// </summary>
    int m_reqChapterNum, m_reqStageNum;
    /// <summary>
    /// Reset to false before each start request. On result -2 it chooses between the stamina popup
    /// and the ticket popup.
    /// </summary>
    bool m_portalCheck;

    #endregion

    #region Access

    /// <summary>
    /// One PortraitLoader per portrait slot. ClearFriendMissionProgress uses it to restore the
    /// default picture.
    /// </summary>
    PortraitLoader[] m_kakaoImgDownLoaderAlt;

    #endregion

    #region Property

    /// <summary>
    /// Resolved on first access from the SNS type of the current service setting and cached
    /// afterwards, so a later change of that setting is not picked up.
    /// </summary>
    ImgDownLoader[] imgDownLoader
    {
        get
        {
            if (m_imgDownLoader == null)
            {
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                {
                    m_imgDownLoader = m_kakaoImgDownLoader;
                }
                else
                {
                    m_imgDownLoader = m_fbImgDownLoader;
                }
            }
            return m_imgDownLoader;
        }
    }

    public static bool ExpeditionMode
    {
        get { return s_expeditionMode; }
        set { s_expeditionMode = value; }
    }

    /// <summary>
    /// True while the global item tooltip panel is up. Every button handler here ignores input in
    /// that state.
    /// </summary>
    protected bool UILocked
    {
        get
        {
            return GlobalUIManager.instance.ItemToolTipPanel.PanelActivated;
        }
    }

    #endregion

    #region Override

    /// <summary>
    /// Runs once when the panel is set up. It resets the static mode, caches the drop table, pairs
    /// each portrait slot with its PortraitLoader and leaves page 0 in front.
    /// </summary>
    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();

        m_missionDropInfoTbl = SystemManager.Instance.missionDropInfo;

        s_expeditionMode = false;

        // Access
        int count = m_kakaoImgDownLoader.Length;
        // The array is sized from m_kakaoImgDownLoader, but the components are read through
        // imgDownLoader at the same index.
        m_kakaoImgDownLoaderAlt = new PortraitLoader[count];
        for (int i = 0; i < count; ++i)
        {
            m_kakaoImgDownLoaderAlt[i] = imgDownLoader[i].GetComponent<PortraitLoader>();
        }

        // Page 1 is brought in and dismissed before page 0, so the page manager ends on page 0,
        // which is the mission page by the field comment above.
        m_pageManager.BringIn(1);
        m_pageManager.Dismiss();
        m_pageManager.BringIn(0);
    }

    // Makes item list.
    void InitMissionList(int itemCount = 12)
    {
        // Builds itemCount rows from the prefab and keeps their MissionInfo components in
        // m_missionInfos by row index. It reads rows 0 to 2 afterwards, so itemCount must be at
        // least 3.
        m_missionList.ClearList(true);
        m_missionInfos = new MissionInfo[itemCount];

        GameObject itemPrefab = FileSystemUtil.Load(this.m_missionListItemPath) as GameObject;
        // Clipping is off while the batch of items is created and is turned back on before
        // EndBatch lays the list out.
        m_missionList.clipContents = false;
        m_missionList.BeginBatch();
        {
            for (int i = 0; i < itemCount; ++i)
            {
                UIListItemContainer container = m_missionList.CreateItem(itemPrefab) as UIListItemContainer;
                m_missionInfos[i] = container.GetComponent<MissionInfo>();
            }
        }
        m_missionList.clipContents = true;
        m_missionList.EndBatch();

        itemPrefab = null;

        // Tutorial block area
        m_firstMissionBtn = m_missionInfos[0].CoverBtn;
        // Captured here because the rows only exist after the build. OnTutorialNotify blocks input
        // around these buttons.
        m_secondMissionBtn = m_missionInfos[1].CoverBtn;
        m_thirdMissionBtn = m_missionInfos[2].CoverBtn;
    }

    #endregion

    #region UI Control

    public void OnExpeditionStartBtn()
    {
        // Requires a selected slot, and sends the request only if the player has enough tickets.
        if (!UILocked) // UI 비활성 시 무조건 return.
        {
            if (IsOkToRequest && m_Selected != null)
            {
                SystemManager sm = SystemManager.Instance;
                UserInfoSystem uis = sm.userInfo;
                // Too few tickets opens a yes/no popup whose yes button goes to the ticket charge
                // panel, and nothing is sent.
                if (uis.ticket < SystemConstants.Cost.expeditionTicket)
                {
                    GlobalUIManager gui = GlobalUIManager.instance;
                    gui.MessageBox.Popup(2002, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { gui.ChargePanel.PopupTicket, null });
                    return;
                }

                // 선택한 원정대 스테이지 번호 임시 저장.
                LocalUserInfoSystem lsm = sm.localUserInfo;
                // Saving the slot here lets the next list reply reopen the same chapter through
                // select_exchapter, and lets RefreshExpeditionData preselect the same stage
                // through select_exstage.
                LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
                localInfo.select_exchapter = m_Selected.Data.chapter;
                localInfo.select_exstage = m_Selected.Data.stage;
                lsm.Save();

                // DoRequestExpedition checks the request state, the selection and the packet again
                // before it sends anything.
                DoRequestExpedition();

                // The "7-Start" tutorial step advances once the request has been issued.
                TutorialManager tutoMgr = sm.tutorialManager;
                if (tutoMgr.InTutorialMode)
                {
                    switch (tutoMgr.UserDefinedChunkID)
                    {
                        // 원정대선택
                        case "7-Start":
                            tutoMgr.NextState();
                            break;
                    }
                }
            }
        }
    }

    public void OnMissionStartBtn()
    {
        // Does not send the start request itself. It saves the selection and loads dynamic UI 9.
        // DoRequestMissionStart is the method that takes a friend index and sends the request.
        if (!UILocked) // UI 비활성 시 무조건 return.
        {
            if (IsOkToRequest && m_Selected != null)
            {
                // Every branch below sets this to true, so the block runs whenever the outer
                // checks pass. In tutorial mode the three start chunks also advance the tutorial.
                bool consumeMessage = false;

                TutorialManager tutoMgr = SystemManager.Instance.tutorialManager;
                if (tutoMgr.InTutorialMode)
                {
                    switch (tutoMgr.UserDefinedChunkID)
                    {
                        // 미션시작1
                        case "2-MissionList-Next":
                        // 미션시작2
                        case "4-MissionList-Next":
                        // 미션시작3
                        case "6-MissionList-Next":
                            tutoMgr.NextState();
                            consumeMessage = true;
                            break;
                        default:
                            consumeMessage = true;
                            break;
                    }
                }
                else
                {
                    consumeMessage = true;
                }

                if (consumeMessage)
                {
                    // 2014.02.10 신규 확장 미션 스테이지 클리어 체크
                    if (m_Selected.Data.state < StageMissionState.Open)
                    {
                        // A stage whose state sorts below Open is not started, and the saved
                        // selection is left as it was.
                        return;
                    }

                    // 선택한 스테이지 번호 임시 저장.
                    SystemManager sm = SystemManager.Instance;
                    // RefreshMissionData preselects select_stage the next time, and
                    // RecvMissionListCB reopens select_chapter.
                    LocalUserInfoSystem lsm = sm.localUserInfo;
                    LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
                    localInfo.select_chapter = m_Selected.Data.chapter;
                    localInfo.select_stage = m_Selected.Data.stage;
                    lsm.Save();

                    SendFunnelCodeOnNextButton(m_Selected.Data.code);

                    DynamicUISystem dynamicUISystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
                    dynamicUISystem.DoLoadUI(9, null, false, -1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Only mission codes 101, 102 and 103 send a funnel code, namely 6, 11 and 15. Any other code
    /// leaves code at -1, and nothing is sent.
    /// </summary>
    static void SendFunnelCodeOnNextButton(int missionCode)
    {
        int code = -1;

        switch (missionCode)
        {
            case 101:
                code = 6;
                break;
            case 102:
                code = 11;
                break;
            case 103:
                code = 15;
                break;
        }

        if (code != -1)
        {
            SystemUtil.SendFunnelCode(code);
        }
    }

    #endregion

    /// <summary>
    /// 미션 리스트를 받아옴.
    /// </summary>
    public void DoRequestMissionList()
    {
        // Sent only when the base panel allows a request. BeginQueryState(true) here is ended by
        // EndQueryState in RecvMissionListCB, on both the error path and the success path.
        if (IsOkToRequest)
        {
            PacketDef pd = null;
            if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.MissonList, out pd))
            {
                this.BeginQueryState(true);
                ((MissionListSR)pd).RequestMissionList(new RecvCallBack(this.RecvMissionListCB));
            }
        }
    }
    /// <summary>
    /// 미션 리스트 수신처리
    /// </summary>
    /// <param name="recvData">Recv data.</param>
    /// <param name="resultCode">Result code.</param>
    public void RecvMissionListCB(object recvData, int resultCode)
    {
        // On a nonzero result the global error popup is shown, the query state ends, and the panel
        // is not activated or rebuilt.
        if (resultCode != 0)
        {
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true);
            this.EndQueryState();
            return;
        }


        // The panel is activated and refreshed only when the base class reports it may take data.
        if (this.IsOkToReceiveData)
        {
            this.Activate();

            this.DisableMainCameraAfterTransition();

            SystemManager sm = SystemManager.Instance;

            RecvMissionListData[] recv = (RecvMissionListData[])recvData;

            // Groups consecutive rows into chapters: a new ChapterData starts whenever the chapter
            // id differs from the previous row's. For example, rows with chapters 1, 1, 2, 2 give
            // two chapters of two stages each. A chapter id that comes back after another one
            // starts a second ChapterData.
            m_missionData.Clear();
            ChapterData parent = new ChapterData();
            StageData child = null;
            for (int i = 0; i < recv.Length; ++i)
            {
                if (recv[i].chapter != parent.id)
                {
                    parent = new ChapterData();
                    parent.id = recv[i].chapter;
                    m_missionData.Push(parent);
                }
                child = new StageData(recv[i]);
                parent.Push(child);

                // max chapter 갱신.
                if (recv[i].chapter >= m_maxChapter)
                {
                    // Uses >=, so m_maxChapter only grows across replies and is never lowered by a
                    // smaller list.
                    m_maxChapter = recv[i].chapter;
                }
            }

            TutorialManager tutorialMgr = sm.tutorialManager;
            // During tutorial with MajorState below 900, chapter 1 is always shown, whatever was
            // saved.
            if (tutorialMgr.InTutorialMode && tutorialMgr.MajorState < 900)
            {
                // 튜토 모드일 경우는 무조건 1챕터부터 진행.
                m_curChapter = 1;
            }
            else
            {
                LocalUserInfoSystem lsm = sm.localUserInfo;
                LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
                // Restores the chapter last saved for the active mode.
                m_curChapter = (ExpeditionMode) ? localInfo.select_exchapter : localInfo.select_chapter;

                // 가지고있는 챕터의 최대값 보다 클 경우 최대값으로 변경.
                if (m_curChapter > m_maxChapter)
                {
                    // A saved chapter beyond the list, for example 7 when the highest id is 5,
                    // falls back to 5.
                    m_curChapter = m_maxChapter;
                }
                else if (m_curChapter < 1)
                {
                    // 이벤트 챕터 해금 실패 처리. 저장된 이벤트 챕터를 초기화
                    SystemManager.Instance.localUserInfo.ReleaseEventChapter();
                    // A saved chapter below 1 calls ReleaseEventChapter, then the saved chapter
                    // for the mode is read again.
                    m_curChapter  = (ExpeditionMode) ? localInfo.select_exchapter : localInfo.select_chapter;
                }
            }

            // Converts to the zero-based index, so saved chapter 3 becomes index 2. Everything
            // else adds 1 back when it looks up data.
            --m_curChapter; // 아이템에서 사용하는 챕터는 1부터 시작이기 때문.

            // Rows and friend progress are built on the first successful reply only. Later replies
            // just refresh the existing rows.
            if (!m_missionListInit)
            {
                this.InitMissionList(12);
                m_missionProgress.UpdateFromFriendsManager(imgDownLoader.Length);
                m_missionListInit = true;
            }

            // Rows are filled before the panel transition starts. OnPopupTransitionEnd then
            // advances the tutorial access steps once the transition ends.
            RefreshData();

            this.m_mainPanel.AddTempTransitionDelegate(this.OnPopupTransitionEnd);


            UIPanelManager upms = UIPanelManager.instance;
            upms.BringIn(this.m_mainPanel);
            gameUIManager.activePanel = this;

            m_backPanel.BringIn();
            {
                // External panel
                GameUIManager ugmm = SystemManager.Instance.sceneMain.GameUIMgr;
                // Paired with SetInvisiblePanelForMenu(true, this) in OnCloseBtn.
                ugmm.SetInvisiblePanelForMenu(false, this);
            }
            this.EndQueryState();
        }
    }

    /// <summary>
    /// Sends the redraw to the mode currently stored in the static ExpeditionMode.
    /// </summary>
    private void RefreshData()
    {
        if (!ExpeditionMode)
        {
            this.RefreshMissionData();
        }
        else
        {
            this.RefreshExpeditionData();
        }
    }

    /// <summary>
    /// Redraws the mission tab for m_curChapter. It clears the selection and friend portraits,
    /// fills the rows and their "new" marks, preselects the saved stage, then repositions the
    /// shared widgets and loads the chapter background.
    /// </summary>
    private void RefreshMissionData()
    {
        ExpeditionMode = false;

        ClearFriendMissionProgress();

        m_DescTbl.ResetDescription();

        // 선택 된 정보 초기화
        m_Selected = null;

        if (m_curChapter == -1)
        {
            // An index of -1 is forced to 0 with a warning, so the lookups below ask for chapter
            // 1.
            DebugUtil.Warning("m_curChapter is -1 !!! set to 0 to prevent error but you should check this");
            m_curChapter = 0;
        }

        // prev chapter;
        string query = "SELECT * FROM ChapterNameTBL where Chapter = " + (m_curChapter + 1).ToString();
        // m_ChapterTbl filled here is also read by LoadMissionBackgroundImage at the end of this
        // method.
        DefaultDBAccessor.Instance.BasicQuery(query, this.m_ChapterTbl);

        ChapterData currentChapter = null;
        // The lookup uses the 1-based chapter id. A failure is only logged.
        if (!m_missionData.GetChapter(m_curChapter + 1, out currentChapter))
        {
            DebugUtil.Error("MissionListPanelController:RefreshData key = " + m_curChapter.ToString());
        }

        // 2014.02.10 신규 확장 미션 처리
        LocalUserInfoSystem lsm = SystemManager.Instance.localUserInfo;
        LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
        // Highest mission code started, stored in RecvMissionStart. Open rows with a larger code
        // get the "new" mark.
        int i_lastPlayedMissionCode = localInfo.mission_new_played;

        ui_stringTbl srTbl = DefaultDBAccessor.Instance.UIStringTable;
        // UI string 3203 is a format string; row i gets it formatted with its stage number i + 1.
        string descForm = srTbl.GetPreloadedRow(3203).text;

        // Rows are matched to stages by position: row i shows stage i + 1.
        int stageCount = currentChapter.Count;
        int openedStageCount = 0;
        for (int i = 0; i < m_missionInfos.Length; ++i)
        {
            // Rows beyond the chapter's stage count are hidden, as the expedition slots are.
            m_missionInfos[i].gameObject.SetActive(i < stageCount);
            if (i >= stageCount)
                continue;

            RecvMissionListData stageData = currentChapter.GetMission(i + 1).Data;
            MissionInfo stageInfo = m_missionInfos[i];
            stageInfo.SetMissionListCtrler(this);

            stageInfo.Reset(stageData);

            stageInfo.Text = m_DescTbl.GetPreloadedRow(stageData.code).stagename;

            stageInfo.SubDesc = string.Format(descForm, i + 1);

            // For example, with mission_new_played at 105, an Open stage with code 106 is marked
            // and one with code 104 is not.
            stageInfo.NewMark = ((stageData.state == StageMissionState.Open) && (stageData.code > i_lastPlayedMissionCode));


            // Counts every stage that is not Lock. This count bounds which saved stage can be
            // preselected below.
            if (stageData.state != StageMissionState.Lock)
            {
                ++openedStageCount;
            }
        }

        // 선택할 미션 번호 설정.
        int missionNum = localInfo.select_stage - 1; // return select mission number. if NOT set number, return -1;
        // The saved stage is 1-based, and unset means 0, which gives -1 here. A stage beyond the
        // opened count falls back to the first item. A -1 also falls back to the first item.
        if (missionNum < 0 || missionNum >= openedStageCount)
        {
            // For example, a saved stage 4 with only 3 opened stages gives missionNum 3, which is
            // not below 3, so row 0 is picked.
            missionNum = 0;
        }

        // When no stage is open, nothing is selected, m_Selected stays null, and the start button
        // does nothing.
        if (openedStageCount != 0)
        {
            m_missionInfos[missionNum].OnCorver();
            // Scrolls the preselected row into view as well. RefreshExpeditionData does not
            // scroll, because its slots are fixed.
            m_missionList.ScrollToItem(missionNum, 0.5f);
        }

        // Refreshed in both modes, because the expedition tab icon stays visible from the mission
        // tab.
        UpdateNewExpeditionMark();

        // The drop icon list and the chapter selector sit at different places on the two pages.
        m_itemList.position = m_itemListMissionPos.position;
        m_chapterSelectGroup.position = m_chapterSelectMissionPos.position;

        LoadMissionBackgroundImage();
    }

    /// <summary>
    /// Same pattern as RefreshMissionData with these differences: slots are fixed, only Cleared
    /// stages are counted for preselection, the cost label is set, and friend portraits, scrolling
    /// and the background load are left out.
    /// </summary>
    private void RefreshExpeditionData()
    {
        ExpeditionMode = true;

        m_DescTbl.ResetDescription();

        // prev chapter;
        string query = "SELECT * FROM ChapterNameTBL where Chapter = " + (m_curChapter + 1).ToString();
        DefaultDBAccessor.Instance.BasicQuery(query, this.m_ChapterTbl);

        ChapterData currentChapter = null;
        if (!m_missionData.GetChapter(m_curChapter + 1, out currentChapter))
        {
            DebugUtil.Log("MissionListPanelController:RefreshData key = " + m_curChapter.ToString());
        }

        // The chapter is looked up the same way as in RefreshMissionData. Failure is only logged
        // here.
        int stageCount = currentChapter.Count;
        int openedStageCount = 0;

        for (int i = 0; i < m_expeditionInfos.Length; ++i)
        {
            if (i >= stageCount)
            {
                m_expeditionInfos[i].gameObject.SetActive(false);
                continue;
            }

            RecvMissionListData stageData = currentChapter.GetMission(i + 1).Data;

            m_expeditionInfos[i].gameObject.SetActive(true);

            m_expeditionInfos[i].Reset(stageData);

            // Only Cleared stages count. The expedition for a stage is usable once that stage is
            // cleared, which matches the Cleared check in OnSelect.
            if (stageData.state == StageMissionState.Cleared)
            {
                ++openedStageCount;
            }
        }

        // 선택 된 정보 초기화
        m_Selected = null;

        // 선택할 미션 번호 설정.
        SystemManager sm = SystemManager.Instance;
        LocalUserInfoSystem lsm = sm.localUserInfo;
        LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
        // select_exstage is 1-based. An unset value gives -1, which falls back to slot 0 below.
        int missionNum = localInfo.select_exstage - 1; // return select mission number. if NOT set number, return -1;

        if (missionNum < 0 || missionNum >= openedStageCount)
        {
            missionNum = 0;
        }

        // With no cleared stage, nothing is preselected and m_Selected stays null.
        if (openedStageCount != 0)
        {
            m_expeditionInfos[missionNum].OnCorver();
        }

        UpdateNewExpeditionMark();

        // Shows the ticket cost with an "x" in front, for example "x5" for a cost of 5.
        m_expeditionCost.Text = "x" + SystemConstants.Cost.expeditionTicket;

        m_itemList.position = m_itemListExpeditionPos.position;
        m_chapterSelectGroup.position = m_chapterSelectExpeditionPos.position;
    }

    // 현재 챕터의 배경이미지를 로드한다.
    void LoadMissionBackgroundImage()
    {
        // Reads the background path from the chapter name row filled by the query in
        // RefreshMissionData, then loads the texture through FileSystemUtil. The target sprite is
        // passed as the callback's load value.
        ChapterNameTbl tbl = this.m_ChapterTbl;
        string path = tbl.GetPreloadedRow(m_curChapter + 1).bgImagePath;
        FileSystemUtil fs = FileSystemUtil.Instance;
        fs.CoInstanceLoadTexture(path, OnBgImageLoaded, m_missionBackground, true);
    }

    void OnBgImageLoaded(Texture returnTexture, object loadval)
    {
        // The load value is always the m_missionBackground sprite passed by
        // LoadMissionBackgroundImage.
        SimpleSprite tartget = (SimpleSprite)loadval;
        tartget.SetTexture((Texture2D)returnTexture);

        int width = returnTexture.width;
        int height = returnTexture.height;
        // Maps the whole texture onto the sprite. A 1024×512 texture, for example, gets lower-left
        // pixel (0, 511) and pixel size 1024×512.
        tartget.SetLowerLeftPixel(0, (height - 1));
        tartget.SetPixelDimensions(width, height);
        tartget.UpdateUVs();
    }

    #region Request mission start

    /// <summary>
    /// 미션(스테이지) 시작 요청 (친구 id 를 붙여줌)
    /// </summary>
    /// <param name="friend_cIdx"> 친구 캐릭터</param>
    public void DoRequestMissionStart(int friend_cIdx, int missionCodeOverride = -1)
    {
        // Sends a mission start request carrying the friend character index. The start button is
        // disabled up front; in this code only RecvMissionStart's empty-reply path and OnSelect
        // enable it again.
        if (IsOkToRequest)
        {
            m_missionStartBtn.controlIsEnabled = false;

            SystemManager sm = SystemManager.Instance;
            PacketDef pd = null;
            if (sm.networkSRMgr.GetPacket(Packet_id.MissonStart, out pd))
            {
                // 선택된 미션의 번호 저장 & 게임씬 이동 처리에 이용.
                if (missionCodeOverride == -1)
                {
                    // With no override, m_Selected must be set, because its data supplies code,
                    // chapter and stage.
                    RecvMissionListData selectInfo = m_Selected.Data;
                    m_reqMissionCode = selectInfo.code;
                    m_reqChapterNum = selectInfo.chapter;
                    m_reqStageNum = selectInfo.stage;
                }
                else
                {
                    // The override code holds chapter and stage in one number. For example, 203
                    // gives chapter 2 and stage 3 through / 100 and % 100.
                    m_reqMissionCode = missionCodeOverride;
                    m_reqChapterNum = missionCodeOverride / 100;
                    m_reqStageNum = missionCodeOverride % 100;
                }

                // Mission codes 101 to 103 send funnel codes 7, 12 and 16 at this step, different
                // from the ones sent by the Next button.
                SendFunnelCodeByCurrentMission(m_reqMissionCode);


                ReqMissionStartData sendData;
                sendData.mCode = m_reqMissionCode;

                // Stored in the friends manager as well, because RecvMissionStart reads
                // selectFriend_cIdx back when it records a recent friend.
                sm.userInfo.charInfoSystem.friendsManager.selectFriend_cIdx = friend_cIdx;

                sendData.friend_cIdx = friend_cIdx;

                // Always false before the request. It only changes which popup a -2 result shows.
                m_portalCheck = false;

                // Ended by EndQueryState at the top of RecvMissionStart.
                BeginQueryState(true);

                ((MissionStartSR)pd).RequestMissionStart(new RecvCallBack(this.RecvMissionStart), sendData);
            }
        }
    }

    private static void SendFunnelCodeByCurrentMission(int missionCode)
    {
        int code = -1;

        switch (missionCode)
        {
            case 101:
                code = 7;
                break;
            case 102:
                code = 12;
                break;
            case 103:
                code = 16;
                break;
        }

        if (code != -1)
        {
            SystemUtil.SendFunnelCode(code);
        }
    }

    /// <summary>
    /// Handles the start reply. On success it copies level, exp, stamina, skills and the chosen
    /// friend's data from the first reply entry, saves progress, and moves to the mission scene
    /// named by MakeNextSceneName. Each nonzero result maps to a popup.
    /// </summary>
    public void RecvMissionStart(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            // The query state ends before the result is checked, so it ends for every reply that
            // gets past IsOkToReceiveData.
            this.EndQueryState();

            if (resultCode == 0)
            {
                base.ClearMainCameraCullingState();

                RecvMissionStartData[] recvList = (RecvMissionStartData[])recvData;
                // An empty reply enables the start button again and stops; the scene does not
                // change.
                if (recvList == null || recvList.Length == 0)
                {
                    DebugUtil.Log("//// MissionListPanelController:RecvMissionStart count = " + (recvList == null ? 0 : recvList.Length) + "  //////");
                    m_missionStartBtn.controlIsEnabled = true;
                    return;
                }

                SystemManager sm = SystemManager.Instance;
                // 로그 인덱스 저장.
                UserInfoSystem uis = sm.userInfo;
                // Only the first entry of the reply is used for the hero and the friend.
                uis.Hero_logIdx = recvList[0].logIdx;
                PcInfo pcInfo = (PcInfo)sm.characterSceneMain.mainPC;

                PcParameter para = (PcParameter)pcInfo.parameter;

                pcInfo.Level = recvList[0].level;
                para.exp = recvList[0].exp;
                para.stamina = recvList[0].stamina;
                para.MaxStamina = recvList[0].staminaMax;

                uis.WriteSelectedChar(pcInfo);

                /// ----------------------- 원래 CharInfoSystem 에 있던 함수를 구현 ---------------
                PacketDef packetDef = null;
                // The packet is fetched again only to reach its parsing helpers. If it is missing,
                // the method logs and returns before the scene change.
                if (!sm.networkSRMgr.GetPacket(Packet_id.MissonStart, out packetDef))
                {
                    DebugUtil.Error("MissionListPanelController:RecvMissionStart error!");
                    return;
                }
                RecvSkillInfoData[] skillList = ((MissionStartSR)packetDef).ParseSkillList(recvList[0].skillInfo);
                CharInfoSystem cis = uis.charInfoSystem;
                cis.skillInfoSystem.OnSkillDataReceive(skillList);

                // friend 정보 갱신
                RecvSkillInfoData[] fSkillList = ((MissionStartSR)packetDef).ParseSkillList(recvList[0].fSkillInfo);
                // Friend skills and equipment come packed in the reply and are parsed by the same
                // packet before they are handed to FriendsManager.
                FriendItemData[] fEquipList = ((MissionStartSR)packetDef).ParseEquipList(recvList[0].fEquipInfo);

                FriendsManager fm = cis.friendsManager;

                fm.SetSelectedFriend(recvList[0], fSkillList, fEquipList);

                /// ---------------------------------------------------------------

                // xml id에 맞게 chapter 정보 보정
                int r_chapterNum = m_reqChapterNum;
                // Chapters 1 and 2 are swapped only for the scene name. For example, a request for
                // chapter 1 stage 5 loads scene "205", while SceneController still receives
                // chapter 1 and stage 5.
                int r_stageNum = m_reqStageNum;

                switch (r_chapterNum)
                {
                    case 1:
                        r_chapterNum = 2;
                        break;
                    case 2:
                        r_chapterNum = 1;
                        break;

                    default:
                        break;
                }

                SceneController.Instance.nextSceneName = this.MakeNextSceneName(r_chapterNum, r_stageNum);

                SceneController sc = SceneController.Instance;
                {
                    // Receives the unswapped request values, as sent to the server.
                    sc.m_select_mCode = m_reqMissionCode;
                    sc.m_selectChapter = m_reqChapterNum;
                    sc.m_selectStage = m_reqStageNum;
                }

                // 신규 확장 미션을 저장
                LocalUserInfoSystem luis = sm.localUserInfo;
                LocalCharacterInfo localInfo = luis.CurrentCharInfo;
                // Raises mission_new_played only for stages below 13 in chapters below 100, and
                // only upward. For example, starting 305 with 210 stored saves 305, and starting
                // 105 afterwards leaves it at 305.
                if (m_reqStageNum < 13 && m_reqChapterNum < 100 && localInfo.mission_new_played < m_reqMissionCode)
                {
                    localInfo.mission_new_played = m_reqMissionCode;
                }

                // A friend index of 0 or less is not added to the recent friends.
                if (fm.selectFriend_cIdx > 0)
                {
                    luis.AddRecentFriend(fm.selectFriend_cIdx);
                }
                // Saved before the scene change so the new mark and the recent friend persist.
                luis.Save();

                // 게임씬 이동 처리.
                this.BeginQueryState(false);

                // BeginQueryState(false) just before this keeps the panel from taking further
                // requests while the scene loads.
                sc.GotoScene(SCENE_ID.Mission);
            }
            else
            {
                MessageController mc = GlobalUIManager.instance.MessageBox;
                // Results -1, -11 and -12 show fixed message popups. -2 shows the stamina or
                // ticket charge prompt, depending on m_portalCheck. Any other code goes to the
                // global error popup.
                switch (resultCode)
                {
                    case -1:
                        mc.Popup(2103, MSG_BTN_STYLE.OK);
                        break;
                    case -2:
                        if (!m_portalCheck)
                        {
                            mc.Popup(2101, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { GlobalUIManager.instance.ChargePanel.PopupStamina, null });
                        }
                        else
                        {
                            mc.Popup(2106, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { GlobalUIManager.instance.ChargePanel.PopupTicket, null });
                        }
                        break;
                    case -11:
                        mc.Popup(2104, MSG_BTN_STYLE.OK);
                        break;
                    case -12:
                        mc.Popup(2105, MSG_BTN_STYLE.OK);
                        break;
                    default:
                        mc.PopupGlobalError(resultCode, true);
                        break;
                }
            }
        }
    }
    #endregion // Request mission start

    #region 원정

    /// <summary>
    /// 원정 요청.
    /// </summary>
    private void DoRequestExpedition()
    {
        // Sends only when the base panel allows a request, a slot is selected and the SearchEnd
        // packet exists. The selected code is stored in m_lastExCode first so the reply can
        // compare it with saved progress.
        PacketDef pd = null;

        bool isSelected = this.m_Selected != null;

        bool isFound = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.SearchEnd, out pd);

        bool isOk = this.IsOkToRequest && isSelected && isFound;

        if (isOk)
        {
            this.BeginQueryState(true);
            //////// 원정대 - 마지막 시작 원정대 코드 저장
            m_lastExCode = this.m_Selected.Data.code;

            ((SearchEndSR)pd).RequestSearch(new RecvCallBack(this.ReceiveExpedition), m_lastExCode);
        }
    }

    /// <summary>
    /// Handles the expedition result. On success it may flag a level-up, raises ex_new_played,
    /// refreshes the "new" marks, and opens the expedition panel for the selected slot. On failure
    /// it shows a popup.
    /// </summary>
    private void ReceiveExpedition(object recvData, int resultCode)
    {
        if (this.IsOkToReceiveData)
        {
            this.EndQueryState();

            if (resultCode == 0)
            {
                SearchEndData exEndResult = (SearchEndData)recvData;

                SystemManager sm = SystemManager.Instance;
                UserInfoSystem uis = sm.userInfo;

                PcInfo pcInfo = uis.user;
                RecvSearchEndData result = exEndResult.result;
                // A level-up is recorded only when the server error number is 0 or -300 and
                // isLevel is set. The effect plays later, in OnEndTransition.
                if (result.ErrorNumber == 0 || result.ErrorNumber == -300)
                {
                    /// 레벨업 체크
                    if (result.isLevel)
                    {
                        DebugUtil.Log(string.Format("MissionListPanel levelup - pcInfo.Level : {0}, result.cLevel : {1}", pcInfo.Level, result.cLevel));
                        this.m_levelUp = true;
                    }
                }

                LocalUserInfoSystem lsm = sm.localUserInfo;
                LocalCharacterInfo localInfo = lsm.CurrentCharInfo;

                int i_lastExCode = localInfo.ex_new_played;
                // ex_new_played only moves upward, and it is saved only when it changes.
                if (i_lastExCode < m_lastExCode)
                {
                    localInfo.ex_new_played = m_lastExCode;
                    lsm.Save();
                }

                UpdateNewExpeditionMark();

                // Reads chapter and stage from m_Selected, so the selection must still be the slot
                // that was requested.
                RecvMissionListData selInfo = m_Selected.Data;
                int r_chapterNum = selInfo.chapter;
                int r_stageNum = selInfo.stage;
                this.m_expeditionPanel.Popup(r_chapterNum, r_stageNum, exEndResult);
            }
            else
            {
                GlobalUIManager gui = GlobalUIManager.instance;
                MessageController msgCtrl = gui.MessageBox;

                switch (resultCode)
                {
                    // -2 shows the same ticket charge prompt that OnExpeditionStartBtn shows
                    // before sending.
                    case -2:
                        msgCtrl.Popup(2002, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[] { gui.ChargePanel.PopupTicket, null });
                        break;
                    default:
                        msgCtrl.PopupGlobalError(resultCode, true);
                        break;
                }

                DebugUtil.Warning("Search error - resultCode : " + resultCode);
            }
        }
    }
    #endregion // endof Expedition

    /// <summary>
    /// 원정대 NewIcon 갱신
    /// </summary>
    public void UpdateNewExpeditionMark()
    {
        // 현재 진행 가능한 최대 원정대 번호 획득
        SystemManager sm = SystemManager.Instance;
        // Finds the last chapter whose first stage is not Lock, scanning from 1 and stopping at
        // the first locked chapter. It then takes the last consecutively Cleared stage of that
        // chapter and compares its code with ex_new_played to place both "new" icons on layer 11
        // or 31.
        LocalUserInfoSystem lsm = sm.localUserInfo;
        LocalCharacterInfo localInfo = lsm.CurrentCharInfo;
        int i_lastExCode = localInfo.ex_new_played;
        ChapterData targetChapter = null;

        // 원정대1 에서 ,계속 확인
        for (int i = 1; i <= m_maxChapter; ++i)
        {
            ChapterData chapter;
            m_missionData.GetChapter(i, out chapter);

            // A chapter counts as reachable when its stage 1 is not Lock. The scan stops at the
            // first chapter that fails this.
            if (chapter.GetMission(1).Data.state == StageMissionState.Lock)
            {
                break;
            }

            targetChapter = chapter;
        }

        // If stage 1 of the target chapter is not Cleared, this default instance is used for the
        // comparison below.
        RecvMissionListData maxOpendData = new RecvMissionListData();
        // Stops at the first missing stage or the first stage not yet Cleared. For example, states
        // Cleared, Cleared, Open give stage 2's data.
        for (int i = targetChapter.Count, loc = 0; loc < i; ++loc)
        {
            StageData stageData = targetChapter.GetMission(loc + 1);
            if (stageData == null || stageData.Data.state < StageMissionState.Cleared)
            {
                break;
            }
            maxOpendData = stageData.Data;
        }

        // i_lastExCode 가 로컬에 저장된 마지막 원정대 미션 번호 maxOpendData.code 는 현재 클리어 한 스테이지 중 최대
        int tabLayerId, selectLayerId;
        // For example, with ex_new_played at 203 and the highest cleared code at 205, the tab icon
        // goes to layer 11. Equal or lower codes put both icons on 31.
        if (i_lastExCode < maxOpendData.code)
        {
            tabLayerId = 11;
            // The select icon is placed only when that stage is in the chapter being shown and the
            // expedition tab is active. It goes over slot stage - 1 plus the offset.
            if (maxOpendData.chapter == (m_curChapter + 1) && ExpeditionMode)
            {
                selectLayerId = 11;

                Transform selIconTrans = m_exSelectNewIcon.transform;
                Vector3 pos = selIconTrans.position;
                Vector3 targetPos = m_expeditionInfos[maxOpendData.stage - 1].transform.position;
                pos.x = targetPos.x + m_exSelectNewIconOffset.x;
                pos.y = targetPos.y + m_exSelectNewIconOffset.y;

                selIconTrans.position = pos;
            }
            else
            {
                selectLayerId = 31;
            }
        }
        else
        {
            tabLayerId = 31;
            selectLayerId = 31;
        }

        // Only the layers change here; the icons stay active.
        m_exTabNewIcon.gameObject.layer = tabLayerId;
        m_exSelectNewIcon.gameObject.layer = selectLayerId;
    }

    #region Contoller Method

    /// <summary>
    /// Call from info item
    /// </summary>
    public void OnSelect(MissionInfo info)
    {
        // Called by a row when tapped. Tutorial select steps advance even if the row is already
        // selected or disabled. A new enabled row then replaces the selection and loads its
        // details for the current mode.
        if (UILocked)
        {
            return;
        }

        TutorialManager tutoMgr = SystemManager.Instance.tutorialManager;
        if (tutoMgr.InTutorialMode)
        {
            switch (tutoMgr.UserDefinedChunkID)
            {
                // 미션선택1
                case "2-MissionList":
                // 원정대선택
                case "7-Select":
                // 미션선택2
                case "4-MissionSelect":
                // 미션선택3
                case "6-MissionSelect":
                    tutoMgr.NextState();
                    break;
            }
        }

        // 선택, 해지를 구분해 준다.
        if (m_Selected == info)
        {
            // Tapping the selected row again changes nothing, so a selection cannot be cleared
            // from here.
            return;
        }

        // 미션 정보 선택
        bool isEnabled = (ExpeditionMode) ? info.ExpeditionEnabled : info.MissionEnabled;
        // A disabled row leaves the current selection and both buttons as they were.
        if (isEnabled)
        {
            if (m_Selected != null)
            {
                m_Selected.DoSelect(false);
            }
            m_Selected = info;
            m_Selected.DoSelect(true);

            int i_chapter = m_Selected.Data.chapter;
            int i_stage = m_Selected.Data.stage;
            int i_code = m_Selected.Data.code;

            // Both modes read the same drop info by chapter and stage, but use different lists
            // from it.
            MissionDropInfo dropInfo = m_missionDropInfoTbl.GetDropInfo(i_chapter, i_stage);

            if (!ExpeditionMode)
            {
                // 텍스트 쿼리
                string query = "SELECT * FROM MissionDescTBL "
                                + "where ("
                                + "Chapter = " + i_chapter + " and "
                                + "Stage = " + i_stage
                                + ")";
                // Fills m_DescTbl with the description of the stage. The refresh methods clear it
                // with ResetDescription.
                DefaultDBAccessor.Instance.BasicQuery(query, this.m_DescTbl);

                // 선택된 미션이 클리어 되지 않았으면 실행 막기.
                bool new_state = m_Selected.Data.state >= StageMissionState.Open;
                // Missions need state Open or later.
                m_missionStartBtn.controlIsEnabled = new_state;

                this.ShowFriendMissionProgress(i_code);

                this.ShowExpeditionitemList(dropInfo.missionDrop);
            }
            else
            {
                // 선택된 원정대 미션이 클리어 되지 않았으면 실행 막기.
                bool new_state = m_Selected.Data.state >= StageMissionState.Cleared;
                // Expeditions need the stage Cleared, a stricter check than the mission button's.
                m_expeditionStartBtn.controlIsEnabled = new_state;

                this.ShowExpeditionitemList(dropInfo.expeditionDrop);
            }
        }
    }

    #endregion

    #region Expedition Drop Icons

    /// <summary>
    /// Detaches and destroys every spawned drop icon, then clears its slot so a later clear skips
    /// it.
    /// </summary>
    void ClearExpeditionItemList()
    {
        for (int i = 0, count = m_itemIconHolder.Length; i < count; ++i)
        {
            GameObject item = m_itemIcons[i];
            if (item != null)
            {
                // Detached first because Destroy is carried out at the end of the frame. Until
                // then the old icon would still sit under the holder.
                item.transform.parent = null;
                Destroy(item.gameObject);
                m_itemIcons[i] = null;
            }
        }
    }

    /// <summary>
    /// Replaces the icons with one per code, up to the holder count. For example, 7 codes and 5
    /// holders give 5 icons. The full code array is kept for the tooltip handlers.
    /// </summary>
    void ShowExpeditionitemList(int[] code)
    {
        this.ClearExpeditionItemList();
        int maxCount = m_itemIconHolder.Length;
        for (int i = 0, count = code.Length; ((i < count) && (i < maxCount)); ++i)
        {
            // LoadItemIcon returns null when the prefab fails to load.
            GameObject itemIcon = this.LoadItemIcon(code[i]);
            Transform iconTransform = itemIcon.transform;
            iconTransform.parent = m_itemIconHolder[i].transform;

            // Centers the icon on its holder.
            iconTransform.localPosition = Vector3.zero;

            m_itemIcons[i] = itemIcon;
        }

        m_lastItemCodeList = code;
    }

    /// <summary>
    /// Builds the icon prefab path from the item table entry and loads it. In package mode the
    /// "Assets/Resources/" prefix is stripped. A failed load is logged and null is returned;
    /// otherwise an instance is returned.
    /// </summary>
    GameObject LoadItemIcon(int code)
    {
        SystemManager sm = SystemManager.Instance;
        ItemTableXmlLoader iTbl = sm.itemTbl;
        string path = iTbl.GetItem((uint)code).m_iconDataPath;

        path = (FileSystemUtil.itemIconPath + path);
        GameObject itemBase = null; 

        BundleLoadSystem bls = sm.bundleLoadSystem;
        if (bls.packageMode)
        {
            path = path.Replace("Assets/Resources/", string.Empty);
            itemBase = (GameObject)FileSystemUtil.Load(path);
        }
        else
        {
            itemBase = (GameObject)FileSystemUtil.Load(path);
        }

        if (itemBase == null)
        {
            DebugUtil.Error("error path = " + path);
            return null;
        }

        GameObject itemIcon = (GameObject)GameObject.Instantiate(itemBase);
        itemBase = null;
        // In package mode the material's shader is looked up again by name with Shader.Find, if
        // the icon has a renderer and a shared material.
        if (bls.packageMode && itemIcon.renderer && itemIcon.renderer.sharedMaterial)
        {
            // 에셋번들 로드 시 shader 리로딩
            itemIcon.renderer.sharedMaterial.shader = Shader.Find(itemIcon.renderer.sharedMaterial.shader.name);
        }

        return itemIcon;
    }
    #endregion // Expedition Drop Icons

    #region Network

    #region Friend Mission Progress

    void ClearFriendMissionProgress()
    {
        // Restores the default picture and puts every portrait slot on the Invisible layer.
        // ShowFriendMissionProgress moves the slots it uses back to UI.
        int progressCount = imgDownLoader.Length;
        for (int i = 0; i < progressCount; ++i)
        {
            m_kakaoImgDownLoaderAlt[i].SetDefaultPicture();
            SystemUtil.SetLayerRecursively(imgDownLoader[i], TagLayerID.Invisible);
        }
    }

    void ShowFriendMissionProgress(int mcode)
    {
        // Clears every slot first, so slots not used for this mission stay hidden.
        ClearFriendMissionProgress();

        // Set
        UserFriendList[] buddys = this.m_missionProgress.GetUserList(mcode);

        // Slot i shows friend i. The list for a mission must not hold more friends than there are
        // portrait slots and name labels.
        for (int i = 0, count = buddys.Length; i < count; ++i)
        {
            SystemUtil.SetLayerRecursively(imgDownLoader[i], TagLayerID.UI);

            UserFriendList buddy = buddys[i];

            // For AccountType.Kakao the portrait is applied from FacebookID. Other accounts need a
            // non-empty imageURL.
            if (buddy.accountType == AccountType.Kakao)
            {
                imgDownLoader[i].ApplyPortrait(buddy.FacebookID);
            }
            else
            {
                if (!string.IsNullOrEmpty(buddy.imageURL))
                {
                    // Uses FacebookID as the portrait id when it is nonzero and falls back to
                    // uIdx.
                    long imageuid = (buddy.FacebookID != 0) ? buddy.FacebookID : buddy.uIdx;
                    imgDownLoader[i].portraitID = imageuid;
                    if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                    {
                        imgDownLoader[i].ApplyPortrait(buddy.imageURL);
                    }
                }
            }

            m_friendNames[i].Text = buddy.UserNickname;
            // The scale is reset before measuring, so a label shrunk for an earlier friend is
            // measured at full size.
            m_friendNames[i].transform.localScale = new Vector3(1f, 1f, 1f);
            // Names wider than 10 pixels are passed to ReduceText with that width and 3f.
            if (m_friendNames[i].PixelSize.x > 10f)
            {
                SystemUtil.ReduceText(m_friendNames[i], m_friendNames[i].PixelSize.x, 3f);
            }
        }
    }

    #endregion // Friend Mission Progress

    #region Access

    /// <summary>
    /// Added as a one-time transition delegate when the panel opens. It advances the four tutorial
    /// access steps once the open transition ends.
    /// </summary>
    void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        TutorialManager tutoMgr = SystemManager.Instance.tutorialManager;
        if (tutoMgr.InTutorialMode)
        {
            switch (tutoMgr.UserDefinedChunkID)
            {
                // 미션리스트접근1
                case "2-Access":
                // 미션리스트접근2
                case "4-Access":
                // 미션리스트접근3
                case "6-Access":
                // 미션리스트접근4
                case "7-Access":
                    tutoMgr.NextState();
                    break;
            }
        }
    }

    #endregion // Access

    #endregion // New Network

    #region Tutorial

    /// <summary>
    /// Reacts to tutorial chunks entered while this panel exists. It scrolls to the row the step
    /// points at and blocks all input except that button; the row steps are blocked after a
    /// one-frame delay.
    /// </summary>
    public override void OnTutorialNotify(TutorialNotifyInfo info)
    {
        base.OnTutorialNotify(info);

        TutorialInputBlockController inputBlock = GlobalUIManager.instance.TutorialInputBlocker;

        if (info.Type == TutorialNotifyType.InChunk)
        {
            switch (info.UserDefinedChunkID)
            {
                // 미션리스트, 첫번째 미션 선택
                case "2-MissionList":
                    {
                        // Funnel code 5 is sent when the first mission list tutorial step begins.
                        SystemUtil.SendFunnelCode(5);

                        StartCoroutine(this.BlockAllOtherArea_Delayed(this.m_firstMissionBtn));
                    }
                    break;

                // 원정대선택
                case "7-Select":
                    {
                        m_missionList.ScrollToItem(0, 0f);
                        StartCoroutine(this.BlockAllOtherArea_Delayed(this.m_firstExpeditionBtn));
                    }
                    break;

                // 미션시작1
                case "2-MissionList-Next":
                // 미션시작2
                case "4-MissionList-Next":
                // 미션시작3
                case "6-MissionList-Next":
                    {
                        inputBlock.BlockAllOtherArea(m_missionStartBtn, InputBlockerArrowDirection.Down, true);
                    }
                    break;

                // 원정대 탭
                case "7-Tab":
                    {
                        inputBlock.BlockAllOtherArea(m_expeditionTab, InputBlockerArrowDirection.UpLeft, true);
                    }
                    break;

                // 원정시작
                case "7-Start":
                    {
                        inputBlock.BlockAllOtherArea(m_expeditionStartBtn, InputBlockerArrowDirection.Down, true);
                    }
                    break;

                // 미션리스트접근4
                case "7-Access":
                    {
                        // If the panel is already up, the step advances at once; otherwise
                        // OnPopupTransitionEnd advances it after the open transition.
                        if (PanelActivated)
                        {
                            SystemManager.Instance.tutorialManager.NextState();
                        }
                    }
                    break;

                // 미션선택2
                case "4-MissionSelect":
                    {
                        // Scrolls with 0f so the row is in place before the delayed blocker is
                        // placed around it.
                        m_missionList.ScrollToItem(1, 0f);
                        StartCoroutine(this.BlockAllOtherArea_Delayed(this.m_secondMissionBtn));
                    }
                    break;

                // 미션선택3
                case "6-MissionSelect":
                    {
                        m_missionList.ScrollToItem(2, 0f);
                        StartCoroutine(this.BlockAllOtherArea_Delayed(this.m_thirdMissionBtn));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Blocks all UI input until the end of the current frame, then blocks everything except btn.
    /// The delay gives the preceding scroll a frame to place the row.
    /// </summary>
    IEnumerator BlockAllOtherArea_Delayed(UIStateToggleBtn btn)
    {
        UIManager.instance.blockInput = true;
        yield return new WaitForEndOfFrame();
        UIManager.instance.blockInput = false;

        TutorialInputBlockController inputBlock = GlobalUIManager.instance.TutorialInputBlocker;
        inputBlock.BlockAllOtherArea(btn, InputBlockerArrowDirection.UpLeft, true);
    }

    #endregion // Tutorial

    #region Toggle
    public void OnPrevChapter()
    {
        // Moves back one chapter and stops at index 0, then redraws the current mode.
        if (!UILocked)
        {
            --m_curChapter;
            if (m_curChapter < 0)
            {
                m_curChapter = 0;
            }

            RefreshData();
        }
    }

    public void OnNextChapter()
    {
        // Moves forward one chapter and stops at m_maxChapter - 1. For example, with five chapters
        // the index stays at 4, which is chapter 5.
        if (!UILocked)
        {
            ++m_curChapter;
            if (m_curChapter >= m_maxChapter)
            {
                m_curChapter = m_maxChapter - 1;
            }

            RefreshData();
        }
    }

    public void OnMissionTab()
    {
        // When the UI is not locked, shows the mission background and redraws the mission tab.
        if (!UILocked)
        {
            m_backPanel.ShowMissionBack();

            RefreshMissionData();
        }
        else if (ExpeditionMode)
        {
            // 탭이 비활성 중 토글 클릭 시 리셋.
            m_pageManager.BringIn("ExpeditionPage");
            // While locked in expedition mode, a tap on the mission tab is undone: the expedition
            // page, background and tab toggle are restored.
            m_backPanel.ShowExpeditionBack();
            m_expeditionTab.Value = true;
        }
    }

    public void OnExpeditionTab()
    {
        // When the UI is not locked, switches to the expedition page and advances the "7-Tab"
        // tutorial step.
        if (!UILocked)
        {
            m_backPanel.ShowExpeditionBack();

            RefreshExpeditionData();

            TutorialManager tutoMgr = SystemManager.Instance.tutorialManager;
            if (tutoMgr.InTutorialMode)
            {
                switch (tutoMgr.UserDefinedChunkID)
                {
                    // 원정대탭
                    case "7-Tab":
                        tutoMgr.NextState();
                        break;
                }
            }
        }
        else if (!ExpeditionMode)
        {
            // 탭이 비활성 중 토글 클릭 시 리셋.
            m_pageManager.BringIn("MissionPage");
            // While locked in mission mode, a tap on the expedition tab is undone by restoring the
            // mission page and tab.
            m_backPanel.ShowMissionBack();
            m_missionTab.Value = true;
        }
    }

    // 닫기 버튼.
    public void OnCloseBtn()
    {
        // Closing is refused while the UI is locked or any tutorial is running.
        TutorialManager tutorial = SystemManager.Instance.tutorialManager;
        if (!UILocked && !tutorial.InTutorialMode)
        {
            // Restore camera
            this.EnableMainCamera();

            // Reverses the opening steps of RecvMissionListCB: the main camera, the panel stack,
            // the active panel, the back panel and the hidden menu panels.
            this.DeactivateAfterTransition();
            UIPanelManager upms = UIPanelManager.instance;
            upms.MoveBack();
            gameUIManager.activePanel = null;

            m_backPanel.Dismiss();
            {
                // External panel
                GameUIManager ugmm = SystemManager.Instance.sceneMain.GameUIMgr;
                ugmm.SetInvisiblePanelForMenu(true, this);
            }
            // Registered after the close starts, so any level-up effect plays once the panel is
            // gone.
            this.m_mainPanel.AddTempTransitionDelegate(this.OnEndTransition);
        }
    }

    void OnEndTransition(UIPanelBase panel, EZTransition transition)
    {
        // TownSceneMain에서 레벨업 이펙트 처리
        if (m_levelUp)
        {
            // Casts the scene main to TownSceneMain, and clears the flag so the effect plays once.
            TownSceneMain tsm = (TownSceneMain)SystemManager.Instance.sceneMain;
            tsm.ShowLevelUpEffect();
            m_levelUp = false;
        }
    }
    #endregion // Toggle

    #region Expedition Drop methods

    private void OnSelectExpeditionDropItem(int index)
    {
        // An index past the codes last shown does nothing.
        if (m_lastItemCodeList != null && m_lastItemCodeList.Length > index)
        {
            int code = m_lastItemCodeList[index];
            GlobalUIManager.instance.ItemToolTipPanel.Popup(code, GlobalItemToolTipController.Style.Basic);
        }
    }

    /// <summary>
    /// Icon buttons 1 to 5 map to indexes 0 to 4 of the last drop code list.
    /// </summary>
    void OnExpeditionDrop_1()
    {
        OnSelectExpeditionDropItem(0);
    }
    void OnExpeditionDrop_2()
    {
        OnSelectExpeditionDropItem(1);
    }
    void OnExpeditionDrop_3()
    {
        OnSelectExpeditionDropItem(2);
    }
    void OnExpeditionDrop_4()
    {
        OnSelectExpeditionDropItem(3);
    }
    void OnExpeditionDrop_5()
    {
        OnSelectExpeditionDropItem(4);
    }

    #endregion

    /// <summary>
    /// Chapters 100 and above load "07_BossEvent". Others give the chapter followed by a two-digit
    /// stage: chapter 2 with stage 5 gives "205", and stage 12 gives "212".
    /// </summary>
    private string MakeNextSceneName(int chapternum, int stagenum)
    {
        Debug.LogWarning("chapternum = " + chapternum + ", stagenum = " + stagenum);
        if (chapternum >= 100)
        {
            return "07_BossEvent";
        }
        else
        {
            return string.Format("{0}{1:D2}", chapternum, stagenum);
        }
    }
}
