/*
 * Fills one mail row from a RecvMailData: sender name and portrait, message, an item or token icon
 * with its label, the received date, and which action button the ButtonSwitch shows. SetupData
 * also binds the four UIButtons to this component's public handlers by method name. SetupCallbacks
 * stores the delegates those handlers call, so it must have run before any button is pressed. Each
 * handler passes the row's UIListItemContainer and the mail index back to its callback. Token
 * icons share one static placeholder prefab across all rows.
 */
using System;
using UnityEngine;

public class MailListItem : MonoBehaviour
{
    [SerializeField] private SpriteText m_senderName = null;
    [SerializeField] private PortraitLoader m_portrait = null;
    [SerializeField] private KakaoImgDownLoader m_kakaoImgDownLoader = null;
    [SerializeField] private FbImgDownLoader m_fbImgDownLoader = null;
    // PortraitLoader.ApplyPortrait 은 이미 준비된 이미지 데이터만 사용하며 네트워크 다운로드 기능이 없어
    // 다운로드 해야하는 경우 플랫폼별로 미리 만들어둔 다운로드 클래스를 사용해야 됨
    private ImgDownLoader m_imgDownLoader = null;

    [SerializeField] private SpriteText m_text = null;
    [SerializeField] private UIIconSlot m_iconSlot = null;
    [SerializeField] private SpriteText m_itemName = null;
    [SerializeField] private SpriteText m_itemClass = null;
    [SerializeField] private SpriteText m_dateTime = null;
    [SerializeField] private UIButton m_getButton = null;
    [SerializeField] private UIButton m_acceptButton = null;
    [SerializeField] private UIButton m_ticketButton = null;
    [SerializeField] private ButtonSwitch m_buttonSwitch = null;
    [SerializeField] private UIButton m_deleteMsgButton = null;

    /// <summary>
    /// Mail index from data.idx; it is the value passed to every callback.
    /// </summary>
    private int m_postIdx = 0;
    /// <summary>
    /// Holds -1 for every non-Item mail, and OnGetItemBtn relies on that to pick the token callback
    /// instead of the item callback.
    /// </summary>
    private int m_itemCode = 0;
    /// <summary>
    /// Set only for Tokens mail, where data.code carries the token type; other mail types leave the
    /// previous value in place.
    /// </summary>
    private RecvMailTokenType m_tokenType;
    private int m_tokenAmount = 0;
    private MailListItemCB m_getItemCB = default(MailListItemCB);
    private MailListItemCB m_acceptHelpCB = default(MailListItemCB);
    private MailListItemCB m_ticketRecvCB = default(MailListItemCB);
    private MailListItemCB m_deleteMsgCB = default(MailListItemCB);
    private MailListGetTokenCB m_getTokenCB = default(MailListGetTokenCB);
    private UIListItemContainer m_uiListItem = null;
    /// <summary>
    /// Shared by every MailListItem: loaded lazily on the first SetTextureIcon call and cleared in
    /// OnDestroy.
    /// </summary>
    private static GameObject s_emptyIconPrefab = null;

    // 시스템 이미지의 전체 경로
    [SerializeField] private string m_systemPortraitPath = "Textures/UI/Common/icon/alt/icon_ixtano_android_96x96";
    
    private const string c_emptyIconPath = "Prefabs/UI/Common/PortraitLoaderClip";
    private const string c_coinIcon = "Textures/UI/IMG/DailyReward/reward_coin";
    private const string c_caramelIcon = "Textures/UI/IMG/DailyReward/reward_caramel";
    private const string c_keyIcon = "Textures/UI/IMG/DailyReward/reward_key";
    private const string c_arenaPntIcon = "Textures/UI/IMG/DailyReward/reward_arenapoint";

