/*
 * Runs the town HUD: player level, name and SNS portrait, the new-town button, and quick-menu
 * buttons that open dynamic panels. Level and portrait are filled on the first Update and again on
 * each call to UpdateLevelExpChange. Most buttons go through LaunchQuickMenu, which refuses while
 * a level-up effect plays. For menus not allowed in tutorials, it also refuses during tutorial
 * mode and may show an alert.
 */
using UnityEngine;

public class TownInfoController : BaseNetworkPanel
{
	[SerializeField] SpriteText m_lvText;
	[SerializeField] SpriteText m_nameText;
	[SerializeField] UIStateToggleBtn m_leafMoney;
	[SerializeField] UIStateToggleBtn m_Caramel;
	[SerializeField] InfoSettingPanelController m_userInfoPanel;

	[SerializeField] NoticeIconController m_noticeIconCtrl;
	[SerializeField] KakaoImgDownLoader m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader m_fbImgDownLoader;
	/// <summary>
	/// Chosen by SNS type on first access and then kept, so a later change of SNS type does not
	/// switch downloaders.
	/// </summary>
	ImgDownLoader m_imgDownLoader;

	[SerializeField] NewTownPanelController m_newTownPanel;
	[SerializeField] UIButton m_newTownBtn;

	[SerializeField] UIButton m_InviteBtn;
	[SerializeField] UIButton m_RecommendBtn;

	bool m_init = false;

    /// <summary>
    /// Saved in OnInitPanelCtrl so UpdateNewTownButton can put the button back before deciding
    /// whether to move it away.
    /// </summary>
    Vector3 m_newTownBtnOrigPos;
	
	ImgDownLoader imgDownLoader
	{
		get
		{
			if (m_imgDownLoader == null)
			{
				if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
					m_imgDownLoader = m_kakaoImgDownLoader;
				else
					m_imgDownLoader = m_fbImgDownLoader;
			}
			return m_imgDownLoader;
		}
	}

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

