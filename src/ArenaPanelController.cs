/*
 * Runs the arena screen: the ranking list, a countdown to the ranking reset, starting a match, and
 * sending or receiving tickets. Opening it runs a chain of requests: the ranking (skipped when a
 * static cache is valid), then the ticket-send check, then the shop list if it is not ready, and
 * it ends in ShowPanel. Each request is wrapped in BeginQueryState and EndQueryState, and each
 * reply handler returns early when IsOkToReceiveData is false. The ranking array, its reset time
 * and its receive time are static and shared by every instance. The paged list calls back
 * RefreshListPage to build each page and OnAfterRefresh to update the reward icon.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using midetorJson;

using WcfRestServiceJalvizo.Common;

public class ArenaPanelController : BaseNetworkPanel
{
    // constants
    private const int c_unlockLevel = 5;
    /// <summary>
    /// Seconds per minute, hour and day, used by UpdateRankingTime to split the remaining seconds
    /// into units.
    /// </summary>
    private const int c_secToMin = 60;
    private const int c_secToHour = 3600;
    private const int c_secToDay = 86400;

    // inspectors
    [SerializeField]
    private SpriteText m_rankingTime;
    [SerializeField]
    private PagedScrollList m_pagedList;
    [SerializeField]
    private UIRadioBtn m_friendRankingTab;
    [SerializeField]
    private UIRadioBtn m_globalRankingTab;
    [SerializeField]
    private UIStateToggleBtn m_newRewardIcon;
    [SerializeField]
    private string m_rankingListItemPath;
    [SerializeField]
    private string m_friendInviteItemPath;
    [SerializeField]
    private SpriteText m_ticketRechargeTime;
    [SerializeField]
    private UIStateToggleBtn m_key;
    [SerializeField]
    private RecommendItemGroup m_recommendGroup;
    [SerializeField]
    private UIStateToggleBtn m_arenaCost;
    [SerializeField]
    private SuggestReviewPanelController m_reviewPanel;
    [SerializeField]
    private ArenaRewardInfoPanelCtrler m_rewardInfoPanel;


    // variables
    private bool m_doNotDeactivate;
    /// <summary>
    /// Set true after a successful ranking reply and cleared by InvalidateCachedList or by an
    /// expired countdown; while true, Popup shows the panel without any network request.
    /// </summary>
    private static bool s_rankingCached = false;
    private static RankingData[] s_rankingData;
    /// <summary>
    /// Seconds left until the ranking reset, as the server reported it; with the receive time
    /// below, UpdateRankingTime derives the current remaining time.
    /// </summary>
    private static int s_rankingResetTime;
    private static int s_rankingDataRecvServerTime;
    /// <summary>
    /// Null until the first successful ranking reply.
    /// </summary>
    public static RankingData[] CachedRankingList {
        get {
            return s_rankingData;
        }
    }
    private ArenaRankingItem m_userItem;
    /// <summary>
    /// Position of the user's entry in s_rankingData, found in OnPopupTransitionEnd; it keeps its
    /// earlier value (0 at first) if the user is not in the array.
    /// </summary>
    private int m_userActualIndex;
    private int m_userIndex;
    private int m_userItemPage;
    private RankingData m_userRankingData;
    /// <summary>
    /// Row whose button was pressed last; the ticket send and receive handlers act on this row.
    /// </summary>
    private ArenaRankingItem m_lastEventItem;
    private string m_leftTimeFormat;
    private bool m_globalRanking;
    /// <summary>
    /// Guards GlobalRankingRefreshDelay so that only one delay runs at a time.
    /// </summary>
    private bool m_rankingRefreshDelayed;
    /// <summary>
    /// Global ranking fetched on each switch to the global tab; it is kept per instance and never
    /// cached statically.
    /// </summary>
    private RankingData[] m_globalRankingData;


    /// <summary>
    /// ShowPanel runs the review check only when both flags are true, and it clears
    /// s_needReviewCheck after one check.
    /// </summary>
    private static bool s_arenaPlayed;
    private static bool s_needReviewCheck;


    /// <summary>
    /// True while the item tooltip is open or the main panel is moving; button handlers return at
    /// once in that case.
    /// </summary>
    private bool UILocked { 
        get {
            return GlobalUIManager.instance.ItemToolTipPanel.PanelActivated || m_mainPanel.IsTransitioning;
        }
    }



    /// <summary>
    /// Hooks the paged list so that each page build calls RefreshListPage and then OnAfterRefresh.
    /// </summary>
    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        m_pagedList.SetRefreshUserListCB(RefreshListPage);
        m_pagedList.SetAfterRefreshCB(OnAfterRefresh);
    }

    private void LoadStrings() {
        // Format string filled later with four values: days, hours, minutes and seconds.
        m_leftTimeFormat = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4201).text;
    }


    public void Popup()
    {
        LoadStrings();
        // Without a cached ranking the panel is shown only at the end of the request chain; if the
        // request cannot be sent, nothing is shown.
        if (s_rankingCached == false) {
            PacketDef packet;
            if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaRanking, out packet))
            {
                BeginQueryState(true);
                ((ArenaRankingSR)packet).RequestArenaRanking(ResponseRankingList, false);
            }
        }
        else {
            ShowPanel();
        }
    }


    private void ResponseRankingList(object recvData, int resultCode)
    {
        if (!IsOkToReceiveData)
            return;

        EndQueryState();

        if (resultCode == (int)IRCS.NONE) {
            RecvRankingData recv = (RecvRankingData)recvData;

            // Replaces the static ranking with the parsed rank field of the reply.
            s_rankingData = midetorJSON.MapToObject<RankingData[]>(recv.rank);
            s_rankingCached = true;

            var serverTime = SystemManager.Instance.serverTime;
            // Example: leftTime 7200 received at server time T; at T+100 UpdateRankingTime shows
            // 7100 seconds left.
            s_rankingResetTime = recv.leftTime;
            s_rankingDataRecvServerTime = serverTime.CurrentServerTime;

            // Continues the chain; the panel is shown only after the ticket check and, if needed,
            // the shop list.
            DoRequestArenaTicketCheck();
        }
        else {
            DebugUtil.Warning("ResponseRankingList  recv error with code " + resultCode);
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
        }
    }


    void DoRequestArenaTicketCheck() {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaTicketCheck, out packet)) {
            BeginQueryState(true);
            ((ArenaTicketSendListSR)packet).RequestArenaTicketSendList(ResponseArenaTicketCheck);
        }
    }


    void ResponseArenaTicketCheck(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;
        EndQueryState();

        if (resultCode == (int)IRCS.NONE) {
            RecvArenaTicketSendInfo[] rankingList = (RecvArenaTicketSendInfo[])recvData;

            var systemMgr = SystemManager.Instance;
            FriendsManager friendsManager = systemMgr.userInfo.charInfoSystem.friendsManager;
            LocalUserInfoSystem lclUserInfo = systemMgr.localUserInfo;
            ServerTime serverTime = systemMgr.serverTime;

            // The reset test must run against the stored time before it is overwritten with the
            // current server time just after.
            if (DailyTicket.NeedToResetTicketList(lclUserInfo.Info.ticketListTime)) {
                lclUserInfo.ResetTicketList();
            }
            lclUserInfo.Info.ticketListTime = serverTime.CurrentServerTime;

            int count = rankingList.Length;
            // Adds each recipient the server reports, so the local list holds both locally saved
            // sends and sends reported by the server.
            for (int i = 0; i < count; ++i) {
                lclUserInfo.AddToTicketList(rankingList[i].toIdx);
            }

            var ticketList = lclUserInfo.ticketList;
            // Marks each friend in the local list as already sent a ticket; indexes with no
            // matching account are skipped.
            foreach (int uIdx in ticketList) {
                var friend = friendsManager.GetAccount(uIdx);
                if (friend == null) continue;
                friend.ArenaTicketSent = true;
            }

            lclUserInfo.Save();

            // The panel is shown only once the shop list is ready, loading it first if needed.
            if (SystemManager.Instance.shopItemList.isReady) {
                ShowPanel();
            }
            else {
                DoRequestShopList();
            }
        }
        else {
            DebugUtil.Warning("ResponseArenaTicketCheck  recv error with code " + resultCode);
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
        }
    }


    void DoRequestShopList() {
        if (IsOkToRequest) {
            BeginQueryState(true);
            SystemManager.Instance.shopItemList.DoRequestShopList(ResponseShopList);
        }
    }

    void ResponseShopList(int resultCode) {
        if (!IsOkToReceiveData)
            return;

        EndQueryState();
        if (resultCode == (int)IRCS.NONE) {
            ShowPanel();
        }
        else {
            DebugUtil.Warning("Cannot load shop list");
        }
    }


    void ShowPanel()
    {
        // Drops references to rows from the previous display before the list is rebuilt.
        ClearList();
        Activate();


        var systemMgr = SystemManager.Instance;



        // display ticket cost
        m_arenaCost.Text = "x" + SystemConstants.Cost.arenaTicket;

        // update ranking Reset time
        CancelInvoke();
        InvokeRepeating("UpdateRankingTime", 0f, 1f);
        

        m_recommendGroup.ShowRecommendedItems();

        m_doNotDeactivate = true;

        gameUIManager.activePanel = this;

        // The list is filled in OnPopupTransitionEnd, after the bring-in transition ends.
        m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
        UIPanelManager.instance.BringIn(m_mainPanel);

        gameUIManager.SetInvisiblePanelForMenu(false, this);

        var npcMgr = systemMgr.characterSceneMain.npcMgr;
        npcMgr.HideNameCards(true);

        // Runs the review popup at most once per CheckReiewPopup call, and only after a match has
        // been started.
        if (s_arenaPlayed && s_needReviewCheck) {
            s_needReviewCheck = false;
            m_reviewPanel.CheckAndPopup();
        }
    }

    void UpdateRankingTime() {
        int leftDay;
        int leftHour;
        int leftMin;
        int leftSec;

        int currentServerTime = SystemManager.Instance.serverTime.CurrentServerTime;
        // Seconds since the ranking was received, subtracted from the reset time reported then.
        int lastRecvTimeFromNow = currentServerTime - s_rankingDataRecvServerTime;

        int newLeftSec = s_rankingResetTime - lastRecvTimeFromNow;

        // 만료되면 재 요청
        if (newLeftSec < 0) {
            leftDay = 0;
            leftHour = 0;
            leftMin = 0;
            leftSec = 0;

            s_rankingCached = false;
        }
        else {
            // Example: 7100 gives 0 days, 1 hour (3500 left), 58 minutes (20 left), 20 seconds.
            int accum = newLeftSec;
            leftDay = accum / c_secToDay;
            accum %= c_secToDay;
            leftHour = accum / c_secToHour;
            accum %= c_secToHour;
            leftMin = accum / c_secToMin;
            accum %= c_secToMin;
            // accum is already below 60 here, so the modulo leaves it unchanged.
            leftSec = accum % c_secToMin;
        }

        m_rankingTime.Text = string.Format(m_leftTimeFormat, leftDay, leftHour, leftMin, leftSec);
    }

    private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        // Linear search for the user's own entry in the cached ranking.
        int totalCount = s_rankingData.Length;
        int userIdx = SystemManager.Instance.userInfo.uIdx;
        for (int i = 0; i < totalCount; ++i) {
            if (s_rankingData[i].uIdx == userIdx) {
                m_userActualIndex = i;
                break;
            }
        }

        m_userRankingData = s_rankingData[m_userActualIndex];
        // Converts the data index into a page number and an index within that page.
        m_pagedList.CalcUserIndexFromDataIndex(m_userActualIndex, out m_userItemPage, out m_userIndex);
        // Shows the data of the active tab from its first entry; this triggers RefreshListPage.
        if (m_globalRanking) {
            m_pagedList.SetupWithDataAndShowDataAtIndex(m_globalRankingData, 0);
        }
        else {
            m_pagedList.SetupWithDataAndShowDataAtIndex(s_rankingData, 0);
        }

    }


    void DoRequestGlobalRanking() {
        PacketDef packet;
        // Passing true asks for the global ranking; the reply goes to ReceiveGlobalRanking and
        // does not touch the static cache.
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaRanking, out packet)) {
            BeginQueryState(true);
            ((ArenaRankingSR)packet).RequestArenaRanking(ReceiveGlobalRanking, true);
        }
    }


    void ReceiveGlobalRanking(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;

        EndQueryState();

        // On failure the list is left unchanged and no popup is shown.
        if (resultCode == (int)IRCS.NONE) {
            RecvRankingData recv = (RecvRankingData)recvData;

            m_globalRankingData = midetorJSON.MapToObject<RankingData[]>(recv.rank);
            m_pagedList.SetupWithDataAndShowDataAtIndex(m_globalRankingData, 0);
        }
    }

    void ClearList() {
        m_userItem = null;
        m_lastEventItem = null;
        m_pagedList.ClearList();
    }




    /// <summary>
    /// Builds one page from the paged list's data. The user's own row is created first, then a row
    /// for each other entry, then an invite-friend item last. On the global tab the user's rank
    /// comes from listdata[0].myRank, so the page must hold at least one entry.
    /// </summary>
    private void RefreshListPage(object[] listdata)
    {
        // Passing false here, unlike the network requests, which pass true.
        BeginQueryState(false);

        SystemManager systemMgr = SystemManager.Instance;
        UserInfoSystem user = systemMgr.userInfo;
        FriendsManager friendsManager = user.charInfoSystem.friendsManager;


        UIListItemContainer item = null;
        ArenaRankingItem rankingItem = null;

        // user's own item
        m_userItem = null;
        RankingData data;
        GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_rankingListItemPath);

        if (m_globalRanking) {
            // Only the first entry's myRank is read; it gives the user's global position.
            RankingData info = (RankingData)listdata[0];
            int rank = info.myRank;

            // A rank of 0 or less means the user has no global position, and then no user row is
            // added. rank - 1 makes it zero-based: rank 1 gives index 0.
            if (rank > 0) {
                data = new RankingData();
                data.uIdx = user.uIdx;
                // Score comes from the user's entry in the friend ranking, while the name and
                // index come from the user info.
                data.score = m_userRankingData.score;
                data.name = user.accountName;


                item = m_pagedList.CreateUserItem(itemPrefab);
                m_userItem = item.GetComponent<ArenaRankingItem>();
                m_userItem.SetupData(data, true);
                m_userItem.SetItemIndex(rank - 1);
                m_userItem.ReceiveBtnClicked += OnReceiveTicketBtn;
            }
        }
        else {
            // On the friend tab the user row always uses the cached entry and its position in the
            // full array.
            data = m_userRankingData;
            item = m_pagedList.CreateUserItem(itemPrefab);
            m_userItem = item.GetComponent<ArenaRankingItem>();
            m_userItem.SetupData(data, false);
            m_userItem.SetItemIndex(m_userActualIndex);
            m_userItem.ReceiveBtnClicked += OnReceiveTicketBtn;
        }

        int count = listdata.Length;

        int pageNum = m_pagedList.currentPage;
        int listNum = m_pagedList.itemPerPage;

        for (int i = 0; i < count; ++i) {
            data = (RankingData)listdata[i];
            UserFriendList account = friendsManager.GetAccount(data.uIdx);

            bool bUser = (user.uIdx == data.uIdx);

            // 목록에 유저가 포함된 경우 (기본 유저 목록에서 요청시)
            if (bUser || (account == null && m_globalRanking == false)) {
                continue;
            }

            // Number across pages, e.g. page 2 with 10 per page and i = 3 gives 23; skipped
            // entries leave gaps in the numbering.
            int realIndex = pageNum * listNum + i;

            item = m_pagedList.CreateUserItem(itemPrefab);
            rankingItem = item.GetComponent<ArenaRankingItem>();
            rankingItem.SetupData(data, m_globalRanking);
            rankingItem.SetItemIndex(realIndex);
            rankingItem.SendBtnClicked += OnSendTicketBtn;
            rankingItem.ItemClicked += OnItemSelect;
        }

        itemPrefab = null;

        // last item : invite friend
        GameObject inviteFriendItemPrefab = (GameObject)FileSystemUtil.Load(m_friendInviteItemPath);
        // Invite-friend item, appended after all ranking rows of the page.
        m_pagedList.CreateUserItem(inviteFriendItemPrefab);
        inviteFriendItemPrefab = null;

        EndQueryState();
    }


    private void OnAfterRefresh() {
        var systemMgr = SystemManager.Instance;
        var userInfo = systemMgr.userInfo;
        // The icon animates when the reward for the active tab is available and uses the default
        // layer otherwise.
        bool available = m_globalRanking ? userInfo.arenaRewardAvailable_Global : userInfo.arenaRewardAvailable_Friend;
        var layerID = available ? TagLayerID.FrameAnimation : TagLayerID.Default;
        m_newRewardIcon.SetLayerRecursively(layerID);
    }



    void OnStartBtn() {
        if (UILocked)
            return;

        var systemMgr = SystemManager.Instance;
        var userInfo = systemMgr.userInfo;
        var ui = GlobalUIManager.instance;

        // Checked in order: level first, then ticket count, and only then the start request.
        if (SystemManager.Instance.characterSceneMain.mainPC.Level < c_unlockLevel) {
            MessageController msgBox = ui.MessageBox;
            PopupTbl tbl = DefaultDBAccessor.Instance.PopupTable;
            PopupTblRow popup = tbl.GetPreloadedRow((int)PopupIndex.ARENA_1);
            string title = popup.title;
            string msg = string.Format(popup.text, c_unlockLevel);

            msgBox.Popup(title, msg, MSG_BTN_STYLE.OK);
        }
        else if (userInfo.ticket < SystemConstants.Cost.arenaTicket) {
            // OK opens the ticket charge panel; Cancel does nothing.
            GlobalUIManager.instance.MessageBox.Popup((int)PopupIndex.ARENA_2, MSG_BTN_STYLE.OK_Cancel,
                ui.ChargePanel.PopupTicket, null);
        }
        else {
            DoRequestArenaStart();
        }
    }


    void DoRequestArenaStart() {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.Arena_Start, out packet)) {
            BeginQueryState(true);
            // The start request carries the user's level.
            ReqEnemyData recvDAta = new ReqEnemyData();
            recvDAta.level = SystemManager.Instance.userInfo.user.Level;
            ((ArenaStartSR)packet).RequestArenaStart(RecvArenaStart, recvDAta);
        }
    }


    void RecvArenaStart(object recvData, int resultCode)
    {
        if (!IsOkToReceiveData)
            return;
        var systemMgr = SystemManager.Instance;
        UserInfoSystem userInfo = systemMgr.userInfo;
        SceneController sceneCtrl = SceneController.Instance;
        GlobalUIManager uiMgr = GlobalUIManager.instance;

        EndQueryState();

        if (resultCode == (int)IRCS.NONE) {
            ReceiveEnemyData recv = (ReceiveEnemyData)recvData;

            // 적 정보 받아오기
            SystemManager.Instance.arenaData.OnReceiveArenaStart(recv);

            userInfo.charInfoSystem.friendsManager.ClearSelectedFriend();

            // Marks a match as played so that a later ShowPanel can run the review check.
            SetArenaPlayed();

            // The next scene name is set before GotoScene switches to the mission scene.
            sceneCtrl.nextSceneName = "06_Arena";
            SystemManager.Instance.localUserInfo.SetEventChapter();

            uiMgr.SpinnerPanel.StartSpinner(false);
            sceneCtrl.GotoScene(SCENE_ID.Mission);
        }
        else {
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
            DebugUtil.Warning("RecvArenaStart error with code " + resultCode);
        }
    }



    void OnCloseBtn() {
        if (UILocked)
            return;

        gameUIManager.SetInvisiblePanelForMenu(true, this);

        // Cleared before MoveBack so that OnEndTransition deactivates the panel and shows the NPC
        // name cards again.
        m_doNotDeactivate = false;
        m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
        UIPanelManager.instance.MoveBack();

        gameUIManager.activePanel = null;
    }


    private void OnEndTransition(UIPanelBase panel, EZTransition transition)
    {
        if (m_doNotDeactivate == false) {
            Deactivate();

            var systemMgr = SystemManager.Instance;
            var npcMgr = systemMgr.characterSceneMain.npcMgr;
            npcMgr.HideNameCards(false);
        }
    }



    void OnReceiveTicketBtn(ArenaRankingItem caller) {
        if (UILocked || IsOkToRequest == false)
            return;

        m_lastEventItem = caller;

        var systemMgr = SystemManager.Instance;
        var userInfo = systemMgr.userInfo;

        PacketDef packet;
        if (systemMgr.networkSRMgr.GetPacket(Packet_id.ArenaTicketRecv, out packet)) {
            // Flips the setting before the request and sends the raw value; ResponseTicketYN flips
            // it back if the server refuses.
            userInfo.ticketReceive = !userInfo.ticketReceive;
            BeginQueryState(true);
            ((ArenaTicketRecvSR)packet).RequestArenaRecv(ResponseTicketYN, systemMgr.userInfo.ticketReceive_Raw);
        }
    }

    void ResponseTicketYN(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;
        
        EndQueryState();

        var systemMgr = SystemManager.Instance;
        var userInfo = systemMgr.userInfo;
        var msgCtrl = GlobalUIManager.instance.MessageBox;

        if (resultCode == (int)IRCS.NONE) {
            // The popup reports the new state of the setting, on or off.
            int msgIdx = userInfo.ticketReceive ? (int)PopupIndex.ARENA_TICKET_IS_TOGGLED_ON : (int)PopupIndex.ARENA_TICKET_IS_TOGGLED_OFF;
            msgCtrl.Popup(msgIdx, MSG_BTN_STYLE.OK);
        }
        else {
            // 실패 토글링을 원래 대로
            userInfo.ticketReceive = !userInfo.ticketReceive;

            DebugUtil.Warning("ResponseTicketYN error code : " + resultCode);            
            // The ticket-specific popup appears only when PopupGlobalError returns false.
            if (GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, false, true) == false) {
                msgCtrl.Popup((int)PopupIndex.ARENA_TICKET_RECEIVE_FAIL, MSG_BTN_STYLE.OK);
            }
        }

        // 토글링 갱신
        m_userItem.UpdateTicketReceiveBtn();
    }





    void OnSendTicketBtn(ArenaRankingItem caller) {
        if (UILocked || IsOkToRequest == false)
            return;

        m_lastEventItem = caller;

        // Asks for confirmation; Yes calls DoRequestTicketSend for m_lastEventItem.
        MessageController.BuiltText builtMsg = MessageController.BuildFormatMessage((int)PopupIndex.ARENA_4, caller.Account.UserNickname);
        GlobalUIManager.instance.MessageBox.Popup(builtMsg, MSG_BTN_STYLE.Yes_No, this.DoRequestTicketSend, null);
    }

    void DoRequestTicketSend() {
        int uIdx = m_lastEventItem.uIdx;
        // Per-friend message cooldown; while it is active, a delay popup shows and nothing is
        // sent.
        if(KakaoMessageDelay.CheckFriendMsgCooltime(uIdx, false) == false)
        {
            GlobalUIManager.instance.MessageBox.Popup((int)PopupIndex.KAKAO_MSG_DELAY, MSG_BTN_STYLE.OK);
            return;
        }
        
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaTicketSend, out packet)) {
            BeginQueryState(true);
            ((ArenaTicketSendSR)packet).RequestArenaTicketSend(ResponseTicketSend, m_lastEventItem.uIdx);
        }
    }

    void ResponseTicketSend(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;
        EndQueryState();

        var msgCtrl = GlobalUIManager.instance.MessageBox;

        if (resultCode == (int)IRCS.NONE) {
            // On success the account, the row button and the saved local list are updated; the
            // saved list lets ResponseArenaTicketCheck mark the friend again on a later open.
            m_lastEventItem.Account.ArenaTicketSent = true;
            m_lastEventItem.UpdateTicketSendBtn();

            var lclUserInfo = SystemManager.Instance.localUserInfo;
            lclUserInfo.AddToTicketList(m_lastEventItem.uIdx);
            lclUserInfo.Save();

            SendKakaoMessageForTicket();
        }
        else if (resultCode == (int)IRCS.DUPLICATE_PACKET) {
            msgCtrl.Popup((int)PopupIndex.ARENA_16, MSG_BTN_STYLE.OK);
            m_lastEventItem.SetSendButtonDisabled();
        }
        else {
            if (GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, false, true) == false) {
                msgCtrl.Popup((int)PopupIndex.ARENA_6, MSG_BTN_STYLE.OK);
            }
        }
    }


    void SendKakaoMessageForTicket() {
        ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;
        FriendMessageController fMsgCtrlr = GlobalUIManager.instance.FriendMessageCtrl;

        string msg = stringTbl.GetPreloadedRow(10001).text;
        // The error callback is set before sending, so errors from this send reach
        // OnKakaoMsgError.
        fMsgCtrlr.SetErrorCallback(OnKakaoMsgError);
        fMsgCtrlr.SendMessageToFriend(msg, m_lastEventItem.uIdx, SNSMessageType.None);
    }

    void OnKakaoMsgError(int resultCode) {
        MessageController msgCtrl = GlobalUIManager.instance.MessageBox;

        // Only these two codes get a popup; other error codes are ignored here.
        if (resultCode == (int)IRCS.HERO_RANKING_NOTI_KAKAO_ALREADY) {
            msgCtrl.Popup((int)PopupIndex.ARENA_28, MSG_BTN_STYLE.OK);
        }
        else if (resultCode == (int)ClientKakao.MSG_DELAY_SKIP) {
            msgCtrl.Popup((int)PopupIndex.KAKAO_MSG_DELAY, MSG_BTN_STYLE.OK);
        }
    }

    void OnItemSelect(ArenaRankingItem caller) {
        if (UILocked)
            return;

        // The user's own row does nothing. A known account opens the tooltip with its data;
        // otherwise the tooltip gets the nickname and is asked to fetch live data (last argument
        // true).
        if (caller != null && caller.isUser == false) {
            DynamicUISystem uiSystem = SystemManager.Instance.sceneMain.GameUIMgr.GetComponentInChildren<DynamicUISystem>();

            if (caller.Account != null) {
                uiSystem.DoLoadUI((int)DynamicUITarget.PlayerInfoTooltip, this, caller.Account, false);
            }
            else {
                // 계정이 없을때는 실시간 정보를 요청토록 한다.
                uiSystem.DoLoadUI((int)DynamicUITarget.PlayerInfoTooltip, this, caller.nickname, true);
            }
        }
    }

    /// <summary>
    /// Forces the next Popup to fetch the ranking again.
    /// </summary>
    public static void InvalidateCachedList() {
        s_rankingCached = false;
    }


    public static void SetArenaPlayed() {
        s_arenaPlayed = true;
    }
    public static void CheckReiewPopup() {
        s_needReviewCheck = true;
    }

    private void OnRewardInfoBtn() {
        if (UILocked)
            return;

        m_rewardInfoPanel.Popup(m_globalRanking);
    }



    /// <summary>
    /// Switching back shows the cached friend ranking at once, without a request, then locks the
    /// global tab for a while so that global requests cannot repeat quickly.
    /// </summary>
    private void OnFriendRankingTab() {
        if (m_globalRanking) {
            m_globalRanking = false;

            m_pagedList.SetupWithDataAndShowDataAtIndex(s_rankingData, 0);

            StartCoroutine(GlobalRankingRefreshDelay());
        }
    }

    private void OnGlobalRankingTab() {
        if (m_globalRanking == false) {
            m_globalRanking = true;

            DoRequestGlobalRanking();
        }
    }

    /// <summary>
    /// If a delay is already running, the coroutine ends without doing anything; otherwise the
    /// global tab is disabled for the configured number of seconds.
    /// </summary>
    IEnumerator GlobalRankingRefreshDelay() {
        if (m_rankingRefreshDelayed == false) {
            m_rankingRefreshDelayed = true;
            m_globalRankingTab.controlIsEnabled = false;

            yield return new WaitForSeconds(SystemConstants.Time.arenaGlobalRankingRefreshDelay);

            m_rankingRefreshDelayed = false;
            m_globalRankingTab.controlIsEnabled = true;
        }
    }

}
