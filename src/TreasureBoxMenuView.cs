/*
 * Shows one treasure box entry: its name, count, cost icon, bonus rate, and the countdown of the
 * open combo. UpdateData fills the state from box data and server notice info. The image loads
 * once, after both Awake and UpdateData have run. The open button checks coupons and balances,
 * then raises BoxOpen with the pay choice.
 */
using UnityEngine;

/// <summary>
/// 보물상자 목록 보이기 패널에서 한개 보여주는 상자 뷰 컨트롤
/// </summary>
public class TreasureBoxMenuView : MonoBehaviour
{
	//UI texture설정에 있는 이미지를 따르되 0빼고 파일이름 만들면 됨
	public const string c_treasureBoxImagePath = "Textures/UI/IMG/TreasureBox/tboximage_";
	
	#region BaseGame - Serialized Inspector variables
	[SerializeField] private SpriteText	m_boxName;
	[SerializeField] private SpriteText	m_boxCountText;
		
	[SerializeField] private PortraitLoader	m_image;

	[SerializeField] private SpriteText	m_openCombo;
	[SerializeField] private UIStateToggleBtn m_openComboTime;

	[SerializeField] SpriteText[]			m_bonusRate;
	[SerializeField] UIStateToggleBtn[]	m_bonusRateUpIcon;
	[SerializeField] GameObject			m_bonusRateGroup;

	[SerializeField] private UIButton		m_openBtn;
	[SerializeField] private UIStateToggleBtn	m_costIcon;
	
	[SerializeField] private UIButton		m_infoBtn;
	[SerializeField] private UIStateToggleBtn[] m_backFrame;
	#endregion BaseGame - Serialized Inspector variables
	
	#region BaseGame - private variables
	//only when AW & data ok
	private bool	m_afterAwake;
	/// <summary>
	/// Set by UpdateData; OnEnable loads the image only when this and m_afterAwake are both true.
	/// </summary>
	private bool	m_dataSet;
	
	private int		m_boxCode;
	private int		m_boxCount;
	private int		m_couponCount;
	private int		m_openComboMax;
	/// <summary>
	/// Cost per open, read from the item table's m_evolRate field.
	/// </summary>
	private int		m_neededKey;
	private int		m_lastTime;

	Data.BoxType	m_boxType;
	Data.PayType	m_defaultPayType;
	private bool	m_isCashBox;
	
	private int		m_couponCode;
	private bool	m_silverKeyIcon;

	private ItemTextBaker m_textBaker;

	/// <summary>
	/// Nothing here resets this flag, so a later UpdateData with another box code keeps the first
	/// image.
	/// </summary>
	private bool	m_imageLoaded;
	#endregion BaseGame - private variables
	
	#region BaseGame - non-public varibles
	/// <summary>
	/// Static, so it is shared by every view; each Awake overwrites it from the same string row and
	/// passes minutes and seconds to it.
	/// </summary>
	private static string m_timeLeftFmt = null;
	#endregion BaseGame - non-public varibles

	/// <summary>
	/// The last two flags say whether the box is a cash box and whether a coupon pays for the open.
	/// </summary>
	public delegate void OpenCB(Data.BoxType boxType, Data.PayType payType, int boxCode,string iconCode, bool isCashBox, bool usingCoupon);
	public event OpenCB BoxOpen;
	
	/// <summary>
	/// 기본 데이터 형식
	/// </summary>
	[System.Serializable]
	public class Data
	{
		public enum BoxType
		{
			Standard = 0,
			Wing,
		}
	
		public enum PayType
		{
			Key		= 0,
			Coin,
			Caramel,
		}

		public Data()
		{	
		}

		public BoxType			boxType;
		public int				code;
		/// <summary>
		/// Index into m_backFrame; -1 shows no back frame.
		/// </summary>
		public int				backType			= -1;
		public Color			nameColor			= Color.white;
		public PayType			defaultPayType;
		public bool				isCashBox;
		public int				couponCode;
		public bool				silverKey;
	}

	private bool useOpenCombo
	{
		// Only Standard boxes show the open combo bonus.
		get
		{
			if (m_boxType == Data.BoxType.Standard)
			{
				return true;
			}

			return false;
		}
	}

