/*
 * Fills a friend detail panel. SetupData stores the friend, profile and skill array, then writes
 * the name, level and class text, rebuilds the equipment and skill icons, shows the 3D model
 * through the base view panel, picks a portrait source by account type and computes the stats.
 * UpdateEquip and UpdateSkill read the stored m_friend and m_skills, so they only work after
 * SetupData has assigned them. UpdateFriendParam reads m_friendParam, which SetupData creates just
 * before calling it. OnInitPanelCtrl routes equipment icon clicks to the virtual OnEquipClick for
 * subclasses to handle.
 */
using UnityEngine;

public class BaseFriendInfoPanel : BaseFriendViewPanel
{
    [SerializeField]
    private SpriteText m_friendName;

    [SerializeField]
    private SpriteText m_charName;
    [SerializeField]
    private SpriteText m_charClass;
    [SerializeField]
    private SpriteText m_charLevel;
    [SerializeField]
    private PortraitLoader m_portrait;
    [SerializeField]
    private KakaoImgDownLoader m_kakaoImgDownLoader;
    [SerializeField]
    private FbImgDownLoader m_fbImgDownLoader;

    [SerializeField]
    private FriendInfoEquipIconManager m_equipIconManager;
    [SerializeField]
    private TownSkillIconManager m_skillIconManager;

    [SerializeField]
    private SpriteText m_attack;
    [SerializeField]
    private SpriteText m_defense;
    [SerializeField]
    private SpriteText m_health;
    [SerializeField]
    private SpriteText m_mana;
    [SerializeField]
    private SpriteText m_maxHP;
    [SerializeField]
    private SpriteText m_maxMP;
    [SerializeField]
    private SpriteText m_attackAdd;
    [SerializeField]
    private SpriteText m_defenseAdd;
    [SerializeField]
    private SpriteText m_healthAdd;
    [SerializeField]
    private SpriteText m_manaAdd;
    [SerializeField]
    private SpriteText m_maxHPAdd;
    [SerializeField]
    private SpriteText m_maxMPAdd;

    Friend m_friend;
    FriendProfile m_profile;
    FriendProfileSkill[] m_skills;

    /// <summary>
    /// Stays null until the first SetupData. UpdateFriendParam dereferences it, so it cannot run
    /// before that.
    /// </summary>
    DummyPcParameter m_friendParam = null;

    private ImgDownLoader m_imgDownLoader;

    /// <summary>
    /// Chosen on first access from the service setting's SNS type: KakaoTalk gets
    /// m_kakaoImgDownLoader and every other type gets m_fbImgDownLoader. After that the cached
    /// choice is reused, so a later change to the setting does not affect this panel.
    /// </summary>
    private ImgDownLoader imgDownLoader
    {
        get
        {
            if(m_imgDownLoader == null)
            {
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                    m_imgDownLoader = m_kakaoImgDownLoader;
                else
                    m_imgDownLoader = m_fbImgDownLoader;
            }

            return m_imgDownLoader;
        }
    }

    protected Friend friend
    {
        get
        {
            return m_friend;
        }
    }

    protected FriendProfile friendProfile
    {
        get
        {
            return m_profile;
        }
    }

    protected FriendProfileSkill[] skills
    {
        get
        {
            return m_skills;
        }
    }

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();

        m_equipIconManager.Update();
        m_skillIconManager.Update();

