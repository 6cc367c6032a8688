/*
 * Shows one shop item in a popup and carries out its purchase. PopUp fills the price, currency
 * mark, level limit, icon and buy-button placement at once. It asks ItemTextBaker for the item's
 * text, and OnTextRequestComplete fills the name, description and job limit when that text
 * arrives. OnBuyBtn compares the player's balance in the item's currency with the price and either
 * shows a shortage message through DisplayMessage or sends the buy packet through DoRequestBuy.
 * OnRecvBuy then deducts the currency, adds the item to the inventory and closes the popup, or
 * reports the error. Every later step reads m_itemData, which PopUp sets, so PopUp must run before
 * a purchase.
 */
using UnityEngine;

public class ItemShopTooltipController : BaseNetworkPanel
{
    [SerializeField]
    private SpriteText m_titleItemName = null;
    [SerializeField]
    private SpriteText m_description = null;
    [SerializeField]
    private SpriteText m_jobLimitText = null;
    [SerializeField]
    private SpriteText m_char_lv_Limit_Text = null;
    [SerializeField]
    private SpriteText m_invenFull_Text = null;
    [SerializeField]
    private UIStateToggleBtn m_priceIcon = null;

    [SerializeField]
    private UIButton m_BuyBtn = null;

    [SerializeField]
    private UIIconSlot m_iconSlot = null;
    [SerializeField]
    private DialogComponentAlign m_dialogalign = null;

    /// <summary>
    /// The buy button's laid-out local position, saved in Awake; PopUp always places the button
    /// relative to this saved value.
    /// </summary>
    private Vector3 m_BuyPos = Vector3.zero;

    private ShopItemData m_itemData;
    private ItemTableData m_tableData;

    private ItemInfoTbl m_infoTbl = null;

    private ItemTextBaker m_textBaker = null;

    /// <summary>
    /// Fetched from DefaultDBAccessor on first access and cached.
    /// </summary>
    private ItemInfoTbl infoTbl
    {
        get
        {
            if (m_infoTbl == null)
            {
                m_infoTbl = DefaultDBAccessor.Instance.ItemInfoTable;
            }
            return m_infoTbl;
        }
    }