	public MessageController.ButtonIcon MsgBoxIconForDefaultPayType
	{
		get
		{
			switch(m_defaultPayType)
			{
			case Data.PayType.Coin:
				return MessageController.ButtonIcon.Coin;
			case Data.PayType.Caramel:
				return MessageController.ButtonIcon.Caramel;
			default:
				return MessageController.ButtonIcon.Default;
			}
		}
	}

	public string IconStringCodeForDefaultPayType
	{
		get
		{
			// Pay types outside these three give an empty string.
			string icon = string.Empty;
			
			switch(m_defaultPayType)
			{
			case Data.PayType.Caramel:
				icon = "Caramel";
				break;
			case Data.PayType.Coin:
				icon = "Coin";
				break;
			case Data.PayType.Key:
				icon = "Key";
				break;
			}
			return icon;
		}
	}
	
	/// <summary>
	/// 보물상자 데이터 갱신
	/// </summary>
	public void UpdateData(Data boxData, int count, RecvTreasureNotice info)
	{
		//아이템테이블은 자주 읽히므로 읽어두고
		ItemTableXmlLoader itemTbl = SystemManager.Instance.itemTbl;
		ItemTableData itemData = itemTbl.GetItem((uint)boxData.code);
		
		//코드
		m_boxCode = boxData.code;
		m_isCashBox = boxData.isCashBox;
		m_couponCode = boxData.couponCode;
		m_silverKeyIcon = boxData.silverKey;
		m_boxType = boxData.boxType;
		m_defaultPayType = boxData.defaultPayType;
		//갯수
		m_boxCount = count;

		//이름은 풀어서 + 색깔입히기 해야해서 좀 그렇다.
		if (m_textBaker == null) { m_textBaker = new ItemTextBaker(); }
		m_textBaker.simpleMode = true;
		m_textBaker.RequestText_Code(m_boxCode, OnTextBakeComplete);
		m_boxName.Color = boxData.nameColor;
		
		if (m_isCashBox)
		{ m_boxCountText.Text = string.Empty; }
		else
		{ m_boxCountText.Text = "x" + count; }

		//Open는 정해진 갯수
		m_openComboMax = (int)itemData.m_evolCooltime;
	
		//보너스율 계산. itemData.m_evolRateBonusPerFriend가 1명일 때의 값이다.
		int rateBonus = (int)itemData.m_evolRateBonusPerFriend * info.cnt;
		ShowRateBonus(rateBonus);

		//필요한 열쇠의 수
		m_neededKey = (int)itemTbl.GetItem((uint)boxData.code).m_evolRate;
		m_costIcon.Text = m_neededKey.ToString();
		
		// A cash box with at least one coupon shows a Silver or Gold icon and a cost of 1.
		// Otherwise the icon follows the pay type, and Key or any unknown type falls back to
		// NormalKey.
		string iconType = null;
		if( m_isCashBox )
		{
			CountCoupons();
			if( m_couponCount > 0 )
			{
				iconType = m_silverKeyIcon ? "Silver" : "Gold";
				m_costIcon.Text = "1";
			}
		}
		
		if (iconType == null)
		{
			switch (boxData.defaultPayType)
			{
			case Data.PayType.Caramel:	iconType = "Caramel"; 	break;
			case Data.PayType.Coin:		iconType = "Coin"; 		break;
			case Data.PayType.Key:		
			default:					iconType = "NormalKey"; break;
			}
		}
		m_costIcon.SetToggleState(iconType);
		
		//오픈 콤보 시간
		StartComboTimeUpdate(info.cnt, info.lastTime);
		
		
		//백화면
		int amountOfBackFrames = m_backFrame.Length;
		// Every frame is hidden first, so only the chosen backType stays visible.
		for (int i = 0; i < amountOfBackFrames; ++i)
		{
			SystemUtil.SetLayerRecursively(m_backFrame[i], TagLayerID.Invisible);
		}
		if (boxData.backType > -1)
		{
			SystemUtil.SetLayerRecursively(m_backFrame[boxData.backType], TagLayerID.UI);
		}
		
		//최종 갱신
		m_dataSet = true;
		// Calls OnEnable directly so the image loads now if Awake has already run.
		OnEnable();
	}
	
