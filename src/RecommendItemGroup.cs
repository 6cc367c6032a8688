/*
 * Picks recommended shop items for the user's level and job and gives each view one item that
 * matches its ViewOption. It also handles buying that item. A click raised by a view goes to
 * OnRecommendedItemBuy, which checks the local balance. DoRequestRecommendItemBuy then sends a
 * ShopBuy request behind a spinner. ResponseRecommendItemBuy deducts the price locally or shows an
 * error. m_reqBuyItem carries the item from the request to the response, so that a not-enough-cash
 * reply can show the matching dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 타운  서브씬에서 공용으로 사용할 수 있는 추천아이템(룬석 강화서 - RecommendedItemList) 정보를 표시하는
/// </summary>
public class RecommendItemGroup : MonoBehaviour
{
    [Serializable]
    public class ViewOption
    {
        public ItemType type;
        /// <summary>
        /// Anything matches every item, Caramel matches m_cashType 1, and Portal matches m_cashType
        /// 2.
        /// </summary>
        public PayType pay;
    }

    public enum ItemType
    {
        Weapon,
        Armor
    }

    public enum PayType
    {
        Anything,
        Caramel,
        Portal
    }

    /// <summary>
    /// 표시할 추천 아이템 뷰
    /// 순서는 의미가 없으나 최대 3개 이상으로 지정 할 수 없음
    /// </summary>
    [SerializeField]
    private ArenaRecommendItemView[] m_recommendView = null;
    /// <summary>
    /// Read in parallel with m_recommendView by index, so it needs at least as many entries as
    /// there are views.
    /// </summary>
    [SerializeField]
    private ViewOption[] m_viewOptions = null;

    
    /// <summary>
    /// Set just before a request is sent and read again only when the server answers
    /// result_not_enough_cash.
    /// </summary>
    private ShopItemData m_reqBuyItem;


    private void Awake()
    {
        int viewCount = this.m_recommendView.Length;
        for (int loop = 0; loop < viewCount; ++loop)
        {
            this.m_recommendView[loop].itemBuyClicked += OnRecommendedItemBuy;
        }
    }

    public void ShowRecommendedItems()
    {
        ShopItemListRepository repo = SystemManager.Instance.shopItemList;
        LinkedList<ShopItemData> weaponList;
        LinkedList<ShopItemData> armorList;
        {
            PcInfo user = SystemManager.Instance.userInfo.user;
            int level = user.Level;

            ShopItemData[] weaponArray = repo.GetRecommendedShopItem(level, user.Job, cItemClass.ItemClass.weapon);
            ShopItemData[] armorArray  = repo.GetRecommendedShopItem(level, user.Job, cItemClass.ItemClass.armor);

            // 뽑아 온 후에 랜덤으로 셔플 시킨 다음 보여준다.
            SystemUtil.ShuffleArray(weaponArray, 2);
            // Shuffling before the lists are built means repeated calls can give the views
            // different items.
            SystemUtil.ShuffleArray(armorArray, 2);

            // Linked lists let a chosen item be removed, so no item appears in two views.
            weaponList = new LinkedList<ShopItemData>(weaponArray);
            armorList = new LinkedList<ShopItemData>(armorArray);
        }

        int totalView = this.m_recommendView.Length;
        for (int loop = 0; loop < totalView; ++loop)
        {
            ViewOption option = this.m_viewOptions[loop];

            ShopItemData recommendItem = null;
            LinkedListNode<ShopItemData> iter;
            if (option.type == ItemType.Weapon)
            {
                iter = weaponList.First;
            }
            else
            {
                iter = armorList.First;
            }
            // Takes the first match and removes it. For example, with weapons [A(cashType 2),
            // B(cashType 1)] and options [Weapon/Caramel, Weapon/Anything], the first view gets B
            // and the second gets A. If nothing matches, null is passed to SetData.
            for (; iter != null; iter = iter.Next)
            {
                ShopItemData item = iter.Value;
                if (option.pay == PayType.Anything ||
                    (option.pay == PayType.Caramel && item.m_cashType == 1) ||
                    (option.pay == PayType.Portal  && item.m_cashType == 2))
                {
                    recommendItem = item;
                    iter.List.Remove(iter);
                    break;
                }
            }

            this.m_recommendView[loop].SetData(recommendItem);
        }
    }

    /// <summary>
    /// 추천 상품 (무기, 방어구) 구입 눌럿을 때 발생 
    /// </summary>
    private void OnRecommendedItemBuy(ShopItemData shopItem)
    {
        int ownCash;
        // cashType 1 is checked against caramel, and every other type is checked against the
        // ticket balance.
        if (shopItem.m_cashType == 1)
        {
            ownCash = SystemManager.Instance.userInfo.caramel;
        }
        else
        {
            ownCash = SystemManager.Instance.userInfo.ticket;
        }

        // A balance equal to the price is enough to send the request.
        if (ownCash >= shopItem.m_price)
        {
            this.m_reqBuyItem = shopItem;
            this.DoRequestRecommendItemBuy(shopItem.m_shopIdx);
        }
        else
        {
            // 캐쉬가 부족한 경우
            this.ShowNotEnoughCashDialog(shopItem);
        }
    }

    private void ShowNotEnoughCashDialog(ShopItemData data)
    {
        var uimgr = GlobalUIManager.instance;

        int msgID;
        MsgBtnCB fillCB;
        // The message and the charge action depend on the cash type. OK opens the matching charge
        // popup, and Cancel is null.
        if (data.m_cashType == 1)
        {
            // 캐쉬가 부족합니다.
            // 충전 하시겠습니까?
            msgID = 9013;
            fillCB = new MsgBtnCB(uimgr.ChargePanel.PopupCaramel);
        }
        else
        {
            // 격투장 입장권이 부족합니다.
            // 충전 하시겠습니까?
            msgID = 9033;
            fillCB = new MsgBtnCB(uimgr.ChargePanel.PopupTicket);
        }

        uimgr.MessageBox.Popup(msgID, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB[2] { fillCB, null });
    }

    private void DoRequestRecommendItemBuy(int shopIdx)
    {
        var uimgr = GlobalUIManager.instance;
        var spinner = uimgr.SpinnerPanel;
        var snsr = SystemManager.Instance.networkSRMgr;

        // 스피너 패널이 활성화 되어있는 상태일 경우, 아무 일도 하지 않는다.
        if (spinner.Activated == true)
        {
            return;
        }

        PacketDef pkt;
        // If no ShopBuy packet is available, nothing is sent and the spinner is never started.
        if (snsr.GetPacket(Packet_id.ShopBuy, out pkt))
        {
            ReqShopBuyData reqData;
            reqData.shopIdx = shopIdx;

            // Started before sending, and stopped at the start of ResponseRecommendItemBuy.
            spinner.StartSpinner(true);

            ((ShopBuySR)pkt).RequestBuy(ResponseRecommendItemBuy, reqData);
        }
    }

    private void ResponseRecommendItemBuy(object recvData, int resultCode)
    {
        var uimgr = GlobalUIManager.instance;
        var spinner = uimgr.SpinnerPanel;
        var msgbox = uimgr.MessageBox;

        // Stopped before any branch, so it ends on success and on every error.
        spinner.StopSpinner();

        // 서버 패킷 처리
        if (resultCode == (int)Packet_result.result_success)
        {
            // The response arrives as an array, and only its first entry is used.
            RecvShopBuyData responseData = ((RecvShopBuyData[])recvData)[0];
            UserInfoSystem userInfo = SystemManager.Instance.userInfo;
            // The local balances are reduced by the server's cashType and price, not by the
            // clicked ShopItemData.
            switch ((PaymentType)responseData.cashType)
            {
                case PaymentType.Leaf:
                    userInfo.leaf -= responseData.price;
                    break;

                case PaymentType.Caramel:
                    userInfo.caramel -= responseData.price;
                    break;

                default:
                    // The ticket branch subtracts the price, then
                    // restarts the recharge timer.
                    userInfo.ticket -= responseData.price;
                    SystemManager.Instance.ticketRechargeTimer.StartTimer(false);
                    break;
            }
            msgbox.Popup(9014, MSG_BTN_STYLE.OK);
        }
        else
        {
            switch ((Packet_result)resultCode)
            {
                case Packet_result.result_player_not_exist_error:
                    // 유저 계정을 찾을 수 없는 경우
                    msgbox.Popup(1203, MSG_BTN_STYLE.OK);
                    break;

                case Packet_result.result_not_enough_cash:
                    // 재화 (캐럴, 포탈, 바운드 등) 량이 부족한 경우
                    this.ShowNotEnoughCashDialog(this.m_reqBuyItem);
                    break;

                case Packet_result.result_item_purchase_limit_error:
                    // 무기 데이터 비정상인 경우
                    msgbox.Popup(1206, MSG_BTN_STYLE.OK);
                    break;

                case Packet_result.result_passed_network_timeout:
                    // 서버 응답을 받지 못했지만 클라이언트 처리를 진행하는 경우
                    msgbox.Popup(1207, MSG_BTN_STYLE.OK);
                    break;

                default:
                    msgbox.PopupGlobalError(resultCode, true, true);
                    break;
            }

            // Logged for every non-success code, after the popup has been shown.
            DebugUtil.Warning("ResponseRecommendItemBuy errorcode : " + resultCode);
        }
    }
}