    /// <summary>
    /// Chosen on first access and then cached: the Kakao downloader when the current service
    /// setting's SNS type is KakaoTalk, otherwise the FbImgDownLoader field. Changing the setting
    /// later does not switch an already cached downloader.
    /// </summary>
    private ImgDownLoader imgDownLoader
    {
        get
        {
            if (this.m_imgDownLoader == null)
            {
                // 카카오톡 버전
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                {
                    this.m_imgDownLoader = m_kakaoImgDownLoader;
                }
                // fb 버전
                else
                {
                    this.m_imgDownLoader = m_fbImgDownLoader;
                }
            }
            return this.m_imgDownLoader;
        }
    }


    public int ItemCode
    {
        get { return m_itemCode; }
    }

    public int uIdx
    {
        get { return m_uIdx; }
    }

    /// <summary>
    /// Sender index, -1 until SetupData runs; a value of 0 or less is treated as a system sender.
    /// </summary>
    private int m_uIdx = -1;

    public void SetupData(RecvMailData data)
    {
        ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;

        // 보상 메일번호
        this.m_postIdx = data.idx;
        this.m_uIdx = data.fromIdx;

        // 발신인 처리
        if (data.fromIdx <= 0)
        {
            // 시스템 발신
            this.m_senderName.Text = "JALVIZO";
            // System mail always uses the serialized resource path, not data.img.
            this.m_portrait.LoadFromResources(m_systemPortraitPath);
        }
        else
        {
            // 유저 발신
            this.m_senderName.Text = data.name != null ? data.name : string.Empty;

            // When the image string is null or empty, no portrait call is made for a user sender.
            if (false == SystemUtil.StringIsNullOrEmpty(data.img))
            {
                // kakao 이미지의 경우 내려와 있는 값을 사용
                imgDownLoader.portraitID = -data.fromIdx;
                imgDownLoader.ApplyPortrait(data.img);
            }
        }

        this.m_itemName.Text = string.Empty;

        // 메시지
        this.m_text.Text = data.Msg;

        // 버튼 구분에 사용
        int buttonType = -1;

        // 아이템 처리
        bool isItemCode = false;

        // buttonType selects the button: 0 for Item and Tokens (get), 1 for Help (accept), 2 for
        // Ticket. Any other mail type keeps -1.
        if (data.type == RecvMailType.Item)
        {
            this.m_itemCode = data.code;
            // An invalid code still leaves m_itemCode set, so the get button uses the item
            // callback even though no icon is drawn.
            isItemCode = itemTbl.isValidItemCode((uint)this.m_itemCode);

            buttonType = 0;
        }
        else
        {
            this.m_itemCode = -1;
            isItemCode = false;

            switch (data.type)
            {
                case RecvMailType.Help:
                    buttonType = 1;
                    break;

                case RecvMailType.Ticket:
                    buttonType = 2;
                    break;

                case RecvMailType.Tokens:
                    buttonType = 0;

                    // For token mail, code carries the token type and pcs carries the amount.
                    m_tokenType = (RecvMailTokenType)data.code;
                    m_tokenAmount = data.pcs;

                    break;
            }
        }

        // 첫번째는 아이템, 두번째는 요청 수락
        if (isItemCode == true)
        {
            var itemData = itemTbl.GetItem((uint)data.code);
            string iconPath = FileSystemUtil.itemIconPath + itemData.m_iconDataPath;
            // pcs is the quantity, and SetItemIcon shows it only when it is above 1.
            SetItemIcon(iconPath,data.pcs);

            // PC 전용 아이템
            if (itemData.m_job_limit == PC_JOB.NONE)
            {
                // 전용 아이템이 아니면 비운다
                m_itemClass.Text = string.Empty;
            }
            else
            {
                // 전용 아이템이면 표시
                // 용병 이름을 가져와야 됨
                JobInfoTbl job_db = DefaultDBAccessor.Instance.JobInfoTable;
                ui_stringTbl ui_string = DefaultDBAccessor.Instance.UIStringTable;

                // The class name comes from the job table row indexed by the item's job limit and
                // is prefixed with UI string 2000, with no separator added.
                string class_name = job_db.GetPreloadedRow((int)itemData.m_job_limit).name;
                string exclusive_msg = ui_string.GetPreloadedRow(2000).text;

                m_itemClass.Text = exclusive_msg + class_name;
            }
        }
        else
        {
            // 아이템이 없는 경우
            this.m_iconSlot.Clear();

            // 용병 전용 아이템 표시 끄기
            this.m_itemClass.Text = string.Empty;

            // 재화인지 확인하여 재화 이름을 개수를 표시
            if (data.type == RecvMailType.Tokens)
            {
                ui_stringTbl ui_string = DefaultDBAccessor.Instance.UIStringTable;
                // Starts as "{0}" so that an unlisted token type shows only the amount, for
                // example 30 gives "30". In that case no icon is attached after the slot was
                // cleared.
                string replacedItemName = "{0}";

                switch (this.m_tokenType)
                {
                    case RecvMailTokenType.Caramel:
                        replacedItemName = ui_string.GetPreloadedRow(4301).text;
                        SetTextureIcon(c_caramelIcon);
                        break;

                    case RecvMailTokenType.Coin:
                        replacedItemName = ui_string.GetPreloadedRow(4302).text;
                        SetTextureIcon(c_coinIcon);
                        break;

                    case RecvMailTokenType.Key:
                        replacedItemName = ui_string.GetPreloadedRow(4306).text;
                        SetTextureIcon(c_keyIcon);
                        break;

                    case RecvMailTokenType.ArenaPoint:
                        replacedItemName = ui_string.GetPreloadedRow(4307).text;
                        SetTextureIcon(c_arenaPntIcon);
                        break;
                }

                // The UI strings are used as format strings with the amount as argument {0}.
                this.m_itemName.Text = string.Format(replacedItemName, m_tokenAmount);
            }
            else
            {
                // 지정된 아이템이 없는 경우는 
                SystemUtil.SetLayerRecursively(this.m_iconSlot, TagLayerID.Invisible);
            }
        }

        {
            // 버튼 타입 처리 (마지막으로 처리해서 토큰 타입을 버튼 수령에서도 사용할 수 있도록 한다.
            this.m_buttonSwitch.SwitchButton(buttonType);
        }


        // 받은 날짜가 1970년 1월 1일 이라는 것은 잘못된 데이터가 서버에 입력되었다는 의미 
        if (data.regDate == 0)
        {
            // A zero timestamp leaves the date label blank instead of showing the epoch.
            m_dateTime.Text = string.Empty;
        }
        else
        {
            // 서버에서는 초단위로 시간을 관리하지만 DateTime 클래스는 밀리초 단위로 변환해야 한다.
            DateTime data_dateTime = SystemUtil.MillisecondsToDateTime(data.regDate * 1000L, false);

            {
                // regDate is in seconds and is multiplied by 1000 before conversion, so 1,000,000
                // s becomes 1,000,000,000 ms.
                string tempDateTime = SystemUtil.GetFormattedDateTimeString(data_dateTime, true);
                this.m_dateTime.Text = tempDateTime;
            }
        }

        // UIButton calls the handler by its name string, so renaming OnGetItemBtn or the other
        // handlers would silently unbind the buttons.
        this.m_getButton.scriptWithMethodToInvoke = this;
        this.m_getButton.methodToInvoke = "OnGetItemBtn";

        this.m_acceptButton.scriptWithMethodToInvoke = this;
        this.m_acceptButton.methodToInvoke = "OnAcceptHelpBtn";

        this.m_ticketButton.scriptWithMethodToInvoke = this;
        this.m_ticketButton.methodToInvoke = "OnTicketRecvBtn";

        // 메일 삭제 버튼
        this.m_deleteMsgButton.scriptWithMethodToInvoke = this;
        this.m_deleteMsgButton.methodToInvoke = "OnDeleteMsgBtn";

        // This is the container instance every callback receives to identify the row.
        this.m_uiListItem = this.GetComponent<UIListItemContainer>();
    }