	#region UIBehaviour
	void Awake ()
	{
		// Buttons call by method name, so renaming OnOpenBtn or OnInfoBtn breaks them without a
		// compile error.
		m_openBtn.scriptWithMethodToInvoke = this;
		m_openBtn.methodToInvoke = "OnOpenBtn";
	
		m_infoBtn.scriptWithMethodToInvoke = this;
		m_infoBtn.methodToInvoke = "OnInfoBtn";
		
		//시간 형식
		ui_stringTbl table = DefaultDBAccessor.Instance.UIStringTable;
		m_timeLeftFmt = table.GetPreloadedRow(4501).text;
		
		if (m_textBaker == null) { m_textBaker = new ItemTextBaker(); }
		
		//자동 갱신
		m_afterAwake = true;
		// Covers the case where UpdateData ran before Awake.
		OnEnable();
	}
	private void OnEnable()
	{
		//최초 1회 이미지 로딩
		if (m_afterAwake && m_dataSet && m_imageLoaded == false)
		{
			m_image.LoadFromResources(c_treasureBoxImagePath+m_boxCode);
			
			m_imageLoaded = true;
		}
	}
	#endregion UIBehaviour
	
	void OnTextBakeComplete(ItemTextBaker.Result result)
	{
		m_boxName.Text = result.name;
	}

	#region BaseGame - private methods
	//보너스율 표시
	private void ShowRateBonus(int rate)
	{
		SetRateBonusVisibility(useOpenCombo);
		if (useOpenCombo)
		{
			ui_stringTbl table = DefaultDBAccessor.Instance.UIStringTable;
			
			bool isNoneRateBonus = rate == 0;
			string icon = isNoneRateBonus ? table.GetPreloadedRow(4502).text : (rate + "%");
			// Sets the up icon's layer to 31 when there is no bonus and 11 otherwise;
			// m_bonusRateUpIcon must be at least as long as m_bonusRate.
			int active = isNoneRateBonus ? 31 : 11;
			
			int amountOfCommomBonusRateSign = m_bonusRate.Length;
			for (int i = 0; i < amountOfCommomBonusRateSign; ++i)
			{
				m_bonusRate[i].Text = icon;
				m_bonusRateUpIcon[i].gameObject.layer = active;
			}
		}
	}

	void SetRateBonusVisibility(bool visible)
	{
		TagLayerID activeLayer = visible ? TagLayerID.UI : TagLayerID.Invisible;
		SystemUtil.SetLayerRecursively(m_bonusRateGroup, activeLayer);
	}
	
	//타이머 스타트
	private void StartComboTimeUpdate(int comboCount, int lastTime)
	{
		//보이게!
		SystemUtil.SetLayerRecursively(m_openComboTime.gameObject, TagLayerID.UI);
		//시작, 후에 갱신
		m_lastTime = lastTime;
		
		// For example, a maximum of 5 shows "x3" for 3 and "MAX" for 5 or more.
		m_openCombo.Text = (comboCount < m_openComboMax) ? ("x" + comboCount) : "MAX";
		
		//정각에 1번, 그 다음은 매초마다 갱신
		CancelInvoke();
		InvokeRepeating("UpdateComboTime", 0f, 1.0f);
	}
	
	//타이머 스톱
	public void StopComboTimeUpdate()
	{
		//숨기고!
		SystemUtil.SetLayerRecursively(m_openComboTime.gameObject, TagLayerID.Invisible);
		//보여줄 거 없으면 ㅇㅇ
		m_openCombo.Text = "x0";
		// With no combo running, the bonus display falls back to the zero-bonus text.
		ShowRateBonus(0);

		CancelInvoke();
	}

	private void UpdateComboTime()
	{
		//갱신
		int comboTime = 600;
		
		// Counts down 600 seconds from lastTime; for example, 125 seconds elapsed leaves 475,
		// shown as 7 minutes 55 seconds. Zero or less stops the timer.
		int dt = comboTime - (SystemManager.Instance.serverTime.CurrentServerTime - m_lastTime);
		if (dt > 0)
		{
			int min = dt / 60;
			dt %= 60;
			int sec = dt;
			m_openComboTime.Text = string.Format(m_timeLeftFmt, min, sec);
		}
		else
		{
			StopComboTimeUpdate();
		}
	}

	void CountCoupons()
	{
		m_couponCount = 0;

		ItemManager itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;
		ClientItemData item = null;
		
		itemMgr.ReadyInvenEnum(INVEN_TYPE.ITEM);
		while (itemMgr.GetNextInven(ref item))
		{
			// Counts each inventory entry whose code matches the coupon code.
			if (item.code == (uint)m_couponCode)
			{
				++m_couponCount;
			}
		}
	}
	
