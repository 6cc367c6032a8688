/*
 * Runs a sliding item-shop menu. It gets the shop list from the shared repository, first asking
 * the server for it when the list isn't ready, then filters it by category tab and draws one page
 * of it into the slots of a ShopItemIconManager. Opening builds and draws the list, brings the
 * panel in, and then selects the "all" tab. Tab and page buttons rebuild or re-page m_viewLists
 * and redraw from it. GetItemProductByShopID searches that same list for other code. Closing
 * slides the menu back and deactivates it when the panel transition ends, unless the shop has been
 * reopened before then.
 */
using UnityEngine;
using System.Collections.Generic;
public class ItemShopController : BaseSlideCamMenu
{
    public enum Tap_Index
    {
        all = 0,
        weapon,
        armor,
        potion,
        etc,
        /// <summary>
        /// max is not a tab: it counts the tabs and sizes the default m_taps array, whose indices
        /// ProcessTap casts back to Tap_Index.
        /// </summary>
        max,
    }

    // XML Table
    private ItemTableXmlLoader m_itemTbl = null;

    public int shopListCount
    {
        get
        {
            return m_viewLists.Count;
        }
    }

    /// <summary>
    /// Fetched from SystemManager on first access and cached after that.
    /// </summary>
    private ItemTableXmlLoader itemTbl
    {
        get
        {
            if (m_itemTbl == null)
            {
                m_itemTbl = SystemManager.Instance.itemTbl;
            }
            return m_itemTbl;
        }
    }

    [SerializeField]
    private ShopItemIconManager m_shopItems = null;
    public ShopItemIconManager shopItems
    {
        get
        {
            return m_shopItems;
        }
    }

    private List<ShopItemData> m_viewLists = new List<ShopItemData>();
    
    // button
    [SerializeField]
    private UIStateToggleBtn[] m_taps = new UIStateToggleBtn[(int)Tap_Index.max];

    // text
    [SerializeField]
    private SpriteText m_curPageText = null;
    [SerializeField]
    private SpriteText m_maxPageText = null;