    private void Awake()
    {
        m_BuyPos = m_BuyBtn.transform.localPosition;
    }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
        // PopUp calls m_textBaker, so this setup must run before the first PopUp.
        m_textBaker = new ItemTextBaker();
    }


    public void PopUp(ShopItemIconManager caller, ShopItemData shopItem, int oldIndex)
    {
        // Cleared so a previous item's description doesn't show while the new text request is
        // pending.
        m_description.Text = string.Empty;

        // 구매할 아이템 정보 셋팅
        m_itemData = shopItem;
        ItemManager itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
        ItemTableXmlLoader itemTbl = itemMgr.itemTbl;
        m_tableData = itemTbl.GetItem(shopItem.m_item_code);

        // When the inventory is full, the buy button moves 3000 units along z from its saved place
        // and the full-inventory text shows. Starting from m_BuyPos each time keeps the offset
        // from adding up across popups.
        Vector3 a_vec = m_BuyPos;
        a_vec.z = a_vec.z - 3000f;

        if (itemMgr.isInvenFull())
        {
            m_BuyBtn.transform.localPosition = a_vec;
            m_invenFull_Text.gameObject.SetActive(true);
        }
        else
        {
            m_invenFull_Text.gameObject.SetActive(false);
            m_BuyBtn.transform.localPosition = m_BuyPos;
        }

        m_char_lv_Limit_Text.Text = " Lv." + m_tableData.m_level_limit.ToString();
        string strTogle = string.Empty;

        // Uses the same cash-type-to-mark mapping as the shop list; an unmatched type passes the
        // empty string.
        switch (shopItem.m_cashType)
        {
            case 0://ShopCashType.ShopCash_leaf:
                {
                    strTogle = "leaf";
                }
                break;

            case 1://ShopCashType.ShopCash_caramel:
                {
                    strTogle = "caramel";
                }
                break;

            case 2://ShopCashType.ShopCash_portal:
                {
                    strTogle = "portal";
                }
                break;

            case 3://ShopCashType.ShopCash_ArenaPoints:
                {
                    strTogle = "arenapoint";
                }
                break;
        }

        m_priceIcon.SetToggleState(strTogle);

        m_BuyBtn.Text = shopItem.m_price.ToString();

        LoadIcon();

        // The text arrives through OnTextRequestComplete, so the panel below can appear before the
        // name and description are filled.
        m_textBaker.RequestText_Code((int)m_itemData.m_item_code, OnTextRequestComplete);

        UIPanelManager.instance.BringIn(transform.parent.name);
    }

    void OnTextRequestComplete(ItemTextBaker.Result result)
    {
        m_titleItemName.Text = result.name;
        m_titleItemName.Color = result.nameColor;

        m_description.Text = result.desc;
        m_jobLimitText.Text = result.jobLimit;

        // The blank padding is added after the raw text is set. AlignTitlePatterns runs last so
        // the layout measures the final strings.
        m_description.Text = SystemUtil.AddBlanckText(m_description.Text);
        m_jobLimitText.Text = SystemUtil.AddBlanckText(m_jobLimitText.Text);

        m_dialogalign.AlignTitlePatterns();
    }

    public void OnBuyBtn()
    {
        UserInfoSystem userinfo = SystemManager.Instance.userInfo;

        int curCashVal = 0;

        // Reads the balance in the item's currency. An unmatched cash type leaves the balance at
        // 0, so any positive price counts as a shortage.
        switch (m_itemData.m_cashType)
        {
            case 1://ShopCashType.ShopCash_caramel:
                {
                    curCashVal = userinfo.caramel;
                }
                break;

            case 0://ShopCashType.ShopCash_leaf:
                {
                    curCashVal = userinfo.leaf;
                }
                break;

            case 2://ShopCashType.ShopCash_ticket:
                {
                    curCashVal = userinfo.ticket;
                }
                break;

            case 3://ShopCashType.ShopCash_ArenaPoints:
                {
                    curCashVal = userinfo.arenaPoint;
                }
                break;
        }

        // 돈이 모자라면 ...
        if (curCashVal < m_itemData.m_price)
        {
            DisplayMessage(m_itemData.m_cashType, (m_itemData.m_price - curCashVal));
            return;
        }

        DoRequestBuy();
    }



    private void DoRequestBuy()
    {
        // Also stops a second buy request while one is pending.
        if (!IsOkToRequest)
        {
            return;
        }

        SystemManager systemMgr = SystemManager.Instance;
        ItemManager myInven = systemMgr.userInfo.user.reactor.itemMgr;

        // The inventory is checked again here even though PopUp already checked it, and a full
        // inventory stops the request before any packet is sent.
        if (myInven.isInvenFull())
        {
            GlobalUIManager.instance.MessageBox.Popup(MessageText.INVEN_FULL, MSG_BTN_STYLE.OK);
            return;
        }
        

        PacketDef packet;
        if (systemMgr.networkSRMgr.GetPacket(Packet_id.ShopBuy, out packet))
        {
            // Enters query state only when a packet was obtained; only the shop index is sent.
            BeginQueryState(true);

            ReqShopBuyData sendData;
            sendData.shopIdx = m_itemData.m_shopIdx;

            ((ShopBuySR)packet).RequestBuy(OnRecvBuy, sendData);
        }
    }

    public void OnRecvBuy(object recvData, int resultCode)
    {
        // The receive guard runs before EndQueryState, so a reply it rejects leaves the query
        // state as it was.
        if (!IsOkToReceiveData)
        {
            return;
        }

        EndQueryState();

        // The reply is cast to an array, and only its first element is read.
        RecvShopBuyData[] data = (RecvShopBuyData[])recvData;

        if (resultCode == 0)
        {
            // 구매처리 시작.
            // 1. 재화 줄이고
            // 2. 인벤이랑 스크린에 아이템 + 1

            SystemManager systemMgr = SystemManager.Instance;
            ItemShopController itemShopCtrler = UIPanelManager.instance.GetComponentInChildren<ItemShopController>();
            // Looks up the entry in the shop controller's current filtered list; its item code is
            // used for the new inventory record.
            ShopItemData shopItem = itemShopCtrler.GetItemProductByShopID(data[0].shopIdx);

            UserInfoSystem userinfo = systemMgr.userInfo;

            ItemManager myInven = userinfo.user.reactor.itemMgr;

            // 조회해놓은 ItemShopList에서 ShopID가 내가 가진것과 맞지 않을때? 
            if (m_itemData.m_shopIdx != data[0].shopIdx)
            {
                DebugUtil.Error("OnRecvBuy: is not match m_itemData.m_shopIdx = " + m_itemData.m_shopIdx + ", shopIdx = " + data[0].shopIdx);
            }

            // 조회해놓은 ItemShopList에서 Price가 내가 가진것과 맞지 않을때? 
            if (m_itemData.m_price != data[0].price)
            {
                DebugUtil.Error("OnRecvBuy: is not match price 0 = " + shopItem.m_price + ", price 1 = " + data[0].price);
            }

            int money = data[0].price;
            switch (data[0].cashType)
            {
                case 0://ShopCashType.ShopCash_leaf:
                    {
                        userinfo.leaf -= money;
                    }
                    break;

                case 1://ShopCashType.ShopCash_caramel:
                    {
                        userinfo.caramel -= money;
                    }
                    break;

                case 2://ShopCashType.ShopCash_ticket:
                    {
                        userinfo.ticket -= money;
                        // A ticket purchase also starts the recharge timer, passing false.
                        systemMgr.ticketRechargeTimer.StartTimer(false);
                    }
                    break;

                case 3://ShopCashType.ShopCash_ArenaPoints:
                    {
                        userinfo.arenaPoint -= money;
                    }
                    break;
            }

            // The inventory record takes its index, bound state and piece count from the reply,
            // and its order value from newMaxIorder.
            ClientItemData iteminfo = new ClientItemData();
            iteminfo.iid = data[0].invenIdx;
            iteminfo.code = (int)shopItem.m_item_code;
            iteminfo.vested = data[0].vested;
            iteminfo.nps = data[0].pcs;
            iteminfo.Iorder = myInven.newMaxIorder(); 
            
            myInven.TryPushInven(iteminfo.iid, iteminfo);

            UISoundManager.instance.PlayUIAdditionalSound(UISoundManager.UIAdditionalSoundType.UI_Item_Buy);

            // Closes this popup once the purchase has been applied.
            UIPanelManager.instance.MoveBack();
        }
        else
        {
            MessageController msgCtrl = GlobalUIManager.instance.MessageBox;

            // A full inventory and a currency shortage get their own messages; the shortage
            // message shows the full price as the amount. Other codes go to the global error
            // popup, and every failure is logged.
            switch (resultCode)
            {
                case (int)Defines.CashErrorCode.ERR_InvenFull:
                    {
                        msgCtrl.Popup(MessageText.INVEN_FULL, MSG_BTN_STYLE.OK);
                    }
                    break;

                case (int)Defines.CashErrorCode.ERR_CanNotBuyCash:
                    {
                        DisplayMessage(m_itemData.m_cashType, m_itemData.m_price);
                    }
                    break;

                default:
                    {
                        msgCtrl.PopupGlobalError(resultCode, true, true);
                    }
                    break;
            }

            DebugUtil.Warning("OnRecvBuy errorcode : " + resultCode);
        }
    }

    // leaf, caramel, ticket이 모잘랄때, 공통으로 쓰는 함수
    private void DisplayMessage(int cashType, int money)
    {
        // 1. 돈 모자란 메시지 띄우고..
        MessageController msgCtrl = GlobalUIManager.instance.MessageBox;
        // Leaf, caramel and ticket shortages show a Yes/No box whose callback opens the matching
        // charge panel. An arena-point shortage shows an OK box with no callback.
        PopupTbl popupMsgTbl = msgCtrl.popupMsgTbl;
        PopupTblRow tableRow = null;
        MsgBtnCB MsgCB = null;
        MSG_BTN_STYLE btnStyle = MSG_BTN_STYLE.OK;
        ChargePanelController GlobalChargeUI = GlobalUIManager.instance.ChargePanel;

        string strmsg = string.Empty;
        string strtitle = string.Empty;

        switch(cashType)
        {
            case 1://ShopCashType.ShopCash_caramel:
                {
                    MsgCB = GlobalChargeUI.PopupCaramel;
                    tableRow = popupMsgTbl.GetPreloadedRow(MessageText.POPUP_BUY_CASRAMEL);
                    btnStyle = MSG_BTN_STYLE.Yes_No;
                }
                break;

            case 0://ShopCashType.ShopCash_leaf:
                {
                    MsgCB = GlobalChargeUI.PopupLeaf;
                    tableRow = popupMsgTbl.GetPreloadedRow(MessageText.POPUP_BUY_LEAF);
                    btnStyle = MSG_BTN_STYLE.Yes_No;
                }
                break;

            case 2://ShopCashType.ShopCash_ticket:
                {
                    MsgCB = GlobalChargeUI.PopupTicket;
                    tableRow = popupMsgTbl.GetPreloadedRow(MessageText.POPUP_BUY_TICKET);
                    btnStyle = MSG_BTN_STYLE.Yes_No;
                }
                break;

            case 3://ShopCashType.ShopCash_ArenaPoints:
                {
                    MsgCB = null;
                    tableRow = popupMsgTbl.GetPreloadedRow(MessageText.NOT_ENOUGH_AREANPOINT);
                    btnStyle = MSG_BTN_STYLE.OK;
                }
                break;
        }

        // The table text's integer wildcards are converted to C# format placeholders, then the
        // amount fills them; a shortfall of 180 shows as 180.
        strmsg = SystemUtil.ConvertIntWildcardCpp2Csharp(tableRow.text);
        strtitle = tableRow.title;

        strmsg = string.Format(strmsg, money);

        msgCtrl.Popup(strtitle, strmsg, btnStyle, MsgCB, null);
    }

    public void LoadIcon()
    {
        string strPath = FileSystemUtil.itemIconPath + m_tableData.m_iconDataPath;
        
        GameObject bundle = null;

        BundleLoadSystem bundleLoader = SystemManager.Instance.bundleLoadSystem;

        // Package mode strips the "Assets/Resources/" prefix before loading; otherwise the full
        // path is used. A failed load is logged, and the null result is still passed to
        // AttachIcon.
        if (bundleLoader.packageMode)
        {
            strPath = strPath.Replace("Assets/Resources/", string.Empty);
            bundle = (GameObject)FileSystemUtil.Load(strPath);
        }
        else
        {
            bundle = (GameObject)FileSystemUtil.Load(strPath);
        }

        if (bundle == null)
        {
            DebugUtil.Error("ItemShopTooltipController:LoadIcon error path = " + strPath);
        }

        m_iconSlot.AttachIcon(bundle);
        bundle = null;
    }
}