        m_equipIconManager.EquipIconClicked += OnEquipClick;
    }

    protected void SetupData(Friend friend, FriendProfile profile, FriendProfileSkill[] skills)
    {
        m_friend = friend;
        m_profile = profile;
        m_skills = skills;

        m_friendName.Text = m_friend.nick;

        m_charName.Text = m_friend.nick;
        // A friend at level 12 shows "Lv.12".
        m_charLevel.Text = "Lv." + m_friend.level;

        JobInfoTbl jobTbl = DefaultDBAccessor.Instance.JobInfoTable;
        // The raw job value is the row key here, while BaseFriendViewPanel.ShowFriend uses job - 1
        // as an index into its model path array.
        m_charClass.Text = jobTbl.GetPreloadedRow((int)friend.job).name;

        long kakaoCodeboy = friend.m_facebookCode; //Friend 클래스에서 카카오 ID랑 페북ID랑 가지고 있는 변수가 같음

        // Both calls read m_friend and m_skills, which is why the three fields are assigned before
        // anything else.
        UpdateEquip();
        UpdateSkill();

        ShowFriend(m_friend);

        // The default picture is set first and stays in place whenever no download is started: an
        // empty image URL, or an account type the switch does not handle.
        m_portrait.SetDefaultPicture();
        switch (m_friend.m_accountType)
        {
            case AccountType.Kakao:
                // A Kakao friend's portrait is fetched by the shared social code alone.
                imgDownLoader.ApplyPortrait(kakaoCodeboy);
                break;
            case AccountType.KakaoNonfriend:
                // A non-friend keeps the social code as portraitID, but its picture is downloaded
                // from its image URL, and guestID is set from uIdx, only when that URL is
                // non-empty.
                imgDownLoader.portraitID = kakaoCodeboy;

                if (!string.IsNullOrEmpty(m_friend.m_imageURL))
                {
                    imgDownLoader.guestID = m_friend.m_uIdx;
                    imgDownLoader.ApplyPortrait(m_friend.m_imageURL);
                }
                break;
            case AccountType.Guest:
                // A guest's portraitID is its negated uIdx, so uIdx 5 gives -5. As with
                // non-friends, a download only happens when an image URL exists.
                imgDownLoader.portraitID = -m_friend.m_uIdx;
                if (!string.IsNullOrEmpty(m_friend.m_imageURL))
                {
                    imgDownLoader.guestID = m_friend.m_uIdx;
                    imgDownLoader.ApplyPortrait(m_friend.m_imageURL);
                }
                break;
        }

        // 캐릭터 스테이터스
        m_friendParam = new DummyPcParameter();
        // Stats are built from the friend and skills rather than from a loaded character, then
        // written out by UpdateFriendParam.
        m_friendParam.InitWithoutCharInfo(friend, skills);
        UpdateFriendParam();
    }

    protected void UpdateEquip()
    {
        // Clears the previous friend's icons first, so a repeated SetupData does not leave stale
        // slots behind.
        m_equipIconManager.ClearIconObj();

        string iconPath;
        UIIcon icon = null;
        ItemIcon itemIcon = null;
        ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
        ItemContainer itemContainer = m_friend.m_equipItems;
        int nNumberOfItems = itemContainer.GetItemCount();

        for (int i = 0; i < nNumberOfItems; i++)
        {
            ClientItemData itemData = itemContainer.GetItem(i);

            // Items whose order falls in [ITEM_ORDER_CAP, ITEM_ORDER_END) get no icon, yet the
            // whole container is still passed to SetItemArray below.
            if ((Item_Order)itemData.Iorder >= Item_Order.ITEM_ORDER_CAP && (Item_Order)itemData.Iorder < Item_Order.ITEM_ORDER_END)
                continue;

            // The icon path is the item table's m_iconDataPath prefixed with
            // FileSystemUtil.itemIconPath. The table result is used directly, so every equipped
            // code must exist in the item table.
            iconPath = itemTbl.GetItem((uint)itemData.code).m_iconDataPath;
            iconPath = FileSystemUtil.itemIconPath + iconPath;

            // Icons are keyed by Iorder, the equipment slot. The icon is read back with the same
            // key and cast to ItemIcon, which assumes LoadIcon produced that type.
            m_equipIconManager.AttachIconObj(itemData.Iorder, m_equipIconManager.LoadIcon(iconPath));

            icon = m_equipIconManager.GetIcon(itemData.Iorder);
            itemIcon = (ItemIcon)icon;
            itemIcon.item_gu_id = itemData.iid;
            itemIcon.item_code = itemData.code;
            itemIcon.item_data = itemData;
        }

        m_equipIconManager.SetItemArray(itemContainer);
        m_equipIconManager.UpdateEnchantLevelIcon();
    }

    protected void UpdateSkill()
    {
        m_skillIconManager.ClearIconObj();

        SkillListXmlLoader skillList = SystemManager.Instance.SkillList;
        Skill_IconTableXmlLoader skillIconList = SystemManager.Instance.Skill_IconList;


        // One icon per entry of m_skills, placed at array position i. The lookup runs in two
        // steps: skill code to Skill_Info, then its m_icon key to icon path data, whose normal
        // path is used.
        for (int i = 0; i < m_skills.Length; i++)
        {
            FriendProfileSkill skill = m_skills[i];

            Skill_Info skillData = skillList.GetSkillDataInfo(skill.code);
            Skill_IconPathData iconPathData = skillIconList.GetIconPathData(skillData.m_icon);
            // Only SKILL_ACTIVE counts as active; every other skill type is shown as passive.
            bool IsActive = skillData.m_type == Skill_Type.SKILL_ACTIVE ? true : false;

            DebugUtil.Log("Skill icon path : " + iconPathData.m_normalPath);
            m_skillIconManager.AttachSkillIcon(i, skill.code, iconPathData.m_normalPath, skill.level, IsActive);
        }
    }

    protected void UpdateFriendParam()
    {
        // Base values are truncated by the int cast, so 123.9 displays as "123".
        m_attack.Text       = ((int)m_friendParam.AttackPointBase).ToString();
        m_defense.Text      = ((int)m_friendParam.DefencePointBase).ToString();
        m_health.Text       = ((int)m_friendParam.HP_Base).ToString();
        m_mana.Text         = ((int)m_friendParam.MP_Base).ToString();
        m_maxHP.Text        = ((int)m_friendParam.maxHP_Base).ToString();
        m_maxMP.Text        = ((int)m_friendParam.maxMP_Base).ToString();

        EquipAddedParam addedParam = m_friendParam.equipAdded;
        // Equipment bonuses get a "+" prefix, so a zero bonus shows "+0".
        m_attackAdd.Text    = "+" + (int)addedParam.m_attackPoint;
        m_defenseAdd.Text   = "+" + (int)addedParam.m_defencePoint;
        m_healthAdd.Text    = "+" + (int)addedParam.m_health;
        m_manaAdd.Text      = "+" + (int)addedParam.m_mana;
        m_maxHPAdd.Text     = "+" + (int)addedParam.m_MaxHP;
        m_maxMPAdd.Text     = "+" + (int)addedParam.m_MaxMP;
    }

    //virtual function
    public virtual void OnEquipClick(ClientItemData itemData)
    {
        
    }
}
