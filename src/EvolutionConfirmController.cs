/*
 * Confirmation dialog for evolving an item. It shows the item before and after evolution, the
 * ingredients, rate, cooldown and fail bonus, and switches button sets by panel state. The owner
 * calls Popup, then listens to StartRequested, CancelRequested and ItemUnlocked, each raised with
 * the item iid saved in Popup. Unlocking lets the user pay with a coupon or caramel and sends an
 * EvolutionUnlock request. On success the evolve buttons are switched in and the caramel balance
 * is updated. Closing dismisses the panel and deactivates it when the transition ends, unless a
 * newer Popup has set m_doNotDeactivate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionConfirmController :
    BaseNetworkPanel
{
    /// <summary>
    /// Signature shared by the three events; the argument is the item iid saved in Popup.
    /// </summary>
    public delegate void ConfirmCB(int itemGUID);
    public delegate void UpdateInventoryCB();

    public event ConfirmCB StartRequested;
    public event ConfirmCB CancelRequested;
    public event ConfirmCB ItemUnlocked;

    #region exposed to editor
    [SerializeField]
    private EvolutionItemView m_itemFrom;
    [SerializeField]
    private EvolutionItemView m_itemTo;
    [SerializeField]
    private EvolutionIngredientView[] m_ingredientView;
    [SerializeField]
    private ButtonSwitch m_confirmBtnSwitch;
    [SerializeField]
    private UIButton m_evolveBtn;
    [SerializeField]
    private UIButton m_unlockBtn;
    [SerializeField]
    private UIButton m_cancelBtn;
    [SerializeField]
    private SpriteText m_evPossibility;
    [SerializeField]
    private SpriteText m_evTime;
    [SerializeField]
    private UIStateToggleBtn m_unlockPrice;
    [SerializeField]
    private SpriteText m_evFailBonus_short;
    [SerializeField]
    private SpriteText m_evFailBonus;
    [SerializeField]
    private SpriteText m_evFailCount;
    [SerializeField]
    private GameObject m_hideOnProgress;
    [SerializeField]
    private GameObject m_evolAvailableGroup;
    [SerializeField]
    private GameObject m_evolDisabledGroup;
    [SerializeField]
    private GameObject m_failBonusGroup;
    #endregion

    private const int c_secondsPerMinute = 60;
    private const int c_secondsPerHour = 3600;

    /// <summary>
    /// Set by Popup and cleared by OnCloseBtn. OnEndTransition deactivates only when it is false,
    /// so a Popup issued before a dismiss transition finishes keeps the panel active.
    /// </summary>
    private bool m_doNotDeactivate = false;
    private int m_itemGUID;
    /// <summary>
    /// Result of the ingredient check, reused to enable the evolve button after a successful
    /// unlock.
    /// </summary>
    private bool m_ingIsEnough;
    private bool m_hasUnlockCoupon;

    /// <summary>
    /// When true, rate and time come only from PushEvolStats; when false, Popup computes them from
    /// the item table.
    /// </summary>
    private bool m_showPushStat;
    private float m_pushPossibility;
    private int m_pushHour;
    private int m_pushMinute;
    private int m_pushSecond;
    private int m_failCount;

    /// <summary>
    /// Popup
    /// </summary>
    /// <param name="origItem"></param>
    /// <param name="ingredientDict"> key: item code, value: count </param>
    /// <param name="useStatPush">
    /// true : use EvolutionAdminController's push statistics
    /// false : use calculated possibility data from XmlLoader,
    ///         with timer
    /// </param>
    public void Popup(ClientItemData origItem, Dictionary<int, int> ingredientDict,
        int failCount, EvolutionPanel.State curState, bool hasUnlockCoupon, bool useStatPush = false)
    {
        // Reset the group's offset first; only the in-progress branch below moves it.
        m_hideOnProgress.transform.localPosition = Vector3.zero;
        m_showPushStat = useStatPush;
        m_hasUnlockCoupon = hasUnlockCoupon;
        m_failCount = failCount;

        // get item data from table
        ItemTableXmlLoader table = SystemManager.Instance.itemTbl;
        ItemTableData itemData = table.GetItem((uint)origItem.code);

        // save item iid
        m_itemGUID = origItem.iid;

        // setup item views
        bool evolLocked = origItem.IsEvolLocked;
        m_itemFrom.PutItem(origItem.code, origItem.level, evolLocked);
        m_itemTo.PutItem((int)itemData.m_evolResultItem, origItem.level, evolLocked);   // 진화 결과의 레벨 변환은 0레벨로 변환되므로 origItem.level로 해준다

        // setup ingredient views
        m_ingIsEnough = EvolutionIngredientView.SetIngredientsOnViewGroup(
            m_ingredientView, origItem.code, ingredientDict);

        // Index 2 is used for a locked item at Start, 0 for an unlocked one, -1 for State.None,
        // and 1 for every other state.
        int btnSwitchIndex;
        if (curState == EvolutionPanel.State.Start)
        {
            if (evolLocked)
            {
                btnSwitchIndex = 2;

                if (m_hasUnlockCoupon)
                {
                    // With a coupon the toggle goes to state 1 with text "1"; without one it goes
                    // to state 0 with the evolutionUnlockDisabled caramel price.
                    m_unlockPrice.SetToggleState(1);
                    m_unlockPrice.Text = "1";
                }
                else
                {
                    m_unlockPrice.SetToggleState(0);
                    m_unlockPrice.Text =
                        SystemConstants.ItemPrice.evolutionUnlockDisabled.ToString();
                }
            }
            else
            {
                btnSwitchIndex = 0;
                // Evolve is enabled only when the ingredients suffice.
                m_evolveBtn.controlIsEnabled = m_ingIsEnough;
            }
        }
        else if (curState == EvolutionPanel.State.None)
        {
            btnSwitchIndex = -1;
        }
        else
        {
            btnSwitchIndex = 1;
            // Cancel is enabled only in State.Ingredients; in the other in-progress states
            // m_hideOnProgress is moved 1000 units up.
            bool cancelEnabled = (curState == EvolutionPanel.State.Ingredients);
            m_cancelBtn.controlIsEnabled = cancelEnabled;
            float garbageOffsetY = (cancelEnabled) ? 0f : 1000f;
            m_hideOnProgress.transform.localPosition = Vector3.up * garbageOffsetY;
        }
        m_confirmBtnSwitch.SwitchButton(btnSwitchIndex);

        // Runs before the fail bonus text below, using the m_failCount already stored.
        UpdateComponentEnabledState(evolLocked);

        // calculate fail bonus of this panel's item only
        int failBonus = m_failCount * SystemConstants.Chance.evolutionFailBonus;
        string failBonus_short = string.Empty;
        // With zero failures the long labels keep their old text and the short label is cleared,
        // while the fail bonus group was already set to UI_NotLoaded.
        if (m_failCount > 0)
        {
            // failCount >= 1
            ui_stringTbl table2 = DefaultDBAccessor.Instance.UIStringTable;
            string failBonusFmt = table2.GetPreloadedRow(4108).text;
            m_evFailCount.Text  = string.Empty; // xml에 failCount 문자열이 없다
            m_evFailBonus.Text  = string.Format(failBonusFmt, failBonus);

            if (curState == EvolutionPanel.State.Start)
            {
                // The short bonus, such as "(+15%)" for a bonus of 15, appears only at Start.
                failBonus_short = string.Format("(+{0}%)", failBonus);
            }
        }
        m_evFailBonus_short.Text = failBonus_short;

        // Table values are used only when push stats are off. The rate is divided by 100 as a
        // float, so m_evolRate 2550 shows 25.5%.
        if (!m_showPushStat)
        {
            // setup possibility calculation
            m_pushPossibility = (float)itemData.m_evolRate / 100;

            // store current time and push stat(timer)
            // setup timer
            int seconds = (int)itemData.m_evolCooltime;

            // The cooldown is split into hours, minutes and seconds: 3725 s gives 1, 2 and 5,
            // shown by UpdateStats as 01:02:05.
            m_pushHour = seconds / c_secondsPerHour;
            seconds = seconds % c_secondsPerHour;
            m_pushMinute = seconds / c_secondsPerMinute;
            seconds = seconds % c_secondsPerMinute;
            m_pushSecond = seconds;

            // tells controller to draw this
            UpdateStats();
        }

        // make itself enabled
        Activate();
        m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
        // This is set before BringIn, so a dismiss transition still running from a prior close
        // will not deactivate the reopened panel.
        m_doNotDeactivate = true;
        m_mainPanel.BringIn();

        StartCoroutine(AlignTitleP());
    }

    private IEnumerator AlignTitleP()
    {
        yield return 0;  // wait for next frame
        // Requires a DialogComponentAlign on the grandparent transform, looked up one frame after
        // Popup.
        transform.parent.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
    }

    // for both push message and non-push
    private void UpdateStats()
    {
        // The float is printed as is, with no rounding format.
        m_evPossibility.Text = string.Format("{0}%", m_pushPossibility);
        m_evTime.Text = string.Format("{0:00}:{1:00}:{2:00}",
            m_pushHour, m_pushMinute, m_pushSecond);
    }

    private void UpdateComponentEnabledState(bool evolLocked)
    {
        // Each group gets UI_Loaded when its condition holds and UI_NotLoaded otherwise:
        // m_evolAvailableGroup follows the locked state and m_evolDisabledGroup the unlocked
        // state.
        TagLayerID enabledIfEvolLocked = (evolLocked) ? TagLayerID.UI_Loaded : TagLayerID.UI_NotLoaded;
        TagLayerID enabledIfEvolUnlocked = (!evolLocked) ? TagLayerID.UI_Loaded : TagLayerID.UI_NotLoaded;
        // The fail bonus group is visible only when there are failures.
        TagLayerID enabledIfFailBonus = (m_failCount > 0) ? TagLayerID.UI_Loaded : TagLayerID.UI_NotLoaded;

        SystemUtil.SetLayerRecursively(m_evolAvailableGroup, enabledIfEvolLocked);
        SystemUtil.SetLayerRecursively(m_evolDisabledGroup, enabledIfEvolUnlocked);
        SystemUtil.SetLayerRecursively(m_failBonusGroup, enabledIfFailBonus);

        m_itemFrom.UpdateLockedStateView(evolLocked);
        m_itemTo.UpdateLockedStateView(evolLocked);
    }

    /// <summary>
    /// 락 상태일 경우 Possibility statistics도 바뀌어야 하지만, currently not in service
    /// </summary>
    public void PushEvolStats(float evPossibility, int hour, int minute, int second)
    {
        // Ignored unless the panel is active and Popup was given useStatPush true, so
        // table-derived values are never overwritten.
        if (PanelActivated && m_showPushStat)
        {
            m_pushPossibility = evPossibility;
            m_pushHour = hour;
            m_pushMinute = minute;
            m_pushSecond = second;
            UpdateStats();
        }
    }

    private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        TutorialManager tutMgr = SystemManager.Instance.tutorialManager;
        if (tutMgr.InTutorialMode)
        {
            // Reaching the end of the popup transition in tutorial chunk "10-Select" advances the
            // tutorial.
            switch (tutMgr.UserDefinedChunkID)
            {
            case "10-Select":
                tutMgr.NextState();
                break;
            default:
                break;
            }
        }
    }

    public override void OnTutorialNotify(TutorialNotifyInfo info)
    {
        TutorialInputBlockController blocker = GlobalUIManager.instance.TutorialInputBlocker;

        // In chunk "10-PutOnAnvil" all input except the evolve button is blocked, with the arrow
        // pointing up-left.
        if (info.Type == TutorialNotifyInfoType.DESTINATION_POINTING)
        {
            switch (info.UserDefinedChunkID)
            {
            case "10-PutOnAnvil":
                blocker.BlockAllOtherArea(
                    m_evolveBtn, InputBlockerArrowDirection.UpLeft, true);
                break;
            default:
                break;
            }
        }
    }

    #region event handlers
    public void OnEvStartBtn()
    {
        TutorialManager tutMgr = SystemManager.Instance.tutorialManager;
        if (tutMgr.InTutorialMode)
        {
            switch (tutMgr.UserDefinedChunkID)
            {
            case "10-PutOnAnvil":
                tutMgr.NextState();
                break;
            default:
                break;
            }
        }

        // With no subscribers the dialog stays open, though the tutorial step above has already
        // advanced.
        if (StartRequested != null)
        {
            StartRequested(m_itemGUID);
            OnCloseBtn();
        }
    }
    public void OnEvCancelBtn()
    {
        // With no subscribers nothing happens and the dialog stays open.
        if (CancelRequested != null)
        {
            CancelRequested(m_itemGUID);
            OnCloseBtn();
        }
    }
    public void OnEvUnlockBtn()
    {
        MessageController msgBox = GlobalUIManager.instance.MessageBox;
        // With a coupon, OK confirms by coupon and Cancel by caramel, and a close button is added.
        // Without a coupon, only the caramel confirmation is offered.
        if (m_hasUnlockCoupon)
        {
            msgBox.Popup(7021, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB(OnEvUnlockConfirmCoupon),
                new MsgBtnCB(OnEvUnlockConfirmCaramel));
            msgBox.SetOKButtonStyle(MessageController.ButtonIcon.EvolUnlock, 1, 8021);
            msgBox.SetCancelButtonStyle(MessageController.ButtonIcon.Caramel,
                SystemConstants.ItemPrice.evolutionUnlockDisabled, 8020);
            msgBox.SwapButtons();

            msgBox.EnableCloseBtn(true);
        }
        else
        {
            MessageController.BuiltText msgText = MessageController.BuildFormatMessage(7008,
                SystemConstants.ItemPrice.evolutionUnlockDisabled);
            msgBox.Popup(msgText, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnEvUnlockConfirmCaramel), null);
        }
    }
    private void OnEvUnlockConfirmCaramel()
    {
        int caramel = SystemManager.Instance.userInfo.caramel;

        // A balance below the unlock price sends no request; instead a notice appears whose OK
        // opens the caramel charge panel.
        if (caramel < SystemConstants.ItemPrice.evolutionUnlockDisabled)
        {
            // not enough caramel
            MessageController msgBox = GlobalUIManager.instance.MessageBox;
            msgBox.Popup(7011, MSG_BTN_STYLE.OK,
                new MsgBtnCB(GlobalUIManager.instance.ChargePanel.PopupCaramel));
        }
        else
        {
            DoRequestEvUnlock(false);
        }
    }
    private void OnEvUnlockConfirmCoupon()
    {
        DoRequestEvUnlock(true);
    }
    #endregion

    private void DoRequestEvUnlock(bool useCoupon)
    {
        PacketDef packet;
        // Nothing is sent if a request is not allowed or no packet is available; the coupon choice
        // is sent as 1 or 0.
        if (IsOkToRequest &&
            SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.EvolutionUnlock, out packet))
        {
            BeginQueryState(true);

            (packet as EvolutionUnlockSR).RequestEvolutionUnlock(ResponseEvUnlock,
                                                                 m_itemGUID,
                                                                 (useCoupon) ? 1 : 0);
        }
    }
    private void ResponseEvUnlock(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();

            MessageController msgBox = GlobalUIManager.instance.MessageBox;
            if (resultCode == 0)
            {
                RecvEvolUnlock recvBox = (RecvEvolUnlock)recvData;

                // switch evolution button
                m_confirmBtnSwitch.SwitchButton(0);
                m_evolveBtn.controlIsEnabled = m_ingIsEnough;

                // The local balance is replaced by the server's dbCash value.
                SystemManager.Instance.userInfo.caramel = recvBox.dbCash;

                // The owner is notified, then both item views are redrawn as unlocked.
                if (ItemUnlocked != null) { ItemUnlocked(m_itemGUID); }
                UpdateComponentEnabledState(false);
                msgBox.Popup(7022, MSG_BTN_STYLE.OK);
            }
            else
            {
                // 카라멜 부족, 아이템 소실
                switch (resultCode)
                {
                // Codes -1 and -3 have their own messages; any other failure shows the global
                // error popup.
                case -1:
                    msgBox.Popup(7013, MSG_BTN_STYLE.OK);
                    break;
                case -3:
                    msgBox.Popup(7014, MSG_BTN_STYLE.OK);
                    break;
                default:
                    msgBox.PopupGlobalError(resultCode, true, true);
                    break;
                }

                DebugUtil.Warning("EvolutionConfirmController : error code " + resultCode, false);
            }
        }
    }

    #region event handler
    public void OnCloseBtn()
    {
        GlobalItemToolTipController itemTooltip = GlobalUIManager.instance.ItemToolTipPanel;
        // An open item tooltip is closed along with the dialog.
        if (itemTooltip.PanelActivated) { itemTooltip.Close(false); }

        // Cleared so that OnEndTransition deactivates the panel after this dismiss.
        m_doNotDeactivate = false;
        m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
        m_mainPanel.Dismiss();
    }
    private void OnEndTransition(UIPanelBase panel, EZTransition transition)
    {
        if (!m_doNotDeactivate)
        {
            Deactivate();
        }
    }
    #endregion
}
