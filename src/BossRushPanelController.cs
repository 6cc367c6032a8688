/*
 * Lists boss rush dungeons. Popup asks the server for the list, and the reply writes per-dungeon
 * values into the BossRushData held by the BossRushXmlLoader before the panel is brought in. Rows
 * are built only after the bring-in transition ends, one frame later. Each dungeon code in the
 * loader gets one row, wired to the shared info panel and to OnEnterBtn. While the info panel is
 * active, entering and closing are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossRushPanelController :
    BaseNetworkPanel
{
    #region expose to editor
    [SerializeField]
    private BossRushInfoPanelController m_bossRushInfo;
    [SerializeField]
    private UIScrollList m_dungeonList;
    #endregion

    /// <summary>
    /// Resource path of the prefab instanced once per list row; it can be changed in the inspector.
    /// </summary>
    [SerializeField]
    private string m_bossRushListItemPath = "Prefabs/UI/Scene/04/BossRushListItem";

    /// <summary>
    /// True while the info popup is active, which locks entering and closing.
    /// </summary>
    private bool UILocked { get { return m_bossRushInfo.PanelActivated; } }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
    }

    public void Popup()
    {
        PacketDef packet;
        // Nothing is sent unless a request is allowed and a BossRushList packet is available.
        if (IsOkToRequest &&
            SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.BossRushList, out packet))
        {
            BeginQueryState(true);

            (packet as BossRushListSR).RequestBossRushList(ReceiveBossRusList);
        }
    }

    private void ReceiveBossRusList(object recvData, int resultCode)
    {
        // The reply is handled only when IsOkToReceiveData holds; EndQueryState closes the query
        // begun in Popup.
        if (IsOkToReceiveData)
        {
            EndQueryState();

            if (resultCode == 0)
            {
                BossRushXmlLoader xml = SystemManager.Instance.bossRushData;

                var data = (RecvBossRushList[])recvData;
                for (int i = 0, cnt = data.Length; i < cnt ; ++i)
                {
                    RecvBossRushList each = data[i];
                    BossRushData dung = xml.GetBossRushData(each.code);
                    // Codes the loader has no data for are skipped.
                    if (dung == null)
                    {   // disable boss rush
                        continue;
                    }

                    // done is subtracted from one, so done 0 leaves one entry and done 1 leaves
                    // none.
                    dung.m_remainEnterCount = 1 - each.done;
                    dung.m_levelReq = each.lvLimit;
                    // A dungeon counts as available only when udt is null or empty.
                    dung.m_available = SystemUtil.StringIsNullOrEmpty(each.udt);
                    dung.m_rcmdLevelText = each.lvRecmd;
                    // The reply's item codes are cast to int and replace the dungeon's item list
                    // through SetItemCodes.
                    List<int> item = new List<int>();
                    for (int j = 0, jCnt = each.itemList.Length; j < jCnt; ++j)
                    {
                        item.Add((int)(each.itemList[j].c));
                    }
                    dung.SetItemCodes(item);
                }

                ShowPopup();
            }
            else
            {
                // Any nonzero result shows the global error popup, and the list is not shown.
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
            }
        }
    }

    private void ShowPopup()
    {
        Activate();
        // The list is emptied here and filled only in SetupList after the transition.
        m_dungeonList.ClearList(true);

        gameUIManager.activePanel = this;
        gameUIManager.SetInvisiblePanelForMenu(false, this);

        // This temporary delegate defers row building until the bring-in transition ends.
        m_mainPanel.AddTempTransitionDelegate(OnAfterTransition);
        UIPanelManager.instance.BringIn(m_mainPanel);
    }
    private void OnAfterTransition(UIPanelBase panel, EZTransition transition)
    {
        StartCoroutine(SetupList_Late());
    }
    private IEnumerator SetupList_Late()
    {
        // Wait one more frame after the transition before building rows.
        yield return null;
        SetupList();
    }
    private void SetupList()
    {
        BossRushXmlLoader xml = SystemManager.Instance.bossRushData;

        int[] codeList = xml.dungeonCodeList;
        int multiCnt = codeList.Length;

        GameObject itemPrefab = FileSystemUtil.Load(m_bossRushListItemPath) as GameObject;

        BeginQueryState(false);
        // Rows are created inside one batch; afterwards the list scrolls back to the first row.
        m_dungeonList.BeginBatch();
        for (int i = 0; i < multiCnt; ++i)
        {
            var item =
                m_dungeonList.CreateItem(itemPrefab) as UIListItemContainer;

            var itemCtrl = item.GetComponent<BossRushListItem>();
            // Each row reads its data from the loader by code, so it shows the values written in
            // ReceiveBossRusList.
            itemCtrl.SetData(xml.GetBossRushData(codeList[i]));
            itemCtrl.SetInfoPanel(m_bossRushInfo);
            itemCtrl.Enter += OnEnterBtn;
        }
        m_dungeonList.EndBatch();
        m_dungeonList.ScrollListTo(0);
        EndQueryState();

        itemPrefab = null;
    }

    private void OnEnterBtn(BossRushData data)
    {
        if (UILocked) { return; }

        SystemManager.Instance.localUserInfo.SetEventChapter();

        DynamicUISystem dynamicUiSystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
        // Hands the chosen dungeon's code to DoLoadUI.
        dynamicUiSystem.DoLoadUI(9, this, true, data.m_code, 0);
    }

    public void OnCloseBtn()
    {
        if (UILocked) { return; }

        DeactivateAfterTransition();

        // Undoes the settings made in ShowPopup: clears the active panel and passes true where
        // ShowPopup passed false.
        gameUIManager.activePanel = null;
        gameUIManager.SetInvisiblePanelForMenu(true, this);

        UIPanelManager.instance.MoveBack();
    }
}
