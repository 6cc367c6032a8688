/*
 * Drives the item detail popup. PopUp loads the item record and its table row, sets the button
 * states and the description group, asks ItemTextBaker for the item text and loads the large icon.
 * The panel is shown only after the baked text arrives, and for chest items only after the
 * treasure notice reply. Each action handler wraps its InvenAction or TreasureOpen request in
 * BeginQueryState/EndQueryState and applies the reply to the local ItemManager and user
 * currencies. Every handler relies on the fields PopUp sets, and on close m_needUpdateInven
 * decides how the caller refreshes.
 */
using System;
using UnityEngine;
using midetorJson;
using static cItemEquipStyle;


public class ItemToolTipController : BaseNetworkPanel, ITextLoadable
{
	/// <summary>
	/// Seconds per minute. UpdateComboTime uses it to split the remaining combo seconds into
	/// minutes and seconds.
	/// </summary>
	private const int c_secToMin = 60;
	private const int c_secToHour = 60 * 60;
	private const int c_secToDay = 60 * 60 * 24;
	/// <summary>
	/// Try-count colour used while levelup_count is below ItemManager.m_itemLvMax. 187/255 scales
	/// the green channel into the 0..1 range that Color expects.
	/// </summary>
	private static readonly Color c_colorTryCount_normal = new Color(1.0f, 187.0f / 255.0f, 0.0f);
	/// <summary>
	/// UpdateItemLvUpTryCount applies this colour once levelup_count reaches
	/// ItemManager.m_itemLvMax.
	/// </summary>
	private static readonly Color c_colorTryCount_limit = new Color(255.0f, 0.0f, 0.0f);
	/// <summary>
	/// levelResetCouponAvailable sums stacks of this code across the hero inventory. Any positive
	/// total lets a level reset be paid with a coupon instead of caramel.
	/// </summary>
	public const int c_lvResetCouponCode = 600001;
	/// <summary>
	/// When CheckButtonState finds this code in the inventory and the item has no level-up tries
	/// yet, it puts the reset switch in state 1.
	/// </summary>
	public const int c_level4CouponCode = 600005;
	/// <summary>
	/// When CheckButtonState finds this code in the inventory and the item is at the try cap below
	/// level 7, it puts the level-up switch in state 1.
	/// </summary>
	public const int c_breakLimitCouponCode = 600006;

	/// <summary>
	/// ProcessEquip reads the target slot's icon from this to find and unequip whatever already
	/// occupies that slot.
	/// </summary>
	[SerializeField] private InventoryCtrler m_invenCtrl;

	/// <summary>
	/// Opened by ResponseTreasureOpen after a successful open, to show the reward.
	/// </summary>
	[SerializeField] private TreasureOpenPanelController m_treasureOpenCtrl = null;

    //buttons
    [SerializeField] private UIButton m_equipBtn;
    [SerializeField] private UIButton m_unEquipBtn;
	[SerializeField] private UIButton m_sellBtn;
    [SerializeField] private UIButton m_ResetBtn;
    [SerializeField] private UIButton m_lvUpBtn;
    [SerializeField] private ButtonSwitch m_equipBtnSwitch;

    //texts
    [SerializeField] private UIStateToggleBtn m_titleItemName;
    [SerializeField] private SimpleSprite m_bigIcon;
	[SerializeField] private SpriteText m_description;
	[SerializeField] private SpriteText m_description2;
	[SerializeField] private SpriteText m_jobLimitText = null;
	[SerializeField] private SpriteText m_char_lv_Limit_Text = null;
	[SerializeField] private SpriteText m_lvUp_Try_Count_Text = null;
    [SerializeField] private SpriteText m_lvUp_Try_Count_Static_Text = null;

    [SerializeField] private UIStateToggleBtn m_sell_leaf;
    [SerializeField] private ItemEnchantLevelIcon m_enchantLevel;
    [SerializeField] private UIStateToggleBtn m_reset_caramel;
    [SerializeField] private UIStateToggleBtn m_key;

    //treasure
    [SerializeField] private UIStateToggleBtn m_keyForOpen;
    [SerializeField] private SpriteText m_remainingComboTime;
    [SerializeField] private SpriteText m_bonusOpenCount;
    [SerializeField] private SpriteText[] m_bonusRate;

    [SerializeField] private GameObject m_descNormalGroup;
    [SerializeField] private GameObject m_descTreasureGroup;
    [SerializeField] private UIStateToggleBtn m_openBonusGroup;

    [SerializeField] private ButtonSwitch m_lvUpBtnSwitch;
    [SerializeField] private ButtonSwitch m_resetBtnSwitch;
    [SerializeField] private UIStateToggleBtn m_breakLimitCostIcon;
    [SerializeField] private UIStateToggleBtn m_level4CostIcon;

	[SerializeField] private ItemLvUpCtrler m_LvUpCtrler;
    [SerializeField] private ItemSellQuantityPanel m_sellQtyCtrler;

    /// <summary>
    /// Set by PopUp. It receives inventory and equip refresh calls. OnCloseBtn clears it only when
    /// a deferred refresh was pending.
    /// </summary>
    IItemToolTipCaller m_caller;
	ClientItemData m_itemData;
	ItemTableData m_tableData;

	/// <summary>
	/// Slot sent in the most recent equip or unequip request. PlayItemEquipSound picks its sound
	/// from it after the reply.
	/// </summary>
	int m_lastEquipPos;
	/// <summary>
	/// Inventory GUID of the shown item. It is -1 until PopUp sets it, and it is sent as invenIdx
	/// or boxIdx in every request.
	/// </summary>
	int m_itemGUID = -1;
	/// <summary>
	/// Cached coupon total, where -1 means not yet counted. PopUp sets it back to -1 so the next
	/// check rescans, and a successful coupon reset decrements it.
	/// </summary>
	int m_lvResetCouponCount = -1;
	/// <summary>
	/// Layout positions captured in OnInitPanelCtrl. CheckButtonState restores them first, then
	/// hides elements by moving them 3000 units back along z.
	/// </summary>
	Vector3 m_sellPos = Vector3.zero;
	Vector3 m_lvUp_Try_Count_TextPos = Vector3.zero;
	Vector3 m_lvUp_Try_Count_Static_TextPos = Vector3.zero;

	ItemTextBaker m_textBaker = null;
    ItemInfoTbl m_infoTbl = null;
    ItemManager m_itemMgr = null;
	/// <summary>
	/// True while the popup is up. OnEndTransition deactivates the panel only when this is false,
	/// and OnCloseBtn clears it before moving back.
	/// </summary>
	bool m_doNotDeactive = false;
	/// <summary>
	/// Quantity chosen for a sale. It is set before the confirm dialog and sent as seq by
	/// RequestSell.
	/// </summary>
	int m_sellQuantity = 0;

    public ItemToolTipController() 
	{
        m_doNotDeactive = false;
        m_sellQuantity = 0;
	}

