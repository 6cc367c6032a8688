/*
 * Shows an info popup for one BossRushData with its title, formatted item count, image and a row
 * of item views. The count format is a static string read from UI string row 4702 at panel init
 * and whenever InitTextFromTable runs, and Popup formats with it.
 */
using UnityEngine;

public class BossRushInfoPanelController : BasePanelController, ITextLoadable
{
    #region expose to editor
    [SerializeField]
    private UIStateToggleBtn m_title;
    [SerializeField]
    private PortraitLoader m_image;
    [SerializeField]
    private SpriteText m_itemCount;
    [SerializeField]
    private BossRushItemView[] m_itemViews;
    #endregion

    private BossRushData m_data;

    private static string s_fmtStr_itemCount;

    #region load text
    private static void LoadString()
    {
        ui_stringTbl tbl = DefaultDBAccessor.Instance.UIStringTable;
        s_fmtStr_itemCount  = tbl.GetPreloadedRow(4702).text;
    }

    public void InitTextFromTable(IUITextBank textbank)
    {
        // UIStringTable는 한 번 로딩이 되어 있음
        LoadString();
    }
    public void OnTextLoaded(string str)
    {

    }
    #endregion

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        LoadString();
    }

    public void Popup(BossRushData data, bool locked)
    {
        m_data = data;

        m_title.Text = m_data.m_name;
        m_itemCount.Text = string.Format(s_fmtStr_itemCount, m_data.m_itemCount);

        int[] itemList = m_data.itemList;
        int listLen = itemList.Length;
        int viewLen = m_itemViews.Length;
        for (int i = 0; i < viewLen; ++i)
        {
            m_itemViews[i].Clear();
        }

        // i walks the item codes and j the views, and j advances only when SetupData returns true,
        // so a refused code leaves no gap. For example, codes a, b, c with b refused and two views
        // put a and c in views 0 and 1. Codes beyond the last view are dropped.
        for (int i = 0, j = 0; i < listLen && j < viewLen; ++i)
        {
            if (m_itemViews[j].SetupData(itemList[i]))
            {
                ++j;
            }
        }

        string prefix = "Textures/UI/IMG/BossRush/BossRushImg_";
        m_image.LoadFromResources(prefix + m_data.m_code);
        // A locked entry draws its image black instead of white.
        m_image.sprite.Color = (!locked) ? Color.white : Color.black;

        Activate();
        m_mainPanel.BringIn();
    }

    #region event handler
    private void OnCloseBtn()
    {
        // Closing is ignored while GlobalUIManager reports any panel open.
        if (!GlobalUIManager.instance.AnyPanelIsOpen)
        {
            DeactivateAfterTransition();
            m_mainPanel.Dismiss();
        }
    }
    #endregion
}