    /// <summary>
    /// Only stores the delegates; nothing is invoked here and none are checked for null. It can run
    /// before or after SetupData because the handlers read the fields only when clicked.
    /// </summary>
    public void SetupCallbacks
        (MailListItemCB item_callback,
        MailListItemCB help_callback,
        MailListItemCB ticket_callback,
        MailListItemCB delete_callback,
        MailListGetTokenCB token_callback)
    {
        this.m_getItemCB = item_callback;
        this.m_acceptHelpCB = help_callback;
        this.m_ticketRecvCB = ticket_callback;
        this.m_deleteMsgCB = delete_callback;
        this.m_getTokenCB = token_callback;
    }

    /// <summary>
    /// Overwrites the item name that SetupData set, including a token amount label.
    /// </summary>
    public void SetItemText(string text)
    {
        this.m_itemName.Text = text;
    }

    private void SetItemIcon(string path, int qty = 0)
    {
        GameObject itemPrefab = null;

        BundleLoadSystem bulsys = SystemManager.Instance.bundleLoadSystem;

        // If the prefab fails to load, the error is logged and the slot keeps its cleared state
        // with no icon.
        if (!FileSystemUtil.Instance.LoadGameObject(path, out itemPrefab))
        {
            DebugUtil.Error("MailListItem:LoadIcon error path = " + path);
            return;
        }

        GameObject itemIconGameObject = m_iconSlot.AttachIcon(itemPrefab);

        // A quantity of 0 or 1 leaves the icon's text untouched.
        if (qty > 1)
        {
            ItemIcon itemIcon = itemIconGameObject.GetComponent<ItemIcon>();
            itemIcon.Text = qty.ToString();
        }

        itemPrefab = null;
    }

