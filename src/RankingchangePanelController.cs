/*
 * Compares a new score with the cached arena ranking list and, if the player's position rises,
 * shows a two-row rise and fall panel; otherwise it goes straight to town. The player's effective
 * score is the larger of the new and cached scores, and the new rank is the first index whose
 * score it meets or beats. OnOK leads to the same town transition, and OnSendMsgBtn hides the
 * message button and opens a friend message picker carrying the score.
 */
using UnityEngine;


public class RankingchangePanelController : BaseNetworkPanel {
    [SerializeField] private RankingChangeView[]   m_rankingChangeView;
    [SerializeField] private UIPanel[]             m_rankingChangeViewPanel;

    [SerializeField] private UIButton              m_okBtn;
    [SerializeField] private SNSButtonSelector     m_sendMsgBtn;
    [SerializeField] private Transform             m_okBtnCenterPos;

    private int m_userScore;

    public void ShowChangeIfThereIsAny(int curScore) {
        m_userScore = curScore;

        bool hasTransition = false;

        int restoredUserIndex = -1; 
        int restoredUserScore = 0;

        RankingData[] allRankInfos = ArenaPanelController.CachedRankingList;
        int userUniqueIndex = SystemManager.Instance.userInfo.uIdx;
        int rankingListCount = allRankInfos.Length;
        for (int i = 0; i < rankingListCount; ++i) {
            if (allRankInfos[i].uIdx == userUniqueIndex) {
                restoredUserIndex = i;
                restoredUserScore = allRankInfos[i].score;
                break;
            }
        }

        // When the player is not found the index stays -1, no rank can be lower, and the code
        // falls through to GotoTown.
        if (restoredUserIndex == -1) {
            DebugUtil.Error("Can't find user's uIdx from the cached ranking list");
        }
        
        UserInfoSystem userInfoSystem = SystemManager.Instance.userInfo;       
        RankingData myRankInfo = new RankingData();
        myRankInfo.name = userInfoSystem.accountName;
        myRankInfo.score = Mathf.Max(curScore, restoredUserScore);
        myRankInfo.uIdx = userUniqueIndex;
        
        if (rankingListCount > 1) { // 지금 나 혼자 랭킹등록한거면 비교 의미 없으니
            int newRank = -1;
            // For example, scores [900, 700, 500] with the player at index 2 scoring 800: the
            // first score met is at i = 1, and 1 < 2, so a rise is shown.
            for (int i = 0; i < rankingListCount; ++i) {
                int opponentScore = allRankInfos[i].score;
                if (myRankInfo.score >= opponentScore) {
                    newRank = i;
                    break;
                }
            }

            hasTransition = (newRank < restoredUserIndex);
            if (hasTransition) { // 실제로 올랐다면 랭킹변화 그림 보여주기
                // overlapped moves the opponent to the next row when the row at newRank is the
                // player's own. With newRank 1, the player is shown rising to 2 and the opponent
                // at index 1 falling to 3.
                int overlapped = (allRankInfos[newRank].uIdx == myRankInfo.uIdx) ? 1 : 0;
                int riseTo = newRank + 1;
                int fellDownTo = newRank + 2;
                int opponentIndex = newRank + overlapped;

                m_rankingChangeView[0].ShowData(myRankInfo, riseTo, RankingChangeView.Change.Rise);
                m_rankingChangeView[1].ShowData(allRankInfos[opponentIndex], fellDownTo, RankingChangeView.Change.Fall);

                ArenaPanelController.InvalidateCachedList();
                ShowPanel();
            }
        }
        if (!hasTransition) { // 안올랐으면 그냥 바로 이동
            GotoTown();
        }
    }

    private void ShowPanel() {
        SetButtonState(false);

        UIPanelManager pm = UIPanelManager.instance;
        BaseUiController uibasepage = pm.GetComponent<BaseUiController>();
        // 이 배틀결과화면에서는 3DLayer가 필요없음
        uibasepage.Enable3DLayerCam(false);

        Activate();
        // The view rows are brought in only after the main panel's own transition ends.
        m_mainPanel.AddTempTransitionDelegate(this.OnPopupTransitionEnd);
        pm.BringIn(m_mainPanel);

        UISoundManager.instance.PlayUIAdditionalSound(0);
    }
    
    /// <summary>
    /// hideMsgBtn : false일때는 유저 상태에 따라 알았어요 버튼 위치 조정됨
    /// </summary>
    private void SetButtonState(bool hideMsgBtn = false) {
        // Guests, or callers asking to hide it, lose the message button and the OK button moves to
        // the center position; for other users the layout stays as it is.
        bool isGuest = SystemManager.Instance.userInfo.userLoginType == UserLoginType.Guest;
        if (isGuest || hideMsgBtn) {
            m_sendMsgBtn.gameObject.SetActive(false);
            m_okBtn.transform.localPosition = m_okBtnCenterPos.localPosition;
        }
    }

    private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition) {
        int count = m_rankingChangeViewPanel.Length;
        for(int i = 0; i < count; ++i) {
            m_rankingChangeViewPanel[i].BringIn();
        }
    }

    private void GotoTown() {
        SystemManager systemManager = SystemManager.Instance;
        systemManager.pause = false;
        systemManager.userInfo.showArenaListOnStartup = true;
        systemManager.Prepare2Town();

        // The spinner runs without a timeout while the loading scene is entered.
        BeginQueryState(false);

        SceneController.Instance.GotoScene(SCENE_ID.Loading);
    }

    private void OnOK() {
        this.GotoTown();
    }

    private void OnSendMsgBtn() {
        SetButtonState(true);

        var textTable = DefaultDBAccessor.Instance.UIStringTable;

        var topString = textTable.GetPreloadedRow(10011).text;
        int myScore = m_userScore;
        var bottomFormatString = textTable.GetPreloadedRow(10010).text;
        var bottomString = string.Format(bottomFormatString, myScore);

        GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(topString, bottomString, SNSMessageType.TreasureBox);
    }
}