    /// <summary>
    /// Created on first use and then reused for every text request.
    /// </summary>
    ItemTextBaker TextBaker
    {
        get
        {
            if (m_textBaker == null) m_textBaker = new ItemTextBaker();
            return m_textBaker;
        }
    }

    /// <summary>
    /// Fetched from DefaultDBAccessor on first read and cached.
    /// </summary>
    ItemInfoTbl infoTbl
    {
        get
        {
            if (m_infoTbl == null) m_infoTbl = DefaultDBAccessor.Instance.ItemInfoTable;
            return m_infoTbl;
        }
    }

    /// <summary>
    /// True while the level-up or sell-quantity sub-panel is open. Handlers that check it return
    /// early, so the tooltip cannot act underneath those panels.
    /// </summary>
    private bool Locked
    {
        get
        {
            return m_LvUpCtrler.PanelActivated || m_sellQtyCtrler.PanelActivated;
        }
    }
	/// <summary>
	/// Refresh owed to the caller on close. None does nothing, Local calls UpdateInventory and
	/// Server calls UpdateFromServer; both of the latter then call UpdateEquip.
	/// </summary>
	enum invenUpdate 
	{
		None = 0,
		Local,
		Server
	}

	invenUpdate m_needUpdateInven = invenUpdate.None;

	/// <summary>
	/// Set by SetDescriptionGroup when the table class is chest. It decides the text layout, the
	/// notice request and whether the combo timer is stopped on close.
	/// </summary>
	bool m_isTreasure = false;
	/// <summary>
	/// Format string taking minutes then seconds, loaded from a preloaded UI string row.
	/// </summary>
	string m_openComboTimeFmt;
	/// <summary>
	/// Notice entry matching this chest's code. Its cnt drives the bonus text and its lastTime
	/// drives the combo countdown.
	/// </summary>
	RecvTreasureNotice m_treasureInfo;

	private TreasureOpenPanelController treasureOpenCtrl { get { return m_treasureOpenCtrl; } }

	/// <summary>
	/// Queries the live item manager of the main character rather than the cached m_itemMgr.
	/// </summary>
	public bool itemExists
	{
		get 
		{ 
            ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
            return (_itemMgr.GetInvenFromGUID(this.m_itemGUID) != null);		}
	}

	string m_itemLvUpCountText;

	/// <summary>
	/// Reads the try-count suffix and the combo-time format from preloaded rows. A bare "times"
	/// suffix gets a leading space so it does not run into the number.
	/// </summary>
	private void LoadString ()
	{
		ui_stringTbl textTbl = DefaultDBAccessor.Instance.UIStringTable;
		var textRow = textTbl.GetPreloadedRow(1018);
		m_itemLvUpCountText = textRow.text;
		m_openComboTimeFmt = textTbl.GetPreloadedRow(4501) .text;

		if(m_itemLvUpCountText.Equals("times"))
		{
			m_itemLvUpCountText = " times";
		}
	}

	//##################################
	//ITextLoadable

	public void InitTextFromTable (IUITextBank textbank)
	{
		// The supplied text bank is ignored; strings come straight from the preloaded table.
		LoadString();
	}
	
	public void OnTextLoaded (string str)
	{
	}

	//################################

    protected override void OnInitPanelCtrl()
    {
		base.OnInitPanelCtrl();
		// Captured once at init, so later repositioning in CheckButtonState can always be undone.
		m_sellPos = m_sellBtn.transform.localPosition;
		m_lvUp_Try_Count_TextPos = m_lvUp_Try_Count_Text.transform.localPosition;
		m_lvUp_Try_Count_Static_TextPos = m_lvUp_Try_Count_Static_Text.transform.localPosition;
        m_description.Text = String.Empty;
        m_description2.Text = String.Empty;
    }

	bool m_needOpenPopup;
	bool m_isEquip;

	/// <summary>
	/// Entry point that must run before any handler, because it sets m_itemMgr, m_caller,
	/// m_itemGUID, m_itemData and m_tableData. CheckButtonState runs before SetDescriptionGroup so
	/// that, for chests, the latter's equip switch state 2 wins. The panel itself is brought in
	/// later by ShowPopup, once text (and, for chests, the notice) arrives.
	/// </summary>
	public void PopUp(IItemToolTipCaller caller, bool isEquip, int item_gu_id, int oldIndex)
	{
        m_itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
        m_caller = caller;
		m_itemGUID = item_gu_id;
		// Looked up by GUID, and its code selects the table row on the next line.
		m_itemData = m_itemMgr.GetItemFromGUID(item_gu_id);
		m_tableData = m_itemMgr.itemTbl.GetItem((uint)m_itemData.code);
		m_isEquip = isEquip;

		CheckButtonState(isEquip);
		SetDescriptionGroup();

		// Forces the next levelResetCouponAvailable call to rescan the inventory for coupons.
		m_lvResetCouponCount = -1;

		LoadString();

		// Placeholder title shown until OnTextBakingComplete supplies the baked name.
		m_titleItemName.Text = "unidentified";

		UpdateItemLvUpTryCount ();
		m_sell_leaf.Text = m_tableData.m_sell_leaf.ToString();
		m_level4CostIcon.Text = "1";
		m_breakLimitCostIcon.Text = "1";

		m_key.Text = SystemManager.Instance.userInfo.arenaKey.ToString ();

		// The query state opened here is closed by OnTextBakingComplete. m_needOpenPopup lets
		// ShowPopup bring the panel in exactly once.
		this.BeginQueryState();
		m_needOpenPopup = true;

        TextBaker.RequestText_GUID(m_itemData.iid, OnTextBakingComplete);

        // Large icon path is the big-icon folder plus the table's icon path plus "_l".
        string path = FileSystemUtil.bigItemIconPath + m_tableData.m_iconDataPath + "_l";
        BundleLoadSystem loadSys = SystemManager.Instance.bundleLoadSystem;

        // In package mode the bundle loader needs the full asset path with a .png extension.
        // Otherwise the texture is loaded through the FileSystemUtil coroutine with LoadBigIconCB.
        if (loadSys.packageMode)
        {
            FileSystemUtil.AttachPNGExtension(ref path);
            loadSys.LoadIconData("Assets/Resources/" + path, OnIconTextureLoadEnd);
        }
        else
        {
            FileSystemUtil.Instance.CoInstanceLoadTexture(path, LoadBigIconCB, null, true);
        }
    }

    /// <summary>
    /// Maps the sprite over the whole texture. For example, a 256x256 texture gives lower-left
    /// pixel (0,255) and 256x256 dimensions, and then UpdateUVs applies them.
    /// </summary>
    public void OnIconTextureLoadEnd(UnityEngine.Object obj)
    {
        Texture texture = (Texture)obj;
        m_bigIcon.SetTexture((Texture2D)texture);

        int width = texture.width;
        int height = texture.height;
        m_bigIcon.SetLowerLeftPixel(0, height - 1);
        m_bigIcon.SetPixelDimensions(width, height);
        m_bigIcon.UpdateUVs();
    }