        m_newTownBtnOrigPos = m_newTownBtn.transform.localPosition;
	}

	public NoticeIconController NoticeIconCtrl
	{
		get { return m_noticeIconCtrl; }
	}

	void Awake()
	{
		ServiceTypeManager serviceMgr = SystemManager.Instance.serviceMgr;

		int loginType = SystemManager.Instance.userInfo.userLoginType;
		
		if (serviceMgr.currentService == ServiceType.GameForge)
		{
			m_RecommendBtn.gameObject.SetActive(false);

			// For the service type checked here, the recommend button is always hidden, and a
			// login type of 0 also hides the invite button.
			if (loginType == 0)
			{
				m_InviteBtn.gameObject.SetActive(false);
			}			
		}
	}

	void Update()
	{
		// Init runs on the first Update rather than in Awake, and m_init keeps it from running
		// again.
		if (!m_init)
		{
			Init();
		}
	}

	void Init()
	{
		UpdateLevelExpChange();
		m_init = true;
	}

	public void UpdateLevelExpChange()
	{
		PcInfo myPc = SystemManager.Instance.userInfo.user;

		int level = myPc.Level;
		m_lvText.Text = "Lv. " + level;

        string userName = myPc.charName;

        if (userName != null)
        {
            m_nameText.Text = userName;
        }

        DebugUtil.Log("UpdateLevelExpChange");

        BaseSNSManager snsMgr = SystemManager.Instance.socialNetworkSystem.snsManager;

		if (imgDownLoader && snsMgr.hasToken)
		{
            DebugUtil.Log("local user imgURL id = "
                + snsMgr.userLongID + ", url = " + snsMgr.photoimage_url);

			imgDownLoader.portraitID = snsMgr.userLongID;

			// With no photo URL, the portrait is applied by user ID instead.
			if (string.IsNullOrEmpty(snsMgr.photoimage_url))
			{
				imgDownLoader.ApplyPortrait(snsMgr.userLongID);
			}
			else
			{
                imgDownLoader.ApplyPortrait(snsMgr.photoimage_url);
			}
		}

        UpdateNewTownButton();
    }

    void UpdateNewTownButton()
    {
        Transform newTownBtnTran = m_newTownBtn.transform;
        newTownBtnTran.localPosition = m_newTownBtnOrigPos;

        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        bool isAvailablelNewTown = SystemManager.Instance.userInfo.user.Level >= 10;
        bool townUnLocked = userInfo.townCode != 0;
        // The button is hidden by moving it 1000 units up, either below level 10 or once townCode
        // is nonzero. At level 12 with townCode 0 it stays in place.
        if (!isAvailablelNewTown || townUnLocked) newTownBtnTran.Translate(Vector3.up * 1000f);
    }

	void LaunchQuickMenu(DynamicPanels panel, bool allowInTutorialMode, bool showAlert, params object[] param)
	{
		SystemManager systemMgr = SystemManager.Instance;
		TownSceneMain townMain = systemMgr.sceneMain as TownSceneMain;
		if (townMain.isLevelUpEffectShowing) return;

		if (!allowInTutorialMode && SystemManager.Instance.tutorialManager.InTutorialMode)
		{
			// 특정 메뉴 진행 중지
			if (showAlert)
			{
				GlobalUIManager.instance.MessageBox.Popup(8004/*quick-menu disabled*/, MSG_BTN_STYLE.OK);
			}
		}
		else
		{
			// Up to three extra parameters are copied into a fixed three-slot array. Unused slots
			// stay null, and DoLoadUI always receives all three; OnTreasureBtn passes one, true.
			object[] newparam = new object[3];
			int i = 0;
			int j = param.Length;
			while(i < j)
			{
				newparam[i] = param[i];
				i++;
			}


			DynamicUISystem dynamicUISystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			dynamicUISystem.DoLoadUI((int)panel, null, newparam[0], newparam[1], newparam[2]);
		}
	}

	public void OnOptionBtn()
	{
		LaunchQuickMenu(DynamicPanels.Option, true, false);
	}

	public void OnArenaBtn()
	{
		LaunchQuickMenu(DynamicPanels.Arena, true, false);
	}

	public void OnUserInfoBtn()
	{
		m_userInfoPanel.Popup();
	}

	public void OnMissionQuickBtn()
	{
		LaunchQuickMenu(DynamicPanels.MissionList, false, true);
	}

	public void OnInvenQuickBtn()
	{
		// During the inventory-full tutorial chunk the inventory may open in tutorial mode without
		// an alert; otherwise tutorial mode blocks it and shows an alert.
		if (SystemManager.Instance.tutorialManager.UserDefinedChunkID == "10-InvenFull")
			LaunchQuickMenu(DynamicPanels.Inventory, true, false);
		else
			LaunchQuickMenu(DynamicPanels.Inventory, false, true);
	}

	public void OnTreasureBtn()
	{
		LaunchQuickMenu(DynamicPanels.TreasureQuick, false, true, true);
	}

	public void OnInviteBtn()
	{
		bool IsFB = SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.Facebook;
		
		// Any SNS other than Facebook opens the friend invite panel. Facebook sends an SNS
		// invitation straight from that panel's controller, fetched by index, without showing the
		// panel.
		if( false == IsFB)
		{
			LaunchQuickMenu(DynamicPanels.ArenaFriendInvite, true, false);
		}
		else
		{
			DynamicUISystem dynamicUISystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			BasePanelController panel = dynamicUISystem.GetPanelFromIndex((int)DynamicPanels.ArenaFriendInvite);
			ArenaFriendPanelController arenaFriendPanelController = (ArenaFriendPanelController)panel;
			arenaFriendPanelController.SendSNSInvitation(false);
		}
	}

	public void OnNewTownBtn()
	{
		m_newTownPanel.Popup();
	}

	public void OnRecommendBtn()
	{
		SystemUtil.ShowWebView("http://203.0.113.10:50900/recommend");
	}

	public void OnBossRushBtn()
	{
		LaunchQuickMenu(DynamicPanels.BossRushPanel, false, true);
	}
}
