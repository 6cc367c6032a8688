using System;
using UnityEngine;

/// <summary>
/// A skill shop row holding price buttons, the icon frame state and a lock overlay that blocks
/// taps.
/// </summary>
public class SkillListItem : MonoBehaviour
{
    [SerializeField]
    private UIStateToggleBtn m_skillSlot;
    [SerializeField]
    private SkillIconLoader m_skillIcon;
    [SerializeField]
    private BuyButton m_caramelBuyButton;
    [SerializeField]
    private BuyButton m_leafBuyButton;
    [SerializeField]
    private UIStateToggleBtn m_lockIcon;
    [SerializeField]
    private UIStateToggleBtn m_inputBlocker;

    [SerializeField]
    private SpriteText m_skillLevel;
    [SerializeField]
    private SpriteText m_skillName;
    [SerializeField]
    private SpriteText m_description;
    [SerializeField]
    private SpriteText m_skillLevelRequired;
    [SerializeField]
    private SpriteText m_nextLevel;
    [SerializeField]
    private SpriteText m_nextLevelDesc;

    /// <summary>
    /// 기술 설명 말줄임 처리를 위해 잘라낼 글자 수
    /// </summary>
    [SerializeField]
    private int m_textCropCount;

    /// <summary>
    /// 다음 레벨 잠금해제를 위해 잘라낼 글자 수
    /// </summary>
    [SerializeField]
    private int m_nextLevelDescCropcount;

    [SerializeField]
    private UIButton m_infoBtn;

    /// <summary>
    /// 스킬 arrange 된 순서대로의 인덱스 예) 방패치기 = 0
    /// 서버 응답테이블도 배열과 동일하다고 가정, 이에 따라, index 로 접근 가능
    /// </summary>
    private int m_skillcode;

    /// <summary>
    /// 스킬 아이템 잠금 여부
    /// </summary>
    private bool m_locked;

    private SkillTextBaker m_textBaker;
    private RecvSkillListData m_skillData;

    public int SkillCode
    {
        get { return this.m_skillcode; }
    }

    public bool IsLocked
    {
        get { return this.m_locked; }
    }

    private void Awake()
    {
        // Rows start locked until SetupData decides otherwise.
        this.m_locked = true;
    }

    public void SetupData(
        RecvSkillListData sdata,
        Skill_Info sinfo,
        Skill_IconPathData pathdata,
        EventHandler<BuyButton.EventArgs> buy_cb)
    {
        int userLevel = SystemManager.Instance.characterSceneMain.mainPC.Level;
        // Level 0 means the skill is not learned yet; here that is called active.
        bool isActiveSkill = (sdata.level == 0);
        bool lockedByLevel = (userLevel < sdata.reqLevel);
        bool isPassiveSkill = (sinfo.m_type == Skill_Type.PASSIVE);
        bool isMaxLevel = (sinfo.m_levelLimit == sdata.level);

        // 텍스트 베이킹 처리
        m_textBaker = new SkillTextBaker();
        // Texts fill in through OnTextBakeComplete, which may run after SetupData returns.
        m_textBaker.RequestText(sdata.code, sdata.level, userLevel, sdata.reqLevel, OnTextBakeComplete);

        // 최대 레벨이라면 구입 버튼을 비활성화
        if (isMaxLevel == false)
        {
            // 판매 가격 출력
            {
                this.m_caramelBuyButton.Clicked = buy_cb;
                this.m_caramelBuyButton.Amount = sdata.caramel;

                this.m_leafBuyButton.Clicked = buy_cb;
                this.m_leafBuyButton.Amount = sdata.leaf;
            }
        }
        else
        {
            // At max level the buttons get no callback or price and are switched to master.
            this.m_caramelBuyButton.SetMaster();
            this.m_leafBuyButton.SetMaster();
        }

        this.m_infoBtn.scriptWithMethodToInvoke = this;
        this.m_infoBtn.methodToInvoke = "OnInfoBtn";

        // 기술 아이콘 경로 변경
        {
            string nextPath = isActiveSkill ? pathdata.m_deactivePath : pathdata.m_normalPath;
            this.m_skillIcon.LoadAndChange(nextPath);
        }
        // The frame states are 2 for unlearned, 0 for passive and 1 for other learned skills.
        int skillFrameSwitchTo = isActiveSkill ? 2 : (isPassiveSkill ? 0 : 1);
        this.m_skillSlot.SetToggleState(skillFrameSwitchTo);

        // 레벨 잠금 여부에 따른 잠금 처리
        bool lockBuyBtn = (lockedByLevel || isMaxLevel);
        bool lockItem = (lockedByLevel && isActiveSkill); //  인벤토리 등으로 습득된 기술이 아니고서야 max 레벨일 수 없음
        this.LockBuyButton(lockBuyBtn);
        this.LockItem(lockItem);

        // 마지막으로 skill type 을 보관
        this.m_skillcode = sdata.code;

        this.m_skillData = sdata;
    }


    private void OnTextBakeComplete(SkillTextBaker.Result result)
    {
        m_skillName.Text = result.name;
        m_skillName.Color = result.nameColor;
        m_skillLevel.Color = result.nameColor;
        m_skillLevel.Text = result.level;
        // Every level text except "(New)" gets a trailing colon.
        if (m_skillLevel.Text != "(New)") { m_skillLevel.Text += ":"; }
        m_description.Text = result.desc;
        m_skillLevelRequired.Text = result.reqLevel;
        m_nextLevel.Text = result.levelNext;
        m_nextLevelDesc.Text = result.descNext;
    }

    /// <summary>
    /// 상점에서 강화 기술 잠금 여부를 설정한다.
    /// 1. 강화 기술 잠금
    /// 2. X표 가리는 이미지 레이어 활성화
    /// 3. 가리는 이미지에 터치가 발생하지 않도록 빈 타입 콜라이더 설정 
    /// </summary>
    /// <param name="lockitem">잠금 처리 여부</param>
    private void LockItem(bool lockitem)
    {
        int switchLayer = (int)(lockitem ? TagLayerID.UI : TagLayerID.Invisible);
        bool isEnableInput = lockitem ? true : false;

        this.m_lockIcon.gameObject.layer = switchLayer;

        this.m_inputBlocker.gameObject.layer = switchLayer;
        // The blocker collider is on only while the row is locked, so it catches touches meant for
        // the row.
        this.m_inputBlocker.collider.enabled = isEnableInput;

        this.m_locked = lockitem;
    }

    private void LockBuyButton(bool lockbtn)
    {
        this.m_leafBuyButton.Enable(!lockbtn);
        this.m_caramelBuyButton.Enable(!lockbtn);
    }

    private void OnInfoBtn()
    {
        int pcLevel = SystemManager.Instance.characterSceneMain.mainPC.Level;
        var uimgr = GlobalUIManager.instance;
        uimgr.ItemToolTipPanel.PopupSkill(this.m_skillcode, m_skillData.level, pcLevel, m_skillData.reqLevel);
    }
}
