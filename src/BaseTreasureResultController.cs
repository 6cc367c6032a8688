/*
 * Shows a popup with a single result item, filling the item view from the item table when the code
 * is known and from the item's own data otherwise. Subclasses call SetDataAndShowPopup, which
 * stores grade and equip slot, fills m_resultItem, activates the panel and runs the
 * OnSettingButtons hook before bringing the panel in. Subclasses can call SetButtonStatus from
 * that hook to show or hide m_sendMsgBtn. When m_sendMsgBtn is hidden, the OK button is moved to
 * the centre marker.
 */
using UnityEngine;

public class BaseTreasureResultController : BasePanelController
{
    #region exposed to editor
    [SerializeField]
    protected EvolutionItemView m_resultItem;
    [SerializeField]
    private UIButton m_okBtn;
    [SerializeField]
    private SNSButtonSelector m_sendMsgBtn;
    [SerializeField]
    private Transform m_okBtnCenter;
    #endregion

    /// <summary>
    /// Grade and equip slot of the last item shown, read from the item table, or none when the code
    /// is not in the table.
    /// </summary>
    protected cItemGrade.ItemGrade m_itemGrade;
    protected cItemEquipStyle.ItemEquipStyle m_equipSlot;

    /// <summary>
    /// Editor-placed local position of the OK button, saved at init so SetButtonStatus can restore
    /// it after centring.
    /// </summary>
    private Vector3 m_okOrigPos;

    protected bool TextLoaded { get { return m_resultItem.TextLoaded; } }
    protected string LoadedItemName { get { return m_resultItem.LoadedItemName; } }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        m_okOrigPos = m_okBtn.transform.localPosition;
    }

    protected void SetDataAndShowPopup(ClientItemData item)
    {
        // check code from table
        ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
        uint itemCode = (uint)item.code;
        // Known codes are drawn by code and level; unknown codes fall back to PutItem with the
        // whole ClientItemData.
        if (itemTbl.isValidItemCode(itemCode))
        {
            // valid
            ItemTableData itemData = itemTbl.GetItem(itemCode);
            m_itemGrade = itemData.m_grade;
            m_equipSlot = itemData.m_equip_slot;
            // via table code
            m_resultItem.PutItem(item.code, item.level, false);
        }
        else
        {
            // flat-type
            m_itemGrade = cItemGrade.ItemGrade.none;
            m_equipSlot = cItemEquipStyle.ItemEquipStyle.none;
            // via embedded data
            m_resultItem.PutItem(item);
        }

        Activate();
        // The hook runs after Activate and before BringIn, so button layout is settled before the
        // transition starts.
        OnSettingButtons();
        UIPanelManager.instance.BringIn(m_mainPanel);
    }

    protected virtual void OnSettingButtons() { }

    protected void SetButtonStatus(bool noKakaoBtn)
    {
        if (noKakaoBtn)
        {
            m_sendMsgBtn.gameObject.SetActive(false);
            m_okBtn.transform.localPosition = m_okBtnCenter.localPosition;
        }
        else
        {
            m_sendMsgBtn.gameObject.SetActive(true);
            m_okBtn.transform.localPosition = m_okOrigPos;   // 원복
        }
    }

    #region event handler
    protected virtual void OnCloseBtn()
    {
        DeactivateAfterTransition();
        UIPanelManager.instance.MoveBack();
    }

    protected virtual void OnSendMsgBtn()
    {
        // By default sending a message only closes the panel; subclasses override this.
        OnCloseBtn();
    }
    #endregion
}