	bool CheckEnoughOrShowPopup()
	{
		GlobalUIManager UI = GlobalUIManager.instance;
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		
		MessageController MsgBox = UI.MessageBox;
		int popupCode = 0;
		MsgBtnCB callBack = null;
		int hasCount = 0;
		
		switch(m_defaultPayType)
		{
		case Data.PayType.Caramel:
			popupCode = 1109;
			callBack = UI.ChargePanel.PopupCaramel;
			hasCount = userInfo.caramel;
			break;
		case Data.PayType.Coin:
			popupCode = 1113;
			callBack = UI.ChargePanel.PopupLeaf;
			hasCount = userInfo.leaf;
			break;
		case Data.PayType.Key:
			popupCode = 1105;
			callBack = UI.ChargePanel.PopupKey;
			hasCount = userInfo.arenaKey;
			break;
		default:
			return false;
		}

		// Compares the balance for the pay type against the key cost. On shortage, a Yes/No popup
		// offers the matching charge panel. Unknown pay types return false with no popup.
		bool rsult = (hasCount >= m_neededKey);
		if( !rsult )
		{
			//충전
			MsgBox.Popup(popupCode, MSG_BTN_STYLE.Yes_No, callBack, null);
		}

		return rsult;
	}
	#endregion BaseGame - private methods

	#region BaseGame - handlers
	void OnOpenBtn()
	{
		GlobalUIManager UI = GlobalUIManager.instance;
		MessageController MsgBox = UI.MessageBox;

		if (m_isCashBox)
		{
			if (m_couponCount > 0)
			{
				// OK pays with a coupon and Cancel pays normally; SwapButtons changes their
				// on-screen order after the styles are set.
				MsgBox.Popup(1111, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnCashBoxCouponConfirmed), new MsgBtnCB(OnCashBoxConfirmed));
				
				MessageController.ButtonIcon icon = m_silverKeyIcon ? MessageController.ButtonIcon.Silver : MessageController.ButtonIcon.Gold;
				MsgBox.SetOKButtonStyle( icon, 1, 8017 ); //8017 1개
				
				MsgBox.SetCancelButtonStyle( MsgBoxIconForDefaultPayType, m_neededKey, 8016 ); //8016 "                개"
				MsgBox.EnableCloseBtn(true);
				MsgBox.SwapButtons();
			}
			else
			{
				// Without coupons, the confirmation text depends on the pay type and is formatted
				// with the key cost.
				int popupCode = m_defaultPayType == Data.PayType.Caramel ? 1108 : 1114;
				
				MessageController.BuiltText builtText = MessageController.BuildFormatMessage(popupCode, new object[]{m_neededKey});
				
				MsgBox.Popup(builtText, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnCashBoxConfirmed), null);
			}
		}
		else
		{
			// Normal boxes need a positive count before the balance is checked.
			if (m_boxCount <= 0)
			{
				MsgBox.Popup(1107, MSG_BTN_STYLE.OK);
			}
			else if (CheckEnoughOrShowPopup())
			{
				BoxOpen(m_boxType, m_defaultPayType, m_boxCode, IconStringCodeForDefaultPayType, false, false);
			}
		}
    }

	void OnCashBoxConfirmed()
	{
		if(CheckEnoughOrShowPopup())
		{
			// Cash box paid with the default currency, so the coupon flag is false.
			BoxOpen(m_boxType, m_defaultPayType, m_boxCode, IconStringCodeForDefaultPayType, true, false);
		}
	}

	void OnCashBoxCouponConfirmed()
	{
		string icon = m_silverKeyIcon ? "Silver" : "Gold";
		// The coupon path skips the balance check and reports the Silver or Gold icon.
		BoxOpen(m_boxType, m_defaultPayType, m_boxCode, icon, true, true);
	}
		
	/// <summary>
	/// 보물상자&식물 상세 정보
	/// </summary>
	void OnInfoBtn()
	{
		TreasureBoxInfoController infoController = UIPanelManager.instance.GetComponentInChildren<TreasureBoxInfoController>();
		// Passes the same image path the view loads, built from the box code.
		infoController.Popup(m_boxCode, c_treasureBoxImagePath + m_boxCode);
	}
	#endregion BaseGame - handlers
}