    /// <summary>
    /// Does nothing when a request is already pending or no packet is free, in which case a chest
    /// popup is not shown.
    /// </summary>
    private void DoRequestTreasureNotice()
    {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TreasureNotice, out packet))
        {
            BeginQueryState();
            (packet as TreasureNoticeSR).RequestTreasureNotice(ResponseTreasureNotice);
        }
    }

    /// <summary>
    /// On success, finds the notice entry whose grade equals this chest's code, writes the bonus
    /// rate to every bonus label, starts the combo timer and finally shows the popup.
    /// </summary>
    private void ResponseTreasureNotice(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();

            if (resultCode == (int)ResultCode.SUCCESS)
            {
                RecvDataDefault a = (RecvDataDefault)recvData;
                RecvTreasureNotice[] result = (midetorJSON.MapToObject< RecvTreasureNotice[] >(a.data));
                // Starts from an empty notice, so cnt stays at its default when no entry matches.
                // If several entries match, the last one wins.
                m_treasureInfo = new RecvTreasureNotice();
                for (int i = 0; i < result.Length; ++i)
                {
                    if (result[i].grade == m_itemData.code)
                        m_treasureInfo = result[i];
                }

                // The per-friend bonus is cast to int before multiplying. For example, a bonus of
                // 5 with cnt 3 gives 15, shown as "15%".
                int bonusRate = (int)m_tableData.m_evolRateBonusPerFriend * m_treasureInfo.cnt;
                string bonusRateText = bonusRate + "%";
                for (int i = 0; i < m_bonusRate.Length; ++i) 
                {
                    m_bonusRate[i].Text = bonusRateText;
                }

                StartComboTimeUpdate();
                ShowPopup();
            }
            else
            {
                // On failure the query state is still ended, but ShowPopup is not called.
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
                DebugUtil.Warning("ResponseTreasureNotice error with code : " + resultCode);
            }
        }
    }

    /// <summary>
    /// Guarded by m_needOpenPopup, so a later re-bake from UpdateUIByItemLvChange does not bring
    /// the panel in a second time.
    /// </summary>
    void ShowPopup()
    {
        if (m_needOpenPopup)
        {
            m_needOpenPopup = false;
            m_doNotDeactive = true;
            UIPanelManager.instance.BringIn(base.transform.parent.name);
            // Temporary delegate; OnPopupTransitionEnd advances a waiting tutorial step after the
            // bring-in.
            m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
        }
    }

    /// <summary>
    /// Moves the bonus group to the UI layer so it renders. It shows "MAX" once cnt reaches
    /// m_evolCooltime and "x" plus the count below that, e.g. "x2".
    /// </summary>
    void StartComboTimeUpdate()
    {
        SystemUtil.SetLayerRecursively(m_openBonusGroup.gameObject, TagLayerID.UI);

        var cnt = m_treasureInfo.cnt;
        var isMax = cnt >= (int)m_tableData.m_evolCooltime;
        m_bonusOpenCount.Text = isMax ? "MAX" : "x" + cnt;

        // Cancels any earlier repeating call before starting a fresh one-second tick that fires
        // immediately.
        CancelInvoke();
        InvokeRepeating("UpdateComboTime", 0.0f, 1.0f);
    }

    public void StopComboTimeUpdate()
    {
        // Hides the bonus group by moving it to the invisible layer and resets the count text.
        SystemUtil.SetLayerRecursively(m_openBonusGroup.gameObject, TagLayerID.Invisible);
        m_bonusOpenCount.Text = "x0";

        CancelInvoke();
    }

    void UpdateComboTime()
    {
        const int comboTime = 60 * 10; // 10분
        int now = SystemManager.Instance.serverTime.CurrentServerTime;
        // Remaining seconds of the window since lastTime. For example, lastTime 1000 and now 1250
        // give 600 - 250 = 350, shown as 5 minutes 50 seconds.
        int diffTime = comboTime - (now - m_treasureInfo.lastTime);
        if(diffTime > 0)
        {
            int remain = diffTime;
            int min = remain / c_secToMin;
            remain %= c_secToMin;
            int sec = remain;
            m_remainingComboTime.Text = string.Format(m_openComboTimeFmt, min, sec);
        }
        else
        {
            // Once the window has passed, ticking stops and the bonus group is hidden.
            StopComboTimeUpdate();
        }
    }

    /// <summary>
    /// Advances the tutorial only when it is waiting in one of the two item-selection chunks.
    /// </summary>
    private void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
    {
        TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
        if (tutorialMgr.InTutorialMode)
        {
            switch(tutorialMgr.UserDefinedChunkID)
            {
                case "3-SelectItem":
                case "9-SelectItem":
                    tutorialMgr.NextState();
                    break;
            }
        }
    }

	/// <summary>
	/// On entering the equip or level-up tutorial chunk, blocks input everywhere except that button
	/// and points an arrow at it.
	/// </summary>
	public override void OnTutorialNotify (TutorialNotifyInfo info)
	{
        TutorialInputBlockController blocker = GlobalUIManager.instance.TutorialInputBlocker;

        switch (info.Type)
        {
            case TutorialNotifyInfoType.CHUNK_ENTER:
                switch (info.UserDefinedChunkID)
                {
                    case "3-Equip":
                        blocker.BlockAllOtherArea(m_equipBtn, InputBlockerArrowDirection.UpLeft, true);
                        break;

                    case "9-LevelUp":
                        blocker.BlockAllOtherArea(m_lvUpBtn, InputBlockerArrowDirection.UpLeft, true);
                        break;
                }
                break;
        }
	}

	/// <summary>
	/// Closes the query state opened by PopUp and fills the name, colour and descriptions. Chests
	/// keep only the first description line and request the notice, which shows the popup later.
	/// Other items get job and level limits plus the enchant level and show immediately. The blank
	/// and colon padding runs last so both branches get it.
	/// </summary>
	public void OnTextBakingComplete(ItemTextBaker.Result result)
	{
		EndQueryState();
        m_titleItemName.Text = result.name;
        m_titleItemName.spriteText.Color = result.nameColor;
        m_description.Text = result.detailedDesc;
		m_description2.Text = result.detailedDesc2;
		if (m_isTreasure)
		{
			m_keyForOpen.Text = m_tableData.m_evolRate.ToString();
			m_enchantLevel.EnchantLevel = 0;

			// A split count of 2 keeps everything before the first newline as element 0.
			m_description.Text = m_description.text.Split(new char[]{'\n'}, 2)[0];

            DoRequestTreasureNotice();
		}
		else
		{
			m_jobLimitText.Text = result.jobLimit;
			m_char_lv_Limit_Text.Text = result.charLevelLimit;

			m_jobLimitText.Text = SystemUtil.AddBlanckText(m_jobLimitText.Text);
			m_char_lv_Limit_Text.Text = SystemUtil.AddBlanckText(m_char_lv_Limit_Text.Text);

			m_enchantLevel.EnchantLevel = m_itemData.level;
            ShowPopup();
		}

		m_description.Text = SystemUtil.AddBlanckText(m_description.Text);
        m_description2.Text = SystemUtil.AddColonText(m_description2.Text);
	}

    /// <summary>
    /// Ignored while a sub-panel is open. Clearing m_doNotDeactive lets OnEndTransition deactivate
    /// the panel after MoveBack. A pending refresh is applied once, after which the caller
    /// reference is dropped.
    /// </summary>
    void OnCloseBtn()
    {
        if (Locked) return;

        CancelInvoke();

        m_doNotDeactive = false;
        m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
        if (m_needUpdateInven != invenUpdate.None)
        {
            if (m_needUpdateInven == invenUpdate.Local)
                m_caller.UpdateInventory();
            else
                m_caller.UpdateFromServer();
            m_caller.UpdateEquip();
            m_caller = null;
            m_needUpdateInven = invenUpdate.None;
        }
        UIPanelManager.instance.MoveBack();
    }

    /// <summary>
    /// Skips deactivation while m_doNotDeactive is set, so only a close transition deactivates the
    /// panel.
    /// </summary>
    private void OnEndTransition(UIPanelBase panel, EZTransition transition)
    {
        if (!m_doNotDeactive)
        {
            if (m_isTreasure)
            {
                StopComboTimeUpdate();
            }

            Deactivate();
        }
    }

	/// <summary>
	/// Coroutine-path counterpart of OnIconTextureLoadEnd, applying the same full-texture mapping.
	/// </summary>
	public void LoadBigIconCB(Texture returnTexture, object loadval )
    {
        m_bigIcon.SetTexture(returnTexture as Texture2D);

        int width = returnTexture.width;
        int height = returnTexture.height;
        m_bigIcon.SetLowerLeftPixel(0, height - 1);
        m_bigIcon.SetPixelDimensions(width, height);
        m_bigIcon.UpdateUVs();
    }

    //#########
    //Item Level Up

    public void UpdateUIByItemLvChange()
    {
        // Re-bakes the text from the modified m_itemData rather than by GUID, so local level
        // changes show before any server refresh. A pending Server refresh is not downgraded to
        // Local.
        UpdateItemLvUpTryCount();
        CheckButtonState(m_isEquip);
        TextBaker.RequestText_FromData(m_itemData, OnTextBakingComplete);

        if (m_needUpdateInven == invenUpdate.None)
            m_needUpdateInven = invenUpdate.Local;
    }

    //##########################
    public void UpdateItemLvUpTryCount()
	{
		// For example, 3 tries with the loaded suffix shows as "3 times". The colour switches to
		// the limit colour once the count reaches m_itemLvMax.
		int nps = m_itemData.levelup_count;
		bool max = (nps >= ItemManager.m_itemLvMax);

        m_lvUp_Try_Count_Text.Text = nps + m_itemLvUpCountText;
		m_lvUp_Try_Count_Text.Color = max ? c_colorTryCount_limit : c_colorTryCount_normal;
	}

    /// <summary>
    /// Checks CanEquip locally first so the error message appears without a server round trip.
    /// </summary>
    void OnEquipBtn()
    {
        if (Locked) return;
        if (!IsOkToRequest) return;

        ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
        EquipResultCode can = _itemMgr.CanEquip(m_itemData.iid);
        if (can != EquipResultCode.success)
        {
            HeroItemIconManager.DisplayEquipErrorMessage(can);
            return;
        }
        RequestEquip(true);
    }

    /// <summary>
    /// Sends an InvenAction with seq set to the target slot. Equip derives the slot from
    /// FindEquipPos on the inventory item, while unequip uses the equipped item's Iorder.
    /// </summary>
    void RequestEquip(bool isEquip)
    {
        if (!IsOkToRequest) return;

        PacketDef packetBase = null;
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out packetBase))
        {
            // The query state starts before the slot check, which is why the invalid-slot path
            // ends it again before returning.
            BeginQueryState();
            ReqInvenActionData p = new ReqInvenActionData();
            p.invenIdx = m_itemGUID;

            if (isEquip == true)
            {
                //장비하기
                ClientItemData item = m_itemMgr.GetInvenFromGUID(m_itemGUID);

                int equipPos = (int)m_itemMgr.FindEquipPos(item.code);
                if (ItemManager.IsValidEquipPos(equipPos) == false)
                {
                    DebugUtil.Warning("RequestEquip: find equip error! pos = " + equipPos);
                    EndQueryState();
                    return;
                }
                p.seq = equipPos;
                // Kept so PlayItemEquipSound can choose the sound when the reply arrives.
                m_lastEquipPos = p.seq;

                p.reqType = InvenActionType.equip;
                (packetBase as ItemSR).RequestItemAction(OnReceiveEquip, p);
            }
            else
            {
                //장비 해제 하기
                ClientItemData item = m_itemMgr.GetEquipFromGUID(m_itemGUID);
                p.seq = item.Iorder;
                m_lastEquipPos = p.seq;

                p.reqType = InvenActionType.unequip;
                (packetBase as ItemSR).RequestItemAction(OnReceiveUnEquip, p);
            }
        }
    }

    /// <summary>
    /// Error codes map to specific popups, with a global error as the fallback. On success a GUID
    /// mismatch is only logged, then ProcessEquip applies the change locally before the sound, the
    /// close and any tutorial step.
    /// </summary>
    void OnReceiveEquip(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();

            if (resultCode != (int)(ResultCode.SUCCESS))
            {
                MessageController msgBox = GlobalUIManager.instance.MessageBox;

                switch (resultCode)
                {
                    case (int)ResultCode.NOT_EXIST_ITEM:
                        msgBox.Popup(1102, MSG_BTN_STYLE.OK);
                        break;

                    case (int)ResultCode.INVENTORY_SPACE_FULL:
                        msgBox.Popup(1003, MSG_BTN_STYLE.OK);
                        break;

                    case (int)ResultCode.ITEM_DIFF_ERROR:
                        msgBox.Popup(5010, MSG_BTN_STYLE.OK);
                        break;

                    default:
                        msgBox.PopupGlobalError(resultCode, true, true);
                        break;
                }

                DebugUtil.Warning("OnReceiveEquip : error! result = " + resultCode);
            }
            else
            {
                RecvInvenActionData[] dt = (RecvInvenActionData[])recvData;
                if (dt != null)
                {
                    if (m_itemGUID != dt[0].invenResult)
                    {
                        DebugUtil.Error("OnReceiveEquip wrong ID send = " + m_itemGUID + ", recv = " + dt[0].invenResult);
                    }

                    DebugUtil.Log("OnReceiveEquip:data[0] = " + dt[0].invenResult);

                    if (ProcessEquip() == true)
                    {
                        PlayItemEquipSound();
                        // ProcessEquip has already refreshed the caller, so the close normally
                        // finds no pending refresh.
                        OnCloseBtn();

                        if (SystemManager.Instance.tutorialManager.InTutorialMode == true)
                        {
                            OnTutorialEquip();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only the "3-Equip" chunk sends funnel code 10 and advances the tutorial.
    /// </summary>
    void OnTutorialEquip()
    {
        TutorialManager tutorialMgr = SystemManager.Instance.tutorialManager;
        if (tutorialMgr.UserDefinedChunkID == "3-Equip")
        {
            SystemUtil.SendFunnelCode(10);
            tutorialMgr.NextState();
        }
    }

    /// <summary>
    /// Refused when the inventory is full, since the unequipped item has to return to an inventory
    /// slot.
    /// </summary>
    void OnUnEquipBtn()
    {
        if (Locked) return;

        if (m_itemMgr.isInvenFull() == true)
        {
            HeroItemIconManager.DisplayEquipErrorMessage(EquipResultCode.full);
            return;
        }

        RequestEquip(false);
    }

    /// <summary>
    /// Applies dt whenever it is non-null and ProcessUnEquip has run, then shows the global error
    /// for any non-success code.
    /// </summary>
    void OnReceiveUnEquip(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();


            RecvInvenActionData[] dt = (RecvInvenActionData[])recvData;
            if (dt != null)
            {
                if (m_itemGUID != dt[0].invenResult)
                {
                    DebugUtil.Error("OnReceiveUnEquip wrong ID send = " + m_itemGUID + ", recv = " + dt[0].invenResult);
                }

                if (ProcessUnEquip() == true)
                {
                    PlayItemEquipSound();
                    OnCloseBtn();
                }
            }
            if (resultCode != (int)(ResultCode.SUCCESS))
            {
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
            }
        }
    }

    /// <summary>
    /// Sound is picked by slot category. Any unknown slot plays the accessory sound and logs a
    /// warning.
    /// </summary>
    void PlayItemEquipSound()
    {
        UITownSceneSound eqSound;
        switch (m_lastEquipPos)
        {
            case (int)ItemManager.EquipPosType.Weapon:
                eqSound = UITownSceneSound.inventoryWeapon;
                break;
            case (int)ItemManager.EquipPosType.Armor:
                eqSound = UITownSceneSound.inventoryArmor;
                break;
            case (int)ItemManager.EquipPosType.Earring:
                //Fallthru
            case (int)ItemManager.EquipPosType.Necklace:
                //Fallthru
            case (int)ItemManager.EquipPosType.Bracelet:
                //Fallthru
            case (int)ItemManager.EquipPosType.Ring:
                eqSound = UITownSceneSound.inventoryAccessory;
                break;
            case (int)ItemManager.EquipPosType.QuickSlotA:
                //Fallthru
            case (int)ItemManager.EquipPosType.QuickSlotB:
                //Fallthru
            case (int)ItemManager.EquipPosType.QuickSlotC:
                eqSound = UITownSceneSound.inventoryQuickslot;
                break;
            default:
                eqSound = UITownSceneSound.inventoryAccessory;
                DebugUtil.Warning("PlayItemEquipSound : wrong item equip pos " + m_lastEquipPos);
                break;
        }
        UISoundManager.instance.PlayUIAdditionalSound((int)eqSound);
    }

    /// <summary>
    /// Only logs the call; no gift request is made.
    /// </summary>
    void OnGiftBtn()
    {
        if (Locked) return;
        DebugUtil.Log("ItemToolTipController:OnGiftBtn() is called! ");
    }

    /// <summary>
    /// Both CanLevelUp and IsBelowLevelMax must pass. Opening the level-up panel makes Locked true
    /// until it closes.
    /// </summary>
    void OnLvUpBtn()
    {
        if (Locked) return;

        if (m_itemMgr.CanLevelUp(m_itemData.iid) == false || m_itemMgr.IsBelowLevelMax(m_itemData.iid) == false)
        {
            DebugUtil.Log("can't Level Up ");
            return;
        }

        m_LvUpCtrler.PopUp(m_itemGUID, ItemLvUpCtrler.EnchantType.Normal);
    }

    //##################################
    //랜덤 강화수치 리셋

    private bool enoughCaramelToLvReset()
    {
        return SystemManager.Instance.userInfo.caramel >= SystemConstants.ItemPrice.itemLevelReset;
    }

    /// <summary>
    /// Counts only once per PopUp. It sums nps over every hero-slot item with the coupon code, so
    /// stacks of 2 and 1 give 3. ReadyInvenEnum must run before the GetNextInven loop.
    /// </summary>
    private bool levelResetCouponAvailable()
    {
        if (m_lvResetCouponCount == -1)
        {
            m_lvResetCouponCount = 0;

            ClientItemData item = null;
            m_itemMgr.ReadyInvenEnum((int)ItemManager.SlotType.HERO_ITEM_SLOT);
            while (m_itemMgr.GetNextInven(ref item) == true)
            {
                if (item.code == c_lvResetCouponCode)
                    m_lvResetCouponCount += item.nps;
            }
        }

        return m_lvResetCouponCount > 0;
    }

    /// <summary>
    /// diff is cost minus current caramel. For example, cost 30 with 10 caramel gives diff 20, so
    /// message 1205 is formatted with 20 and Yes opens the caramel charge panel. forceToShow shows
    /// the dialog even when diff is zero or below.
    /// </summary>
    private bool CheckCaramelAndShowDialog(int cost, bool forceToShow = false)
    {
        int diff = cost - SystemManager.Instance.userInfo.caramel;
        bool enough = (diff <= 0);

        if (!enough || forceToShow)
        {
            MessageController msgBox = GlobalUIManager.instance.MessageBox;
            ChargePanelController chargePanel = GlobalUIManager.instance.ChargePanel;

            MessageController.BuiltText text = MessageController.BuildFormatMessage(1205, diff);

            msgBox.Popup(text, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(chargePanel.PopupCaramel), null);
        }

        return enough;
    }

    /// <summary>
    /// With a coupon, one dialog offers coupon payment on OK and caramel on Cancel, with custom
    /// icons and swapped buttons. Without a coupon, the confirm appears only if caramel already
    /// covers the price.
    /// </summary>
    void OnLvResetBtn()
    {
        if (Locked) return;

        MessageController msgBox = GlobalUIManager.instance.MessageBox;

        if (levelResetCouponAvailable())
        {
            msgBox.Popup(1011, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB(OnLvResetCouponOK), new MsgBtnCB(OnLvResetCaramelOK));
            msgBox.SetOKButtonStyle(MessageController.ButtonIcon.LevelReset, 1, 8019);
            msgBox.SetCancelButtonStyle(MessageController.ButtonIcon.Caramel, SystemConstants.ItemPrice.itemLevelReset, 8018);
            msgBox.SwapButtons();
            msgBox.EnableCloseBtn(true);
        }
        else if (CheckCaramelAndShowDialog(SystemConstants.ItemPrice.itemLevelReset, false))
        {
            msgBox.Popup(1011, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB(OnLvResetCaramelOK), null);
        }
    }

    void OnLvResetCouponOK()
    {
        RequestLvReset(true);
    }

    /// <summary>
    /// Caramel is rechecked here because the balance may have changed while the dialog was open.
    /// </summary>
    void OnLvResetCaramelOK()
    {
        if (CheckCaramelAndShowDialog(SystemConstants.ItemPrice.itemLevelReset, false))
            RequestLvReset(false);
    }

    void RequestLvReset(bool usingCoupon)
    {
        if (!IsOkToRequest) return;

        PacketDef packetBase = null;
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out packetBase))
        {
            BeginQueryState();
            // Remembered for OnReceiveLvReset, which uses it rather than the reply to decide
            // whether a coupon was spent.
            m_usingLvResetCoupon = usingCoupon;

            ReqInvenActionData p;
            p.invenIdx = m_itemGUID;
            p.reqType = InvenActionType.reset_inchen;
            p.seq = usingCoupon ? -200 : 0; //0안쓰면 캬라멜 소모

            (packetBase as ItemSR).RequestItemAction(OnReceiveLvReset, p);
        }
    }

    private bool m_usingLvResetCoupon;

    /// <summary>
    /// NOT_ENOUGH_CASH forces the charge dialog and then continues into the data handling below.
    /// The other error codes return after their popup. On success the item's level, try count and
    /// vested flag are zeroed locally and caramel is taken from invenResult.
    /// </summary>
    void OnReceiveLvReset(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();

            MessageController msgBox = GlobalUIManager.instance.MessageBox;

            if (resultCode != (int)(ResultCode.SUCCESS))
            {
                switch (resultCode)
                {
                    case (int)ResultCode.NOT_ENOUGH_CASH:
                        CheckCaramelAndShowDialog(SystemConstants.ItemPrice.itemLevelReset, true);
                        break;

                    case (int)ResultCode.IIDX_ALREADY_EXISTS:
                        msgBox.Popup(1012, MSG_BTN_STYLE.OK);
                        return;

                    default:
                        msgBox.PopupGlobalError(resultCode, true, true);
                        DebugUtil.Error("OnReceiveLvReset: error = " + resultCode);
                        return;
                }
            }

            RecvInvenActionData[] dt = (RecvInvenActionData[])recvData;
            if (dt != null)
            {
                if (m_itemGUID != dt[0].invenIdx)
                {
                    DebugUtil.Error("OnReceiveLvReset wrong ID send = " + m_itemGUID + ", recv = " + dt[0].invenIdx);
                }

                m_itemData.level = 0;
                m_itemData.levelup_count = 0;
                m_itemData.vested = 0;
                
                // For this request, invenResult carries the new caramel balance.
                SystemManager.Instance.userInfo.caramel = dt[0].invenResult;
                UpdateItemLvUpTryCount();
                UpdateUIByItemLvChange();
                
                if (m_usingLvResetCoupon)
                {
                    // A spent coupon changes the inventory on the server, so the caller reloads
                    // from the server on close. This overrides the Local value that
                    // UpdateUIByItemLvChange just set.
                    m_needUpdateInven = invenUpdate.Server;
                }
                
                if (m_usingLvResetCoupon) 
                    m_lvResetCouponCount--;
                msgBox.Popup(1013, MSG_BTN_STYLE.OK);
            }
        }
    }

    //##################################
    //아이템 판매

    private void OnSellBtn()
    {
        if (Locked) return;

        // Stacks of more than one ask for a quantity; a single item goes straight to confirmation
        // with quantity 1.
        m_sellQuantity = m_itemData.nps;

        if (m_sellQuantity > 1)
        {
            m_sellQtyCtrler.Popup(m_sellQuantity, OnSellQuantityConfirmed);
        }
        else
        {
            OnSellQuantityConfirmed(1);
        }
    }

    /// <summary>
    /// A quantity of 0 is treated as cancel and does nothing. The price shown is sell_leaf times
    /// quantity, e.g. 50 x 3 = 150, inserted after converting the row's C++-style wildcards to C#
    /// placeholders.
    /// </summary>
    private void OnSellQuantityConfirmed(int qty)
    {
        if (qty != 0)
        {
            m_sellQuantity = qty;
            MessageController msgBox = GlobalUIManager.instance.MessageBox;
            PopupTbl popupTable = msgBox.popupMsgTbl;
            PopupTblRow row = popupTable.GetPreloadedRow(1005);
            string content = SystemUtil.ConvertIntWildcardCpp2Csharp(row.text);
            string contentFinal = string.Format(content, m_tableData.m_sell_leaf * m_sellQuantity);

            msgBox.Popup(row.title, contentFinal, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB(OnSellOK), null);
        }
    }

    void OnSellOK()
    {
        RequestSell();
    }

    void RequestSell()
    {
        if (!IsOkToRequest) return;

        PacketDef packetBase = null;
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.InvenAction, out packetBase))
        {
            BeginQueryState();

            ReqInvenActionData p;
            p.invenIdx = m_itemGUID;
            p.reqType = InvenActionType.sell;
            // For a sell request, seq carries the quantity rather than a slot.
            p.seq = m_sellQuantity;

            (packetBase as ItemSR).RequestItemAction(OnReceiveSell, p);
        }
    }

    /// <summary>
    /// invenResult carries the new leaf balance. The sold quantity is removed locally, and only
    /// when that succeeds does the sell sound play and the popup close. The query state ends after
    /// all of this, including the error popup.
    /// </summary>
    void OnReceiveSell(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            RecvInvenActionData[] dt = (RecvInvenActionData[])recvData;
            if (dt != null)
            {
                if (m_itemGUID != dt[0].invenIdx)
                {
                    DebugUtil.Error("OnReceiveSell wrong ID send = " + m_itemGUID + ", recv = " + dt[0].invenIdx);
                }
                DebugUtil.Log("OnReceiveSell:data[0] guid = " + dt[0].invenIdx + ", gold = " + dt[0].invenResult);

                SystemManager.Instance.userInfo.leaf = dt[0].invenResult;

                if (ProcessRemoveCount(m_sellQuantity) == true)
                {
                    UISoundManager.instance.PlayUIAdditionalSound((int)UITownSceneSound.inventorySell);
                    OnCloseBtn();
                }
            }

            if (resultCode != (int)(ResultCode.SUCCESS))
            {
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
            }

            EndQueryState();
        }
    }

    void OnTreasureOpenBtn()
    {
        DoRequestTreasureOpen();
    }

    /// <summary>
    /// Sends the box GUID and code with the character's level and job. isKey is always 0 from this
    /// button.
    /// </summary>
    private void DoRequestTreasureOpen()
    {
        PacketDef packet;
        if (IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TreasureOpen, out packet))
        {
            BeginQueryState();

            ReqTreasureOpen req;
            req.boxIdx = m_itemGUID;
            req.bCode = m_itemData.code;
            PcInfo m_pcInfoData = SystemManager.Instance.characterSceneMain.mainPC as PcInfo;
            req.cLevel = m_pcInfoData.Level;
            req.jobCode = (int)m_pcInfoData.Job;
            req.isKey = 0;

            (packet as TreasureOpenSR).RequestTreasureOpen(ResponseTreasureOpen, req);
        }
    }

    /// <summary>
    /// A SUCCESS result code still carries an ErrorNumber that decides the outcome. A lucky open
    /// counts as success, and a key shortage offers the key shop. Other ErrorNumbers with a SUCCESS
    /// code show nothing, and only a failed result code gets the global error.
    /// </summary>
    private void ResponseTreasureOpen(object recvData, int resultCode)
    {
        if (IsOkToReceiveData)
        {
            EndQueryState();

            MessageController msgBox = GlobalUIManager.instance.MessageBox;

            var recv = new RecvTreasureOpen();
            bool success = false;
            bool lucky = false;
            int errorNumber = -1;

            if (resultCode == (int)ResultCode.SUCCESS)
            {
                recv = (RecvTreasureOpen)recvData;

                switch (recv.ErrorNumber)
                {
                    case (int)TreasureOpenError.NONE:
                        success = true;
                        break;

                    case (int)TreasureOpenError.OPEN_SUCCESS_BY_LUCKY:
                        lucky = true;
                        success = true;
                        break;

                    case (int)TreasureOpenError.NOT_ENOUGH_KEY:
                        msgBox.Popup(1105, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(GlobalUIManager.instance.ChargePanel.PopupKey), null);
                        errorNumber = recv.ErrorNumber;
                        success = false;
                        break;

                    default:
                        errorNumber = recv.ErrorNumber;
                        success = false;
                        break;
                }
            }
            else
            {
                success = false;
            }

            if (success) // rwItem이 -1일때 문제. 지급받는 아이템이 아이템 테이블에 없을때 서버에서 꽝(-1)을 보내서 튜토리얼에서 문제
            {
                // 성공
                var itemTbl = SystemManager.Instance.itemTbl as ItemTableXmlLoader;
                // Validity of the reward code is passed as pushToInven, so an unknown reward code
                // is never pushed into the inventory.
                var isReceivedItemValid = itemTbl.isValidItemCode((uint)recv.rwItem);
                var data = ConsumeTreasureBox(m_itemGUID, recv, isReceivedItemValid);
                // The box was consumed locally, so a Local refresh on close is enough. The
                // treasure panel opens after the tooltip starts closing.
                m_needUpdateInven = invenUpdate.Local;
                OnCloseBtn();
                var par = new TreasureOpenPanelController.Parameter();
                par.boxCode = m_itemData.code;
                par.iconCode = "NormalKey";
                par.cost = (int)m_tableData.m_evolRate;
                par.equipCIdx = -1;
                treasureOpenCtrl.Popup(par, data, lucky);
            }
            else if(resultCode != (int)ResultCode.SUCCESS)
            {
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);

                DebugUtil.Log(string.Format("ResponseTreasureOpen error with resultCode : {0}, ErrorNumber : {1}", resultCode, errorNumber));
            }
        }
    }

    
    /// <summary>
    /// Opens the level-up panel in limit-break mode and marks a server refresh for when the tooltip
    /// closes.
    /// </summary>
    void OnBreakLimitBtn()
    {
        m_LvUpCtrler.PopUp(m_itemGUID, ItemLvUpCtrler.EnchantType.LimitBreak);
        m_needUpdateInven = invenUpdate.Server;
    }

    /// <summary>
    /// Same as OnBreakLimitBtn, but opens the level-up panel in level-4 mode.
    /// </summary>
    void OnLvUpTo4Btn()
    {
        m_LvUpCtrler.PopUp(m_itemGUID, ItemLvUpCtrler.EnchantType.Level4);
        m_needUpdateInven = invenUpdate.Server;
    }

    //#################################
    //보물 상자 관련

    public static ClientItemData ConsumeTreasureBox(int boxGUID, RecvTreasureOpen data, bool pushToInven = true)
    {
        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        ItemManager itemMgr = userInfo.user.reactor.itemMgr;
        
        var item = new ClientItemData();

        // 보물상자를 던전에서 얻었을 경우(GUID==-1) 소모시킬 보물상자 아이템이 없으므로 itemMgr.RemoveItemInvenCount() 실행시키지 않음.
        // 상자를 열어서 캬라멜을 얻을 경우, 얻은 캬라멜 값은 rwItem == caramel로 날라옴.
        if (boxGUID > 0)
        {
            itemMgr.RemoveItemInvenCount(boxGUID, 1);
        }

        // 받아온 CODE와 NUMBER로 들어있는 아이템 정보를 가져온다.
        item.code = data.rwItem;
        item.nps = data.rwPcs;

        if (SystemManager.Instance.itemTbl.isValidItemCode((uint)data.rwItem))
        {
            // ###############
            // 랜덤 보물상자일 경우 itemIdx 값이 없으므로 채워준다.
            item.iid = data.itemIdx;
            item.vested = data.vested;
            item.level = 0;
            item.levelup_count = 0;

            // 인벤에서 사용하는 iOrder값을 채워준다.
            item.Iorder = itemMgr.newMaxIorder();

            // ErrorNumber가 -300이 아닐 경우에만 인벤에 넣어줌.
            if (data.ErrorNumber != -300 && pushToInven == true)
            {
                itemMgr.TryPushInven(item.iid, item);
            }
        }
        else if (data.rwItem == 999999) // 결과가 코스믹 크럼(999999)일 경우
        {
            SystemManager.Instance.userInfo.leaf += data.rwPcs;
        }

        // 보물상자를 튜토리얼에서 얻었을 경우 GUID에 -1 값을 주게 되는데
        // 이는 newbee다. (귀엽군)
        if (boxGUID == -1)
        {
            // 상자의 종류에 맞는 재화 갱신
            userInfo.caramel = data.arenaKey;
        }
        else
        {
            // 상자의 종류에 맞는 재화 갱신
              userInfo.arenaKey = data.arenaKey;
        }

        return item;
    }

    /// <summary>
    /// Builds the reward item without adding it to the inventory. dbCash overwrites the currency
    /// matching payType, and any other pay type leaves currencies untouched.
    /// </summary>
    public static ClientItemData ConsumeWingBox(RecvTreasureWingOpen data, TreasureBoxMenuView.Data.PayType payType)
    {
        var userInfo = SystemManager.Instance.userInfo;

        var item = new ClientItemData();
        item.code = data.rwItem;
        item.iid = data.itemIdx;
        item.level = data.eqLv;

        switch (payType)
        {
            case TreasureBoxMenuView.Data.PayType.Caramel:
                userInfo.caramel = data.dbCash;
                break;


            case TreasureBoxMenuView.Data.PayType.Coin:
                userInfo.leaf = data.dbCash;
                break;

            case TreasureBoxMenuView.Data.PayType.Key:
                userInfo.arenaKey = data.dbCash;
                break;
        }

        return item;
    }

    /// <summary>
    /// Restores the saved layout, then picks ButtonSwitch states -1, 0 or 1. An equipped item moves
    /// the sell button off by z, and cannot_equip forces eq to -1. Wings or non-levelable items
    /// turn both level switches off and push the try texts off. For example, a levelable item with
    /// 0 tries holding the level-4 coupon gets lvupBtn 0 and lvResetBtn 1.
    /// </summary>
    private void CheckButtonState(bool isEquip)
	{
        m_sellBtn.transform.localPosition = m_sellPos;
        m_lvUp_Try_Count_Text.transform.localPosition = m_lvUp_Try_Count_TextPos;
        m_lvUp_Try_Count_Static_Text.transform.localPosition = m_lvUp_Try_Count_Static_TextPos;

        // Offset position: the saved sell position moved 3000 units back along z, used to hide
        // elements.
        Vector3 off = m_sellPos;
        off.z -= 3000.0f;


		bool isWing = (m_tableData.m_equip_slot == ItemEquipStyle.wing);

		bool canLvUp = m_itemMgr.CanLevelUp(m_itemData.iid);
		bool lvMax = (m_itemData.levelup_count >= ItemManager.m_itemLvMax);
		bool noTryCount = (m_itemData.levelup_count == 0);
		bool canUseResetCoupon = levelResetCouponAvailable();
		var lvMaxGrowth = m_itemData.level >= 7; // 장비 레벨 max = 7

		bool isBreakLimit = m_itemMgr.GetInvenFromItemCode(c_breakLimitCouponCode) != null;
		bool isLvUpTo4 = m_itemMgr.GetInvenFromItemCode(c_level4CouponCode) != null;

		int eq;
		if(isEquip)
		{
			eq = 1;
			m_sellBtn.transform.localPosition = off;
		}
		else eq = 0;

		int lvupBtn;
        int lvResetBtn;

        var can = m_itemMgr.CanEquip(m_itemData.iid);
        if (can == EquipResultCode.cannot_equip) eq = -1;

		if(!canLvUp || isWing)
		{
			lvupBtn = -1;
			lvResetBtn= -1;

			m_lvUp_Try_Count_Text.transform.localPosition = off;
            m_lvUp_Try_Count_Static_Text.transform.localPosition = off;
        }
        else
        {
            if (lvMax)
            {
                // At the try cap, state 1 needs the break-limit coupon and a level below 7;
                // otherwise the switch is -1.
                lvupBtn = (isBreakLimit && !lvMaxGrowth) ? 1 : -1;
                lvResetBtn = 0;
            }
            else
            {
                lvupBtn = 0;
                if (noTryCount)
                    lvResetBtn = isLvUpTo4 ? 1 : -1;
                else
                    lvResetBtn = 0;
            }
        }

		m_equipBtnSwitch.SwitchButton(eq);
        m_lvUpBtnSwitch.SwitchButton(lvupBtn);
        m_resetBtnSwitch.SwitchButton(lvResetBtn);
        // With a coupon the reset cost shows "1" in toggle state 1; otherwise it shows the caramel
        // price in state 0.
        if (canUseResetCoupon)
        {
            m_reset_caramel.Text = "1";
            m_reset_caramel.SetToggleState(1);
        }
        else
        {
			m_reset_caramel.Text = SystemConstants.ItemPrice.itemLevelReset.ToString();
            m_reset_caramel.SetToggleState(0);
        }
	}

	/// <summary>
	/// Chests show the treasure description group and get equip switch state 2. This overrides the
	/// state CheckButtonState set, so it must run after it.
	/// </summary>
	private void SetDescriptionGroup()
	{
		bool isTreasure = (m_tableData.m_class == cItemClass.ItemClass.chest);

		m_descNormalGroup.SetActive(!isTreasure);
		m_descTreasureGroup.SetActive(isTreasure);
		if (isTreasure)
		{
			m_equipBtnSwitch.SwitchButton(2);
		}

        m_isTreasure = isTreasure;
    }

    //##########################
    private bool ProcessEquip()
    {
        ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;

        // 장착 가능
        EquipResultCode can = _itemMgr.CanEquip(m_itemGUID);

        if (can != EquipResultCode.success)
        {
            HeroItemIconManager.DisplayEquipErrorMessage(can);
            return false;
        }

        // 장착 위치에 장비 존재 하는지 판별
        ClientItemData item = _itemMgr.GetInvenFromGUID(m_itemGUID);
        int pos = (int)_itemMgr.FindEquipPos(item.code);
        UIIcon icon = m_invenCtrl.equip.GetIcon(pos);
        if (icon)
        {
            // 있으면 장착 해제
            ItemIcon itemIcon = (ItemIcon)icon;
            _itemMgr.DoUnEquip(itemIcon.item_gu_id);
        }

        _itemMgr.DoEquip(m_itemGUID);
        m_caller.UpdateInventory();
        m_caller.UpdateEquip();
        return true;
    }


    /// <summary>
    /// Always returns true after unequipping locally and refreshing the caller.
    /// </summary>
    private bool ProcessUnEquip()
    {
        ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
        _itemMgr.DoUnEquip(m_itemGUID);
        m_caller.UpdateInventory();
        m_caller.UpdateEquip();
        return true;
    }

    /// <summary>
    /// Returns false without refreshing when the manager cannot remove the item.
    /// </summary>
    private bool ProcessRemove()
    {
        ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;
        if (!_itemMgr.RemoveItemInven(m_itemGUID)) return false;
        m_caller.UpdateInventory();
        m_caller.UpdateEquip();
        return true;
    }

    /// <summary>
    /// Returns false without refreshing when the manager cannot remove rmvCount units. In that case
    /// OnReceiveSell skips the sound and the close.
    /// </summary>
    private bool ProcessRemoveCount(int rmvCount)
    {
        ItemManager _itemMgr = SystemManager.Instance.characterSceneMain.mainPC.reactor.itemMgr;

        if (!_itemMgr.RemoveItemInvenCount(m_itemGUID, rmvCount)) return false;
        m_caller.UpdateInventory();
        m_caller.UpdateEquip();
        return true;
    }
}