    private void SetTextureIcon( string path )
    {
        if (s_emptyIconPrefab == null)
        {
            s_emptyIconPrefab = FileSystemUtil.Load(c_emptyIconPath) as GameObject;
        }

        // Attaches the shared placeholder to the slot and loads the texture through the
        // placeholder's PortraitLoader.
        GameObject iconPrefab = m_iconSlot.AttachIcon(s_emptyIconPrefab);
        PortraitLoader portrait = iconPrefab.GetComponent<PortraitLoader>();

        portrait.LoadFromResources(path);
        return;
    }

    public void OnGetItemBtn()
    {
        // Help and Ticket mail also have m_itemCode -1, but their buttons are bound to other
        // handlers, so only Tokens mail reaches the token branch.
        if (this.m_itemCode != -1)
        {
            this.m_getItemCB(this.m_uiListItem, this.m_postIdx);
        }
        else
        {
            this.m_getTokenCB(this.m_uiListItem, this.m_postIdx, this.m_tokenType, this.m_tokenAmount);
        }
    }

    public void OnTicketRecvBtn()
    {
        this.m_ticketRecvCB(this.m_uiListItem, this.m_postIdx);
    }

    public void OnAcceptHelpBtn()
    {
        this.m_acceptHelpCB(this.m_uiListItem, this.m_postIdx);
    }

    public void OnDeleteMsgBtn()
    {
        MessageController msgCtrl = GlobalUIManager.instance.MessageBox;
        // Opens a confirmation popup first: OK runs OnDeleteMsgConfirm, and Cancel has a null
        // callback and so does nothing.
        msgCtrl.Popup(3003, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB[2] { new MsgBtnCB(OnDeleteMsgConfirm), null });
    }

    public void OnDeleteMsgConfirm()
    {
        this.m_deleteMsgCB(this.m_uiListItem, this.m_postIdx);
    }

    public void OnDestroy()
    {
        // Clears the shared static, so the next SetTextureIcon call on any row loads the prefab
        // again.
        s_emptyIconPrefab = null;
    }
}
