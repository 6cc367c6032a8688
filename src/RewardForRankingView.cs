/*
 * Shows one ranking bracket and its rewards, and hides the view by moving it to the Invisible
 * layer. Both format strings live in statics shared by all instances. They are loaded on the first
 * SetupDataAndShow call and reloaded whenever the language changes.
 */
using UnityEngine;

public class RewardForRankingView : MonoBehaviour
{
    [SerializeField]
    private SpriteText m_rankingText;
    [SerializeField]
    private ArenaRewardView m_rewardView;

    private static bool s_init = false;
    private static string s_arenaRanking_1st;
    private static string s_arenaRankingFmt;

    private static void LoadString()
    {
        ui_stringTbl ui_string = DefaultDBAccessor.Instance.UIStringTable;

        s_arenaRanking_1st = ui_string.GetPreloadedRow(4210).text;
        s_arenaRankingFmt  = ui_string.GetPreloadedRow(4211).text;
    }

    private static void StaticInit()
    {
        // s_init ensures the strings load and the LanguageChanged handler is subscribed exactly
        // once for the whole class.
        if (!s_init)
        {
            LoadString();
            // 언어 변경시 동적으로 갱신하는 것은 비효율적이나 static 환경에서는 최선이다
            SystemManager.Instance.multiLanguage.LanguageChanged += LoadString;
            s_init = true;
        }
    }

    public void ClearAndHide()
    {
        SystemUtil.SetLayerRecursively(this.gameObject, TagLayerID.Invisible);
    }

    public void SetupDataAndShow(RewardForRankingInfo info)
    {
        StaticInit();
        SystemUtil.SetLayerRecursively(this.gameObject, TagLayerID.UI);
        // An upper bound of 1 or less uses the first-place string. Otherwise the range format gets
        // {0} as the upper bound and {1} as the lower bound, for example 4 and 10.
        string rankFormat = (info.rankUpperBound <= 1) ? s_arenaRanking_1st : s_arenaRankingFmt;
        this.m_rankingText.Text = string.Format(rankFormat, info.rankUpperBound, info.rankLowerBound);

        this.m_rewardView.Setup(info.rewards);
    }
}
