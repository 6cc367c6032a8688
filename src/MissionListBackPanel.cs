/*
 * Background panel behind the mission list that switches its page manager between the NORMAL page
 * for missions and the EQUIPMENT page for expeditions.
 */
using UnityEngine;

public class MissionListBackPanel : BasePanelController
{
    #region fields
    [SerializeField]
    private UIPanelManager m_pageManager = null;
    #endregion

    #region BasePanelController
    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        // Brings in and dismisses EQUIPMENT before settling on NORMAL, so the panel starts on the
        // mission page.
        m_pageManager.BringIn((int)MissionEnumPage.EQUIPMENT);
        m_pageManager.Dismiss();
        m_pageManager.BringIn((int)MissionEnumPage.NORMAL);
    }

    /// <summary>
    /// BringIn and Dismiss run the main panel's transitions, while Show and Hide only toggle
    /// activation.
    /// </summary>
    public void BringIn()
    {
        Activate();
        m_mainPanel.BringIn();
    }

    public void Dismiss()
    {
        DeactivateAfterTransition();
        m_mainPanel.Dismiss();
    }

    public void Show()
    {
        Activate();
    }

    public void Hide()
    {
        Deactivate();
    }
    #endregion

    public void ShowMissionBack()
    {
        m_pageManager.BringIn((int)MissionEnumPage.NORMAL);
    }

    public void ShowExpeditionBack()
    {
        m_pageManager.BringIn((int)MissionEnumPage.EQUIPMENT);
    }
}