    private int m_maxpage = 0;
    /// <summary>
    /// Rounds the page count up and never returns less than 1, so an empty list still shows "/ 1".
    /// With 13 entries and 6 slots: 13/6 = 2, remainder 1, so 3 pages. It is recomputed and stored
    /// on every read.
    /// </summary>
    private int maxpage
    {
        get
        {
            int iTotalCount = m_viewLists.Count;
            m_maxpage = iTotalCount / m_shopItems.slot_count;
            int iRemainder = iTotalCount % m_shopItems.slot_count;
            if (iRemainder != 0)
            {
                m_maxpage += 1;
            }
            if (m_maxpage == 0)
            {
                m_maxpage = 1;
            }
            return m_maxpage;
        }
    }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        // Gives the icon manager a back-reference to this controller.
        m_shopItems.shopCtrler = this;
    }

    /// <summary>
    /// Returns silently when the slide menu can't be shown. If the list isn't loaded, it enters
    /// query state and requests the list, with ResponseShopList as the callback; when IsOkToRequest
    /// is false, nothing happens. A loaded list opens at once.
    /// </summary>
    public void RequestShopList()
    {
        if (!CanShowSlideMenu)
        {
            return;
        }
        ShopItemListRepository shopItemList = SystemManager.Instance.shopItemList;

        if (!shopItemList.isReady)
        {
            if (IsOkToRequest)
            {
                BeginQueryState(true);
                SystemManager.Instance.shopItemList.DoRequestShopList(ResponseShopList);
            }
        }
        else
        {
            SetupAndOpenPopup();
        }
    }

    private void ResponseShopList(int resultCode)
    {
        // Ends the query state before the result is checked, so it ends on failure too. A nonzero
        // code only logs, and the shop stays closed.
        EndQueryState();

        if (0 == resultCode)
        {
            SetupAndOpenPopup();
        }
        else
        {
            DebugUtil.Warning("Cannot load shop item list");
        }
    }

    private void SetupAndOpenPopup()
    {
        // The list is drawn before the panel comes in. OnTapAll then filters again, sets the tab
        // buttons and returns to the first page.
        ResetViewList(Tap_Index.all);
        UpdateListUI();
        OnResponseItemShop();
        OnTapAll();
    }

    private void ResetViewList(Tap_Index style)
    {
        // Replaces the whole list but leaves the page index alone; ProcessTap resets the page
        // itself.
        m_viewLists = SystemManager.Instance.shopItemList.GetCategorizedList(style, true);
    }

    public void OnResponseItemShop()
    {
        shopItems.ResetSelection();
        UIPanelManager.instance.BringIn(transform.parent.name);
        gameUIManager.activePanel = this;
        NpcManager npcmgr = SystemManager.Instance.characterSceneMain.npcMgr;
        npcmgr.HideNameCards(true);

        DoSlideForword();
        UISoundManager.instance.PlayUIAdditionalSound(UISoundManager.UIAdditionalSoundType.UI_Result_WindowOpening_ItemShop);
        // Set so that an end-of-transition callback still pending from an earlier close won't
        // deactivate the shop now that it is open again.
        m_doNotDeactive = true;
    }

    private bool m_doNotDeactive = false;
    private void OnCloseBtn()
    {
        // When another panel sits above the shop, this first MoveBack pops it, so the second
        // MoveBack leaves the shop itself. The flag is cleared and the delegate registered before
        // that second MoveBack, so OnEndTransition sees the close.
        if (UIPanelManager.instance.CurrentPanel.gameObject != transform.parent.gameObject)
        {
            UIPanelManager.instance.MoveBack();
        }
        
        m_doNotDeactive = false;
        m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
        UIPanelManager.instance.MoveBack();
        gameUIManager.activePanel = null;
        DoSlideBackword();
    }

    private void OnEndTransition(UIPanelBase panel, EZTransition transition)
    {
        // Deactivates and shows NPC name cards again only if no reopen has set the flag since the
        // close.
        if (!m_doNotDeactive)
        {
            Deactivate();
            NpcManager npcmgr = SystemManager.Instance.characterSceneMain.npcMgr;
            npcmgr.HideNameCards(false);
        }
    }

    public void UpdateListUI()
    {
        UIIconSlot item = null;

        // 초기화 
        for (int i = 0; i < shopItems.slot_count; i++)
        {
            // Blanks every slot first, so slots past the end of the list on the last page stay
            // empty.
            item = shopItems.GetSlot(i);
            item.Text = string.Empty;
            item.leftTopMark.renderer.enabled = false;
        }

        shopItems.ClearIconObj();
        // pageID counts from zero and is shown counting from one.
        m_curPageText.Text = (shopItems.pageID + 1).ToString();
        m_maxPageText.Text = "/ " + maxpage.ToString();

        string strPath;
        ItemIcon icon = null;
        ItemTableData data = null;
        int startIdx = shopItems.startIndex;
        
        // Fills at most slot_count slots, starting at startIndex. With 6 slots, startIndex 12 and
        // 14 entries, entries 12 and 13 go into slots 0 and 1.
        for (int idx = startIdx; idx < m_viewLists.Count; idx++)
        {
            if ((idx - startIdx) >= shopItems.slot_count)
            {
                break;
            }

            data = itemTbl.GetItem(m_viewLists[idx].m_item_code);

            strPath = FileSystemUtil.itemIconPath + data.m_iconDataPath;

            shopItems.AttachIconObj((idx - startIdx), shopItems.LoadIcon(strPath));
            icon = (ItemIcon)shopItems.GetIcon((idx - startIdx));
            icon.item_code = (int)m_viewLists[idx].m_item_code;
            icon.shopData = m_viewLists[idx];
            // A stack size shows only when more than one piece is sold.
            if (m_viewLists[idx].m_pcs > 1)
            {
                icon.Text = m_viewLists[idx].m_pcs.ToString();                
            }            

            item = shopItems.GetSlot((idx - startIdx));
            item.leftTopMark.renderer.enabled = true;
            string mark = string.Empty;
            // 0 식물, 1 - 캬라멜, 2- 포탈, 음식
            switch (m_viewLists[idx].m_cashType)
            {
                case 0://ShopCashType.ShopCash_leaf:
                    {
                        mark = "leaf";
                    }
                    break;

                case 1://ShopCashType.ShopCash_caramel:
                    {
                        mark = "caramel";
                    }
                    break;

                case 2://ShopCashType.ShopCash_portal:
                    {
                        mark = "portal";
                    }
                    break;

                case 3://ShopCashType.ShopCash_ArenaPoints:
                    {
                        mark = "arenapoint";
                    }
                    break;
                    
            }

            // Cash types 0 to 3 choose the currency mark; any other value passes the empty string.
            item.leftTopMark.SetToggleState(mark);
        }

        // Clears any selection, since the icons under it have just been replaced.
        shopItems.ResetSelection();
    }

    private void OnPrevPageBtn()
    {
        // Page 0 has no previous page.
        if (shopItems.pageID <= 0)
        {
            return;
        }

        shopItems.Go2PrevPage();
        UpdateListUI();

        // Pops any panel left open above the shop after the page changes.
        if (UIPanelManager.instance.CurrentPanel.gameObject != transform.parent.gameObject)
        {
            UIPanelManager.instance.MoveBack();
        }
    }

    private void OnNextPageBtn()
    {
        // Goes forward only while pageID is at most maxpage - 2. With 3 pages, pages 0 and 1
        // advance and page 2 stops; with 1 page, 0 > -1 returns at once.
        if (shopItems.pageID > (maxpage - 2))
        {
            return;
        }

        shopItems.Go2NextPage();
        UpdateListUI();

        if (UIPanelManager.instance.CurrentPanel.gameObject != transform.parent.gameObject)
        {
            UIPanelManager.instance.MoveBack();
        }
    }

    private void OnTapAll()
    {
        ProcessTap(Tap_Index.all);
    }

    private void OnTapWeapon()
    {
        ProcessTap(Tap_Index.weapon);
    }

    private void OnTapArmor()
    {
        ProcessTap(Tap_Index.armor);
    }

    private void OnTapPotion()
    {
        ProcessTap(Tap_Index.potion);
    }

    private void OnTapEtc()
    {
        ProcessTap(Tap_Index.etc);
    }

    /// <summary>
    /// Switches on only the tapped button, rebuilds the list for that category, returns to the
    /// first page and redraws.
    /// </summary>
    private void ProcessTap(Tap_Index eIndex)
    {
        for (int i = 0; i < m_taps.Length; i++)
        {
            if (eIndex == (Tap_Index)i)
            {
                m_taps[i].SetToggleState("on");
            }
            else
            {
                m_taps[i].SetToggleState("off");
            }
        }
        ResetViewList(eIndex);
        shopItems.ResetPage();

        UpdateListUI();

        if (UIPanelManager.instance.CurrentPanel.gameObject != transform.parent.gameObject)
        {
            UIPanelManager.instance.MoveBack();
        }
    }

    /// <summary>
    /// A linear search of the current filtered list only. It returns the first match, or null when
    /// the shop index isn't in the current tab.
    /// </summary>
    public ShopItemData GetItemProductByShopID(int ShopID)
    {
        foreach (ShopItemData wShopItemData in m_viewLists)
        {
            if (wShopItemData.m_shopIdx == ShopID)
            {
                return wShopItemData;
            }
        }
        return null;
    }

}
