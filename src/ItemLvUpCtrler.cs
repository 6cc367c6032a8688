/*
 * Runs a three-phase item enchant dialog (Ask, Process, Result) for one inventory item. PopUp
 * reads the item and its table row, fills the level, count and price texts, starts the large icon
 * load and brings the panel in at Ask. The yes button checks the leaf balance and sends an
 * inventory action request. OnReceiveLvUp maps the result code, deducts leaf, consumes a coupon
 * for the non-normal types, updates the level or level-up count and enters Process. UpdateProgress
 * fills the bar in real time, then OnProgressFull shows Result with success or fail text, sound
 * and button layout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ItemLvUpCtrler : BaseNetworkPanel
{
  /// <summary>
  /// Selects the next level and the request's seq value; Level4 always targets level 4, and
  /// LimitBreak and Level4 each consume one item of a fixed code when a result arrives.
  /// </summary>
  public enum EnchantType
  {
    Normal = 0,
    LimitBreak,
    Level4,
  };

  [SerializeField]
  private UIStateToggleBtn m_BigIconBack;
  [SerializeField]
  private SimpleSprite m_bigIcon;
  [SerializeField]
  private SpriteText m_curLevelText;
  [SerializeField]
  private SpriteText m_nextLevelText;
  [SerializeField]
  private SpriteText m_LvCountText;
  [SerializeField]
  private UIProgressBar m_progress;
  /// <summary>
  /// Seconds of real time the bar takes to fill; UpdateProgress divides elapsed time by it, so it
  /// must be positive.
  /// </summary>
  [SerializeField]
  private float m_progressFullTime = 2.0f;
  /// <summary>
  /// realtimeSinceStartup when the Process phase began, set in OnReceiveLvUp just before the phase
  /// switch.
  /// </summary>
  private float m_progressBtnTime = 0.0f;
  private bool m_LvUpResult = false;
  [SerializeField]
  private UIStateToggleBtn m_SuccessTextBack;
  [SerializeField]
  private SpriteText m_SuccessLevelText;
  [SerializeField]
  private SpriteText m_FailLevelText;

  [SerializeField]
  private UIButton m_yesBtn;
  [SerializeField]
  private ItemEnchantLevelIcon m_enchantLevel;
  [SerializeField]
  private UIButton m_OkBtn;
  [SerializeField]
  private SNSButtonSelector m_sendMsgBtn;
  [SerializeField]
  private Transform m_okBtnCenterPos;
  [SerializeField]
  private GameObject m_levelCountGroup;
  [SerializeField]
  private GameObject m_levelCount_LimitBreak;
  [SerializeField]
  private UIStateToggleBtn m_priceLeaf;
  [SerializeField]
  private UIStateToggleBtn m_level4Coupon;
  private int m_LvUpPrice;

  /// <summary>
  /// Indexed by casting Item_LvUp_Phase to int, so element order must be Ask, Process, Result.
  /// </summary>
  [SerializeField]
  private UIStateToggleBtn[] m_PhaseBack = new UIStateToggleBtn[3];
  public enum Item_LvUp_Phase
  { Ask = 0, Process, Result, };
  private Item_LvUp_Phase m_currentPhase;

  [SerializeField]
  private ItemToolTipController m_ToolTipCtrler;

  private int m_item_gu_id;
  private ClientItemData m_itemData;
  private ItemTableData m_tableData;

  /// <summary>
  /// True while the dialog is open; OnEndTransition deactivates only when it is false, so a PopUp
  /// made before a close transition finishes keeps the panel active.
  /// </summary>
  private bool m_doNotDeactivate;

  /// <summary>
  /// OK button position used when the send-message button is shown; captured once at init and
  /// restored by SetButtonStatus.
  /// </summary>
  private Vector3 m_okBtnOriginalLocalPos;

  private EnchantType m_enchantType;

  /// <summary>
  /// Set when a failure leaves the level-up count unchanged; the Result phase shows popup 1117 once
  /// and clears it.
  /// </summary>
  private bool m_needToShowCntProtectionMsg;

  protected override void OnInitPanelCtrl()
  {
    base.OnInitPanelCtrl();
    m_okBtnOriginalLocalPos = m_OkBtn.transform.localPosition;
  }

  public void PopUp(int item_gu_id, EnchantType type)
  {
    m_doNotDeactivate = true;

    Activate();

    ItemManager itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
    m_enchantType = type;
    m_item_gu_id = item_gu_id;
    m_itemData = itemMgr.GetItemFromGUID(m_item_gu_id);
    m_tableData = itemMgr.itemTbl.GetItem((uint)m_itemData.code);

    SetPhaseActive(Item_LvUp_Phase.Ask);
    m_curLevelText.Text = "Lv." + m_itemData.level.ToString();
    m_nextLevelText.Text = "Lv." + GetNextLevel().ToString();
    m_LvCountText.Text = m_itemData.levelup_count.ToString() + " / 7";
    bool isWeapon = (m_tableData.m_class == cItemClass.ItemClass.weapon);
    // The price is also the amount OnYesBtn compares with the user's leaf and the base of the
    // shortfall shown when it is too low.
    m_LvUpPrice = ItemLvUpPrice.GetPrice(isWeapon, m_tableData.m_level_limit, (int)m_tableData.m_grade);
    m_priceLeaf.Text = m_LvUpPrice.ToString();

    m_enchantLevel.EnchantLevel = m_itemData.level;
    string iconDataPath = FileSystemUtil.bigItemIconPath + m_tableData.m_iconDataPath + "_l";

    var bls = SystemManager.Instance.bundleLoadSystem;
    // In package mode the icon comes from a bundle, with a PNG extension and the Resources prefix;
    // otherwise it is loaded by plain path. Both callbacks set the same sprite texture.
    if (bls.packageMode)
    {
      FileSystemUtil.AttachPNGExtension(ref iconDataPath);
      bls.LoadIconData("Assets/Resources/" + iconDataPath, OnIconTextureLoadEnd);
    }
    else
    {
      FileSystemUtil.Instance.CoInstanceLoadTexture(iconDataPath, LoadBigIconCB, null, true);
    }

    m_BigIconBack.SetToggleState("Ask");

    m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
    UIPanelManager.instance.BringIn(m_mainPanel);

    StartCoroutine(AlignTitleP());
  }

  IEnumerator AlignTitleP()
  {
    // Waits one frame so alignment runs after the panel has been activated and brought in.
    yield return null;
    transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
  }

  public void OnIconTextureLoadEnd(UnityEngine.Object obj)
  {
    Texture t = (Texture)obj;
    m_bigIcon.SetTexture((Texture2D)t);
  }


  /// <summary>
  /// Example: a level 2 item gives 3 for Normal or LimitBreak, and 4 for Level4 whatever its
  /// current level.
  /// </summary>
  private int GetNextLevel()
  {
    if (m_enchantType == EnchantType.Level4)
      return 4;

    return m_itemData.level + 1;
  }

  /// <summary>
  /// Shows one phase's background and hides the others. Process also starts UpdateProgress; Result
  /// picks text and sound from m_LvUpResult, lays out buttons, restores the enchant level icon and
  /// shows any pending count-protection message.
  /// </summary>
  private void SetPhaseActive(Item_LvUp_Phase phase)
  {
    m_currentPhase = phase;

    switch (m_currentPhase)
    {
      case Item_LvUp_Phase.Ask:
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Process].gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Result].gameObject, false);
        SetObjEnable(m_progress.gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Ask].gameObject, true);
        SetAskStateObjects();
        break;
      case Item_LvUp_Phase.Process:
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Result].gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Ask].gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Process].gameObject, true);
        SetObjEnable(m_progress.gameObject, true);
        StartCoroutine(UpdateProgress());
        break;
      case Item_LvUp_Phase.Result:
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Process].gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Ask].gameObject, false);
        SetObjEnable(m_progress.gameObject, false);
        SetObjEnable(m_PhaseBack[(int)Item_LvUp_Phase.Result].gameObject, true);
        if (m_LvUpResult)
        {
          SetObjEnable(m_SuccessTextBack.gameObject, true);
          SetObjEnable(m_FailLevelText.gameObject, false);
          UISoundManager.instance.PlayUIAdditionalSound(UIAdditionalSoundType.item_up_success);
        }
        else
        {
          SetObjEnable(m_SuccessTextBack.gameObject, false);
          SetObjEnable(m_FailLevelText.gameObject, true);
          UISoundManager.instance.PlayUIAdditionalSound(UIAdditionalSoundType.item_up_failed);
        }
        SetButtonStatus();

        m_enchantLevel.EnchantLevel = m_itemData.level;

        if (m_needToShowCntProtectionMsg)
        {
          GlobalUIManager.instance.MessageBox.Popup(1117, MSG_BTN_STYLE.OK);
          m_needToShowCntProtectionMsg = false;
        }
        break;
    }
  }

  /// <summary>
  /// Switches renderers and colliders on the object and its children instead of calling SetActive,
  /// so the object stays active and its scripts keep running. GetComponentsInChildren skips
  /// inactive children, so those are left unchanged.
  /// </summary>
  private void SetObjEnable(GameObject go, bool bEnable)
  {
    if ((go.renderer != null) && (go.renderer.enabled != bEnable))
    {
      go.renderer.enabled = bEnable;
    }
    if ((go.collider != null) && (go.collider.enabled != bEnable))
    {
      go.collider.enabled = bEnable;
    }

    Renderer[] r = go.GetComponentsInChildren<Renderer>();
    foreach (Renderer child in r)
    {
      child.enabled = bEnable;
    }

    Collider[] c = go.GetComponentsInChildren<Collider>();
    foreach (Collider child in c)
    {
      child.enabled = bEnable;
    }
  }
  /// <summary>
  /// LimitBreak shows its own count group; the other types show the normal count group with the
  /// leaf price for Normal and the coupon for Level4.
  /// </summary>
  private void SetAskStateObjects()
  {
    if (EnchantType.LimitBreak == m_enchantType)
    {
      SetObjEnable(m_levelCount_LimitBreak, true);
      SetObjEnable(m_levelCountGroup, false);
    }
    else
    {
      SetObjEnable(m_levelCount_LimitBreak, false);
      SetObjEnable(m_levelCountGroup, true);

      bool normal = (EnchantType.Normal == m_enchantType);
      SetObjEnable(m_priceLeaf.gameObject, normal);
      SetObjEnable(m_level4Coupon.gameObject, !normal);
    }
  }
  /// <summary>
  /// The send-message button appears only after a success, for a user whose login type is not 0 and
  /// whose item is level 5 or higher; otherwise the OK button moves to the centre. Example: a
  /// success to level 6 with login type 0 gives a centred OK button alone.
  /// </summary>
  private void SetButtonStatus()
  {
    bool isGuestUser = (SystemManager.Instance.userInfo.userLoginType == 0);
    bool meetsLevelCondition = (m_itemData.level >= 5);

    if (false == isGuestUser && meetsLevelCondition && m_LvUpResult)
    {
      m_sendMsgBtn.gameObject.SetActive(true);
      m_OkBtn.transform.localPosition = m_okBtnOriginalLocalPos;
    }
    else
    {
      m_sendMsgBtn.gameObject.SetActive(false);
      m_OkBtn.transform.localPosition = m_okBtnCenterPos.localPosition;
    }
  }
  /// <summary>
  /// Value is elapsed real time over m_progressFullTime; with 2 seconds, 1 second in gives 0.5.
  /// Once it passes 1 the loop calls OnProgressFull and ends. Real time keeps it independent of
  /// Time.timeScale.
  /// </summary>
  IEnumerator UpdateProgress()
  {
    while (true)
    {
      float deltaTime = Time.realtimeSinceStartup - m_progressBtnTime;
      float Value = deltaTime / m_progressFullTime;

      if (Value > 1.0f)
      {
        Value = 1.0f;
        OnProgressFull();
        break;
      }

      m_progress.Value = Value;
      yield return null;
    }
  }

  private void OnYesBtn()
  {
    if (false == IsOnRequest)
    {
      // Every enchant type is checked against the leaf price here; the not_enough_leaf result code
      // leads to the same popup.
      if (SystemManager.Instance.userInfo.leaf < m_LvUpPrice)
      {
        ShowLeafNotEnughPopup();
      }
      else
      {
        RequestLvUp();
        TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
        if (tutorialManager.InTutorialMode && tutorialManager.UserDefinedChunkID == "9-Upgrade")
        {
          tutorialManager.NextState();
        }
      }
    }
  }
  private void OnNoBtn()
  {
    ClosePanel();
  }
  private void OnOKBtn()
  {
    ClosePanel();
  }
  private void ClosePanel()
  {
    // Cleared before MoveBack so OnEndTransition deactivates the panel once the back transition
    // completes.
    m_doNotDeactivate = false;
    m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
    UIPanelManager.instance.MoveBack();
  }
  void OnEndTransition(UIPanelBase panel, EZTransition transition)
  {
    if (!m_doNotDeactivate)
    {
      Deactivate();
    }

    TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
    if (tutorialManager.InTutorialMode && tutorialManager.UserDefinedChunkID == "9-Confirm")
    {
      tutorialManager.NextState();
    }
  }

  void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
  {
    TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;

    if (tutorialManager.InTutorialMode)
    {
      switch (tutorialManager.UserDefinedChunkID)
      {
        case "9-LevelUp":
          tutorialManager.NextState();
          break;
      }
    }
  }
  /// <summary>
  /// During the "9-Upgrade" step, input is blocked everywhere except the yes button, with an arrow
  /// pointing at it.
  /// </summary>
  public override void OnTutorialNotify(TutorialNotifyInfo info)
  {
    TutorialInputBlockController blocker = GlobalUIManager.instance.TutorialInputBlocker;
    switch (info.Type)
    {
      case TutorialNotifyType.Begin_Request_Packet:
        switch (info.UserDefinedChunkID)
        {
          case "9-Upgrade":
            blocker.BlockAllOtherArea(m_yesBtn, InputBlockerArrowDirection.UpLeft, true);
            break;
        }
        break;
    }
  }

  // Net
  void RequestLvUp()
  {
    // BeginQueryState here is paired with EndQueryState at the start of OnReceiveLvUp.
    if (IsOkToRequest)
    {
      PacketDef packet = null;
      if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out packet))
      {
        BeginQueryState(true);

        TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
        // Integer division groups tutorial major states by hundreds: MajorState 905 gives 9, so
        // the request carries the dummy seq -100 instead of the type-based value.
        bool sendDummyIndex = tutorialManager.InTutorialMode && (tutorialManager.MajorState / 100 == 9);

        ReqInvenActionData data;
        data.invenIdx = m_item_gu_id;
        data.reqType = InvenActionType.inchen;
        if (sendDummyIndex)
        {
          data.seq = -100; // Dummy Index
        }
        else
        {
          // Outside that tutorial, seq follows the enchant type: -200 for LimitBreak, -300 for
          // Level4, 0 for Normal.
          switch (m_enchantType)
          {
            case EnchantType.LimitBreak:
              data.seq = -200;
              break;
            case EnchantType.Level4:
              data.seq = -300;
              break;
            default:
              data.seq = 0;
              break;
          }
        }

        (packet as ItemSR).RequestItemAction(OnReceiveLvUp, data);
      }
    }
  }
  void OnReceiveLvUp(System.Object recvData, int resultCode)
  {
    if (IsOkToReceiveData)
    {
      EndQueryState();

      bool enchantSuccess = false;
      bool levelupCt = true;

      bool stopLogic = false;
      // NoError and the two failed_enchant codes go on to the Process phase, and levelupCt tells
      // whether a failure raises the level-up count. Every other code shows a popup and returns,
      // leaving the dialog in Ask.
      switch ((PktRecvErrorCode)resultCode) // packet error code
      {
        case PktRecvErrorCode.NoError:
          stopLogic = false;
          enchantSuccess = true;
          levelupCt = true;
          break;
        case PktRecvErrorCode.not_enough_leaf: // leaf 부족
          ShowLeafNotEnughPopup();
          stopLogic = true;
          break;
        case PktRecvErrorCode.no_levelup_item:
          GlobalUIManager.instance.MessageBox.Popup(1112, MSG_BTN_STYLE.OK);
          stopLogic = true;
          break;
        case PktRecvErrorCode.failed_enchant_with_reward:
          stopLogic = false;
          enchantSuccess = false;
          levelupCt = true;
          break;
        case PktRecvErrorCode.failed_enchant_without_reward:
          stopLogic = false;
          enchantSuccess = false;
          levelupCt = false;
          break;

        default:
          GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
          stopLogic = true;
          break;
      }
      if (stopLogic)
      {
        DebugUtil.Warning("OnReceiveLvUp: error = " + resultCode);
        return;
      }

      // Only the first element is read: its invenIdx names the item and its invenResult is
      // subtracted from leaf.
      RecvInvenActionData[] data = (RecvInvenActionData[])recvData;
      if (data != null)
      {
        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        ItemManager userItems = userInfo.user.reactor.itemMgr;
        m_progress.Value = 0.0f;
        // Must be set before SetPhaseActive starts UpdateProgress; otherwise elapsed time would be
        // measured from an old value and the bar could finish at once.
        m_progressBtnTime = Time.realtimeSinceStartup;

        m_BigIconBack.SetToggleState("Progress");
        SetPhaseActive(Item_LvUp_Phase.Process);
        // The enchant level icon shows 0 while in progress; the Result phase resets it from
        // m_itemData.level.
        m_enchantLevel.EnchantLevel = 0;

        userInfo.leaf -= data[0].invenResult;

        // Level4 and LimitBreak each remove one item of their matching code; Normal leaves
        // couponCode at 0 and removes nothing.
        int couponCode = 0;
        switch (m_enchantType)
        {
          case EnchantType.LimitBreak:
            couponCode = 600006;
            break;
          case EnchantType.Level4:
            couponCode = 600005;
            break;
        }
        if (couponCode != 0)
        {
          userItems.RemoveItemInvenCount(userItems.GetItemFromItemCode(couponCode).iid, 1);
        }

        // The result text is prepared now, while Process runs, so it is ready when OnProgressFull
        // switches to Result.
        m_LvUpResult = enchantSuccess;
        if (!m_LvUpResult)
        {
          SetEnchantFailResultText();

          // With-reward failures raise the stored level-up count; without-reward failures leave it
          // and queue the protection message.
          if (levelupCt)
          {
            userItems.IncLevelup_count(data[0].invenIdx);
          }
          else
          {
            m_needToShowCntProtectionMsg = true;
          }
        }
        else
        {
          if (m_item_gu_id != data[0].invenIdx)
          {
            DebugUtil.Error("OnReceiveLvUp wrong ID send = " + m_item_gu_id + ", recv = " + data[0].invenIdx);
          }
          DebugUtil.Log("OnReceiveLvUp:data[0] guid = " + data[0].invenIdx + ", gold = " + data[0].invenResult);
          DebugUtil.Log("OnReceiveLvUp:GetNextLevel() : " + GetNextLevel());
          // The success text is set only when the item manager accepts the move to GetNextLevel().
          if (userItems.TryItemLvUpTo(data[0].invenIdx, GetNextLevel()))
          {
            SetEnchantSuccessResultText();
          }
        }

        m_ToolTipCtrler.UpdateUIByItemLvChange();
      }
    }
  }

  private void SetEnchantFailResultText()
  {
    // Shows the level that was tried, e.g. "Level 4" after a failed try from 3.
    m_FailLevelText.Text = "Level " + GetNextLevel().ToString();
  }
  /// <summary>
  /// Reads m_itemData.level after TryItemLvUpTo and uses it to index the effect tables, so it must
  /// lie within their range. Weapons show attack gain and armour shows defence gain, to two
  /// decimals; other classes get an empty format and so empty text. Equipped items at or above
  /// m_enchantEffectLimitLv also get the enchant effect attached.
  /// </summary>
  private void SetEnchantSuccessResultText()
  {
    PcInfo user = SystemManager.Instance.userInfo.user;
    ItemManager userItems = user.reactor.itemMgr;

    int currentLevel = m_itemData.level;
    bool equipped = (null != userItems.GetEquipFromGUID(m_itemData.iid));

    m_SuccessLevelText.Text = "Level " + currentLevel.ToString();

    string textFormat = string.Empty;
    float increaseValue = 0f;

    bool applyEnchantFX = currentLevel >= ItemManager.m_enchantEffectLimitLv && equipped;

    switch (m_tableData.m_class)
    {
      case cItemClass.ItemClass.weapon:
        textFormat = "[#FFFFFF]ATK [#FF0000]+ {0:F2}";
        increaseValue = m_tableData.m_attack * Item_Enchant_EffectTable.attackEffect[currentLevel];
        if (applyEnchantFX)
        {
          userItems.costumeChanger.AttachEnchantWeaponEffect(user.GetWeapon(0).gameObject, currentLevel);
        }
        break;
      case cItemClass.ItemClass.armor:
        textFormat = "[#FFFFFF]DEF [#FF0000]+ {0:F2}";
        increaseValue = m_tableData.m_defense * Item_Enchant_EffectTable.deffenceEffect[currentLevel];
        if (applyEnchantFX)
        {
          userItems.costumeChanger.AttachEnchantArmorEffect(currentLevel);
        }
        break;
    }

    m_SuccessTextBack.Text = string.Format(textFormat, increaseValue);
  }

  private void OnProgressFull()
  {
    // Result is shown only when no request is pending.
    if (false == IsOnRequest)
    {
      SetPhaseActive(Item_LvUp_Phase.Result);
      m_BigIconBack.SetToggleState("Result");
    }
  }
  public void LoadBigIconCB(Texture returnTexture, System.Object loadval)
  {
    m_bigIcon.SetTexture((Texture2D)returnTexture);
  }

  private void OnChargeLeaf()
  {
    GlobalUIManager.instance.ChargePanel.PopupLeaf();
  }
  /// <summary>
  /// Example: a price of 300 with 120 leaf fills the row 1010 text with 180, after its C++-style
  /// wildcards are converted to C# format slots. The first button opens the leaf charge panel.
  /// </summary>
  private void ShowLeafNotEnughPopup()
  {
    MessageController msg = GlobalUIManager.instance.MessageBox;
    PopupTbl popupMsgTbl = msg.popupMsgTbl;
    PopupTblRow row = popupMsgTbl.GetPreloadedRow(1010);
    string strLAcion = SystemUtil.ConvertIntWildcardCpp2Csharp(row.text);
    int needMoreLeaf = m_LvUpPrice - SystemManager.Instance.userInfo.leaf;

    string title = row.title;
    string msgStr = string.Format(strLAcion, needMoreLeaf);
    msg.Popup(title, msgStr, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB[] { OnChargeLeaf, null });
  }

  private void OnSendMsgBtn()
  {
    // The item text arrives later in OnItemTextForMessage, which closes the dialog and opens the
    // friend message picker titled with row 10007 and filled from row 10006 with the item name and
    // level.
    DefaultDBAccessor.Instance.ItemInfoTable.Query(m_itemData.code, OnItemTextForMessage, 0);
  }
  void OnItemTextForMessage(ItemTextInfo text)
  {
    ClosePanel();

    ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;
    string lvUp = uiStrTbl.GetPreloadedRow(10007).text;
    string itemName = text.name;
    int level = m_itemData.level;

    string msgFormat = uiStrTbl.GetPreloadedRow(10006).text;
    string result = string.Format(msgFormat, itemName, level);

    GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(lvUp, result, SNSMessageType.TreasureBox);
  }
}
