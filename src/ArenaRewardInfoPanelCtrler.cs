/*
 * Shows the arena ranking rewards for either the global or the friend ranking and lets the user
 * claim them. Popup requests the reward info. The reply carries the user's last rank and score, a
 * claimable flag, and reward rows that ParseServerRewardData groups by ranking type and start rank
 * into two sorted lists. ShowPanel fills the reward views from the list for the chosen ranking.
 * The claim button sends a get request whose reply picks a popup and, for every known result,
 * disables the button and clears the user's availability flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaRewardInfoPanelCtrler : BaseNetworkPanel
{
    [SerializeField]
    private SpriteText m_title;
    [SerializeField]
    private DialogComponentAlign m_dialogAlign;
    [SerializeField]
    private UIStateToggleBtn m_lastRank;
    [SerializeField]
    private UIStateToggleBtn m_lastScore;
    [SerializeField]
    private UIButton m_receiveRewardBtn;
    [SerializeField]
    private RewardForRankingView[] m_views;


    private bool m_globalRanking;
    private int m_score;
    private int m_rank;
    /// <summary>
    /// True when the server's isReward is 1; the button is enabled only if the user also has a rank
    /// and score.
    /// </summary>
    private bool m_buttonAvailable;

    /// <summary>
    /// Keyed by start rank; SortedList keeps keys in ascending order, so the views fill from the
    /// lowest start rank.
    /// </summary>
    SortedList<int, RewardForRankingInfo> m_rewardForRankList_Global = new SortedList<int, RewardForRankingInfo>();
    SortedList<int, RewardForRankingInfo> m_rewardForRankList_Friend = new SortedList<int, RewardForRankingInfo>();

    public bool RewardGetBtnEnabled {
        get { return m_receiveRewardBtn.controlIsEnabled; }
        set { m_receiveRewardBtn.controlIsEnabled = value; }
    }

    public void Popup(bool globalRanking) {
        m_globalRanking = globalRanking;
        DoRequestRewardInfo(globalRanking);
    }


    private void DoRequestRewardInfo(bool globalRanking) {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaRewardList, out packet)) {
            BeginQueryState(true);
            ((ArenaRewardInfoSR)packet).RequestRewardInfo(ReceiveRewardInfo, globalRanking);
        }
    }

    private void ReceiveRewardInfo(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;

        EndQueryState();

        if (resultCode == (int)IRCS.NONE) {
            ServerArenaRewardInfo recv = (ServerArenaRewardInfo)recvData;

            // Rank and score are read from the first record only, so the reply must hold at least
            // one record.
            m_score = recv.data[0].myScore;
            m_rank = recv.data[0].myRank;
            m_buttonAvailable = recv.isReward == 1;

            ParseServerRewardData(recv.data);
            ShowPanel();
        }
        else {
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
        }
    }

    private void ParseServerRewardData(ServerArenaRewardInfo.Data[] data) {        
        m_rewardForRankList_Global.Clear();
        m_rewardForRankList_Friend.Clear();

        // Index 0 holds the global ranking and index 1 the friend ranking, chosen by rType, which
        // must be 0 or 1.
        var arenaGroupData = new Dictionary<int, List<ArenaRewardInfo>>[2] {
            new Dictionary<int, List<ArenaRewardInfo>>(),
            new Dictionary<int, List<ArenaRewardInfo>>()
        };

        var rewardRankData = new Dictionary<int, RewardForRankingInfo>[2]{
            new Dictionary<int, RewardForRankingInfo>(),
            new Dictionary<int, RewardForRankingInfo>()
        };

        var count = data.Length;
        for (var i = 0; i < count; ++i) {
            int rType = data[i].rType;          // 0:전체 1:친구
            int startRank = data[i].startRank;
            int endRank = data[i].endRank;

            // The first record for a start rank sets the bounds and creates its reward list; later
            // records with the same start rank only add rewards, and their endRank is ignored.
            if (!rewardRankData[rType].ContainsKey(startRank)) {
                RewardForRankingInfo rankInfo = new RewardForRankingInfo();
                rankInfo.rankUpperBound = startRank;
                rankInfo.rankLowerBound = endRank;

                rewardRankData[rType][startRank] = rankInfo;
                arenaGroupData[rType][startRank] = new List<ArenaRewardInfo>();
            }
            ArenaRewardInfo.Type rewardType;

            // Maps the item code to a reward type; any code not listed counts as arena points.
            switch (data[i].itemCode) {
            case 600002:
                rewardType = ArenaRewardInfo.Type.GoldenKey;
                break;
            case 600003:
                rewardType = ArenaRewardInfo.Type.SilverKey;
                break;
            case 400003:
                rewardType = ArenaRewardInfo.Type.PurplePotion;
                break;
            case 0:
                rewardType = ArenaRewardInfo.Type.Coin;
                break;
            case 1:
                rewardType = ArenaRewardInfo.Type.Caramel;
                break;
            default:
                rewardType = ArenaRewardInfo.Type.ArenaPoint;
                break;
            }

            // Adds the reward with its quantity (pcs) to the group for its type and start rank.
            arenaGroupData[rType][startRank].Add(new ArenaRewardInfo(rewardType, data[i].pcs));
        }

        // Reward arrays are attached only after all records are grouped.
        for (var rType = 0; rType < 2; ++rType ) {        
            foreach (var item in arenaGroupData[rType]) {
                rewardRankData[rType][item.Key].rewards = item.Value.ToArray();
            }
        }
        
        // added to saved sortedlist by order
        foreach (var item in rewardRankData[0]) {
            m_rewardForRankList_Global.Add(item.Key, item.Value);
        }

        foreach (var item in rewardRankData[1]) {
            m_rewardForRankList_Friend.Add(item.Key, item.Value);
        }
    }

    private void ShowPanel() {
        Activate();

        var stringTbl = DefaultDBAccessor.Instance.UIStringTable;

        string title;

        IList<RewardForRankingInfo> rewardForRankingList;
        if (m_globalRanking) {
            title = stringTbl.GetPreloadedRow(4212).text;
            rewardForRankingList = m_rewardForRankList_Global.Values;
        }
        else {
            title = stringTbl.GetPreloadedRow(4213).text;
            rewardForRankingList = m_rewardForRankList_Friend.Values;
        }
        
        m_title.Text = title;
        m_dialogAlign.AlignTitlePatterns();

        // Copies the sorted values into an array in ascending start-rank order.
        RewardForRankingInfo[] arrayRewardForRankingInfo = new RewardForRankingInfo[rewardForRankingList.Count];
        rewardForRankingList.CopyTo(arrayRewardForRankingInfo, 0);

        SetupData(arrayRewardForRankingInfo, m_rank, m_score, m_buttonAvailable);
        UIPanelManager.instance.BringIn(m_mainPanel);
    }

    private void SetupData(RewardForRankingInfo[] infos, int lastRank, int lastScore, bool rewardAvailable) {
        int infoLen = infos.Length;
        int viewLen = m_views.Length;

        int i = 0;
        // Fills views up to the shorter of the two lengths and hides the rest; e.g. 3 infos and 5
        // views fill views 0 to 2 and hide 3 and 4. Infos beyond the view count are not shown.
        for (; i < infoLen && i < viewLen; ++i) {
            m_views[i].SetupDataAndShow(infos[i]);
        }
        for (; i < viewLen; ++i) {
            m_views[i].ClearAndHide();
        }

        // 최근 순위 표시
        var stringTbl = DefaultDBAccessor.Instance.UIStringTable;
        // A rank and score are shown only when both are positive; otherwise a placeholder text is
        // shown and the score text is left unchanged.
        bool isReceivedReward = lastScore > 0 && lastRank > 0;
        if (isReceivedReward) {
            m_lastScore.Text = lastScore.ToString();

            string str = stringTbl.GetPreloadedRow(4215).text;
            m_lastRank.Text = string.Format(str, lastRank);
        }
        else {
            m_lastRank.Text = stringTbl.GetPreloadedRow(4216).text;
        }

        bool btnEnabled = rewardAvailable && isReceivedReward;
        RewardGetBtnEnabled = btnEnabled;
    }


    private void OnCloseBtn() {
        // Deactivation is set to wait for the back transition that MoveBack starts.
        DeactivateAfterTransition();
        UIPanelManager.instance.MoveBack();
    }

    private void OnReceiveRewardBtn() {
        DoRequestRewardGet();
    }




    private void DoRequestRewardGet() {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ArenaRewardGet, out packet)) {
            BeginQueryState(true);
            ((ArenaRewardGetSR)packet).RequestRewardGet(ReceiveRewardGet, m_globalRanking);
        }
    }

    private void ReceiveRewardGet(object recvData, int resultCode) {
        if (!IsOkToReceiveData)
            return;

        EndQueryState();

        var systemMgr = SystemManager.Instance;
        var userInfo = systemMgr.userInfo;


        int msgIdx;
        bool rewardAvailable;

        // Success shows its popup, lights the mail notice icon and updates the arena points; the
        // two named failures show their own popups; any other code shows a global error and leaves
        // the button enabled.
        switch (resultCode) {
        case (int)IRCS.NONE:
            msgIdx = (int)PopupIndex.ARENA_18;

            rewardAvailable = false;



            // 아레나 순위 보상도 우편으로 주는 경우 켜줌
            ((TownSceneMain)systemMgr.sceneMain).NoticeIconCtrl.AddIcon(TownNoticeIcon.Mail);

            // 아레나 포인트 갱신
            RecvArenaRewardGet recv = (RecvArenaRewardGet)recvData;
            userInfo.arenaPoint = recv.dbAp;

            break;
        case (int)IRCS.ARENA_RANKING_REWARD_GET_FAIL:
            msgIdx = (int)PopupIndex.ARENA_19;
            rewardAvailable = false;
            break;
        case (int)IRCS.ARENA_RANKING_REWARD_GET_MAIL_FAIL:
            msgIdx = (int)PopupIndex.ARENA_20;
            rewardAvailable = false;
            break;
        default:
            // IRCS.NONE here means no specific popup, which sends the code to PopupGlobalError
            // below.
            msgIdx = (int)IRCS.NONE;
            rewardAvailable = true;
            break;
        }

        MessageController msgCtrl = GlobalUIManager.instance.MessageBox;
        if (msgIdx != (int)IRCS.NONE) {
            msgCtrl.Popup(msgIdx, MSG_BTN_STYLE.OK);
        }
        else {
            msgCtrl.PopupGlobalError(resultCode);
        }

        RewardGetBtnEnabled = rewardAvailable;
        // Once no reward is available, the flag for the active ranking is cleared;
        // ArenaPanelController.OnAfterRefresh reads these flags for the reward icon.
        if (rewardAvailable == false) {
            if (m_globalRanking) {
                userInfo.arenaRewardAvailable_Global = false;
            }
            else {
                userInfo.arenaRewardAvailable_Friend = false;
            }
        }
    }
}
