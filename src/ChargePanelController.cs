using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 상점 패널을 제어한다
/// </summary>
public class ChargePanelController : BaseNetworkPanel
{
	[SerializeField]
	private UIPanelManager m_chargePanelMgr;
	[SerializeField]
	private UIPanelTab m_caramelTab;
	[SerializeField]
	private UIPanelTab m_leafTab;
	[SerializeField]
	private UIPanelTab m_staminaTab;
	[SerializeField]
	private UIPanelTab m_ticketTab;
	[SerializeField]
	private UIPanelTab m_keyTab;
	[SerializeField]
	private ChargeButton[] m_chargeCaramelButtons;
	[SerializeField]
	private ChargeButton[] m_chargeLeafButtons;
	[SerializeField]
	private ChargeButton[] m_chargeStaminaButtons;
	[SerializeField]
	private ChargeButton[] m_chargeTicketButtons;
	[SerializeField]
	private ChargeButton[] m_chargeKeyButtons;
	[SerializeField]
	private UIButton m_freeCaramelBtn;

	private bool m_doNotDeactive = false;
	
	/// <summary>
	/// 샵코드-상품정보 테이블
	/// </summary>
	private Dictionary<int, CashItemInfo> m_cashItemInfoDict = new Dictionary<int, CashItemInfo>();

	/// <summary>
	/// 최근에 구매요청한 샵코드
	/// </summary>
	private int m_recentShopCode;

	/// <summary>
	/// 모든 상품정보. 조회완료되면 이 배열에 저장된다
	/// </summary>
	private CashItemInfo[] m_cashItemInfo;

	private static bool s_pidListQueried = false;	// 앱 실행중에 PID조회가 한번이라도 있었는지?

	/// <summary>
	/// 조회된 모든 PIDs를 순회하며 버튼의 보여질 데이터를 설정한다.
	/// </summary>
	/// <param name="cashItems"></param>
	/// <param name="currency">현재 서비스의 통화단위</param>
	private void SetupChargeButtons(CashItemInfo[] cashItems, Currency currency, PaymentPlatform platform)
	{
		// 수량 순으로 정렬
		Array.Sort(cashItems, (x,y)=>x.pcs-y.pcs);

		foreach(CashItemInfo info in cashItems)
		{
			if(info.type == ChargeType.Caramel)
				DebugUtil.Log("caramel count : " + info.pcs);
		}


		// pid를 상점코드가 키값이고, 해당 값이 value인 Dictionary로 저장한다.
		m_cashItemInfoDict.Clear();

		// 상품 수량만큼 사용될 버튼에 전달한다.
		int caramelIndex = 0;
		int leafIndex = 0;
		int staminaIndex = 0;
		int ticketIndex = 0;
		int keyIndex = 0;

		
		// Each item takes the next free button of its category, in ascending pcs order from the
		// sort above; a category with more items than buttons overflows its array.
		foreach (CashItemInfo info in cashItems)
		{
			ChargeButton button = null;

			// An unknown type only logs and leaves button null, so the SetActive call below then
			// throws.
			switch (info.type)
			{
				case ChargeType.Caramel: button = m_chargeCaramelButtons[caramelIndex++]; break;
				case ChargeType.Leaf: button = m_chargeLeafButtons[leafIndex++]; break;
				case ChargeType.Stamina: button = m_chargeStaminaButtons[staminaIndex++]; break;
				case ChargeType.Ticket: button = m_chargeTicketButtons[ticketIndex++]; break;
				case ChargeType.Key: button = m_chargeKeyButtons[keyIndex++]; break;
				default: DebugUtil.Error("Invalid cash item type : " + info.type); break;
			}

			button.gameObject.SetActive(true);

			// 현금 결재수단의 경우 앱스토어에서 조회된 상품정보를 사용한다.
			if (info.cashType == PaymentType.Cash)
			{
				// 등록된 PID가져오기
				InAppPurchaseManager iapMgr = SystemManager.Instance.inAppPurchase;

				// price stays 0 and cash stays null except on AppStore, where the raw price string
				// comes from the store query; other platforms look up the currency by pid2.
				string currencyCode = string.Empty;
				string cash = null;
				float price = 0.0f;

				if(iapMgr.currentPlatform == PaymentPlatform.AppStore)
				{
					currencyCode = iapMgr.GetCurrencyCodeOfPID(info.pid);
					cash = iapMgr.GetRawPriceOfPID(info.pid);
				}
				else
				{
					currencyCode = iapMgr.GetCurrencyCodeOfPID(info.pid2);
				}
				button.SetupData(info, currency, platform, cash, price, currencyCode);
			}
			else
			{
				button.SetupData(info, currency, platform, null, 0.0f, string.Empty);
			}

			// 딕셔너리에 저장
			m_cashItemInfoDict[ info.shopCode ] = info;
		}

		// 활성화되지 않은 버튼은 끈다.
		for (int i = caramelIndex; i < m_chargeCaramelButtons.Length; ++i)
		{
			m_chargeCaramelButtons[i].gameObject.SetActive(false);
		}
		for (int i = leafIndex; i < m_chargeLeafButtons.Length; ++i)
		{
			m_chargeLeafButtons[i].gameObject.SetActive(false);
		}
		for (int i = staminaIndex; i < m_chargeStaminaButtons.Length; ++i)
		{
			m_chargeStaminaButtons[i].gameObject.SetActive(false);
		}
		for (int i = ticketIndex; i < m_chargeTicketButtons.Length; ++i)
		{
			m_chargeTicketButtons[i].gameObject.SetActive(false);
		}
		for (int i = keyIndex; i < m_chargeKeyButtons.Length; ++i)
		{
			m_chargeKeyButtons[i].gameObject.SetActive(false);
		}

		// 제목 p붙이기 관련
		StartCoroutine(AllignTitleP());
	}

	IEnumerator AllignTitleP()
	{
		// Waits until end of frame so the buttons switched on above have their final layout before
		// the title patterns are aligned.
		yield return new WaitForEndOfFrame();
		this.transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}

	/// <summary>
	/// CashShopList 응답이 왔으면 호출된다.
	/// </summary>
	/// <param name="recvData"></param>
	/// <param name="resultCode"></param>
	public void ReceiveCashShopList(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)	// 뷰상태가 유효한 상태일 때에만 응답을 처리
		{
			EndQueryState();

			if (resultCode == (int)Packet_result.result_success)
			{
				CashItemInfo[] cashItems = (CashItemInfo[])recvData;

				PaymentPlatform currPlatform = SystemManager.Instance.inAppPurchase.currentPlatform;
				Currency currencyForCurrentService = GetCurrencyForCurrentService(currPlatform);

				// KItemid에 상응하는 PID 매칭테이블을 초기화한다.
				SetupPIDs(cashItems);

				// 앱저장소별 PID조회
				m_cashItemInfo = cashItems;
				// s_pidListQueried is static, so the PriceQueryCompleted handler is added and the
				// store queried only once per app run; later list responses reuse the earlier
				// query and build the buttons at once via ReceivePIDInfo(null).
				if (s_pidListQueried == false)
				{
					s_pidListQueried = true;
					SystemManager.Instance.inAppPurchase.currentInAppPurchaseSystem.PriceQueryCompleted += new BaseInAppPurchase.PriceQueryCompleteCB(this.ReceivePIDInfo);
					RequestPIDInfo();
				}
				else
				{
					ReceivePIDInfo(null);
				}
			}
			else
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
			}
		}
	}

	/// <summary>
	/// PID조회 요청
	/// </summary>
	public void RequestPIDInfo()
	{
		DebugUtil.Log("RequestPIDInfo");

		// 조회 시작
		BeginQueryState();

		// 현재 서버로부터 받아온 리스트상의 모든 Factory상품들을 일단 조회한다.
		List<string> pidList = new List<string>();
		foreach (CashItemInfo info in m_cashItemInfo)
		{
			if (info.cashType == PaymentType.Cash)
			{
				// Android는 pid를, 그 외에는 pid2를 사용한다. 
				string pidInAppBilling = Application.platform == RuntimePlatform.Android ? info.pid : info.pid2;
				pidList.Add(pidInAppBilling);
			}
		}
		SystemManager.Instance.inAppPurchase.QueryPriceInfo(pidList.ToArray());
	}

	/// <summary>
	/// PID조회 완료됨. InAppBilling관리자로부터 호출된됨
	/// </summary>
	public void ReceivePIDInfo(InAppPriceInfo[] infos)
	{
		DebugUtil.Log("ReceivePIDInfo");

		EndQueryState();


		CashItemInfo[] cashItems = m_cashItemInfo;
		PaymentPlatform currPlatform = SystemManager.Instance.inAppPurchase.currentPlatform;
		Currency currencyForCurrentService = GetCurrencyForCurrentService(currPlatform);
		SetupChargeButtons(cashItems, currencyForCurrentService, currPlatform);

		Activate();
		// Keeps OnEndTransition from deactivating the panel while it is shown; Close clears it
		// again before Dismiss.
		m_doNotDeactive = true;
		m_mainPanel.BringIn();
	}

	#region Popup Functions
	public void PopupCaramel()
	{
		if (Popup())
		{
			// 탭 동기화
			m_caramelTab.Value = true;

			// chargePanel내부 카테고리 패널 활성화
			m_chargePanelMgr.BringInImmediate(0);
		}
	}

	public void PopupLeaf()
	{
		if (Popup())
		{
			// 탭 동기화
			m_leafTab.Value = true;

			// chargePanel내부 카테고리 패널 활성화
			m_chargePanelMgr.BringInImmediate(1);
		}
	}

	public void PopupStamina()
	{
		if (Popup())
		{
			// 탭 동기화
			m_staminaTab.Value = true;

			// chargePanel내부 카테고리 패널 활성화
			m_chargePanelMgr.BringInImmediate(2);
		}
	}

	public void PopupTicket()
	{
		if (Popup())
		{
			// 탭 동기화
			m_ticketTab.Value = true;

			// chargePanel내부 카테고리 패널 활성화
			m_chargePanelMgr.BringInImmediate(3);
		}
	}

	public void PopupKey()
	{
		if (Popup())
		{
			// 탭 동기화
			m_keyTab.Value = true;

			// chargePanel내부 카테고리 패널 활성화
			m_chargePanelMgr.BringInImmediate(4);
		}
	}


    private static Dictionary<int, string> s_codeIconDict = null;

    /// <summary>
    /// Every button of every category routes its click to OnCharge with its shop code.
    /// </summary>
    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();

        foreach (ChargeButton button in m_chargeCaramelButtons)
            button.ChargeButtonClicked += new ChargeCB(OnCharge);
        foreach (ChargeButton button in m_chargeLeafButtons)
            button.ChargeButtonClicked += new ChargeCB(OnCharge);
        foreach (ChargeButton button in m_chargeStaminaButtons)
            button.ChargeButtonClicked += new ChargeCB(OnCharge);
        foreach (ChargeButton button in m_chargeTicketButtons)
            button.ChargeButtonClicked += new ChargeCB(OnCharge);
        foreach (ChargeButton button in m_chargeKeyButtons)
            button.ChargeButtonClicked += new ChargeCB(OnCharge);

        // Maps shop code to icon name; codes 106 and 206 reuse the icon of 105 and 205, and the
        // stamina, ticket and key ranges share one icon each.
        s_codeIconDict = new Dictionary<int, string>() {
            { 101, "101" },
            { 102, "102" },
            { 103, "103" },
            { 104, "104" },
            { 105, "105" },
            { 106, "105" },
            { 201, "201" },
            { 202, "202" },
            { 203, "203" },
            { 204, "204" },
            { 205, "205" },
            { 206, "205" },
            { 301, "stamina" },
            { 302, "stamina" },
            { 303, "stamina" },
            { 304, "stamina" },
            { 305, "stamina" },
            { 306, "stamina" },
            { 401, "ticket" },
            { 402, "ticket" },
            { 403, "ticket" },
            { 404, "ticket" },
            { 405, "ticket" },
            { 406, "ticket" },
            { 501, "Key" },
            { 502, "Key" },
            { 503, "Key" },
            { 504, "Key" },
            { 505, "Key" },
            { 506, "Key" },
        };
    }

    public static string GetIconNameFromShopCode(int shopCode)
    {
        // Codes below 600 must be in s_codeIconDict or the lookup throws; the table is filled in
        // OnInitPanelCtrl, so this static call needs an initialised instance first.
        if (shopCode < 600)
        {
            return s_codeIconDict[shopCode];
        }
        else
        {
            // 테이블에 없는 상품은 샵코드의 마지막 수(1~5)에 100을 더한 이름의 아이콘을 사용한다.
            int end = (shopCode - 1) % 5 + 1;
            // Example: shopCode 607 gives (606 % 5) + 1 = 2, so icon "102"; the result always lies
            // in 101..105.
            return (100 + end).ToString();
        }
    }

	public bool Popup()
	{
		// A visible tooltip blocks the popup, and callers then skip tab syncing.
		if (GlobalUIManager.instance.ItemToolTipPanel.PanelActivated)
		{
			return false;
		}

		bool isKakaoTestAndroidPlatform = SystemManager.Instance.serviceMgr.currentService == ServiceType.KakaoTalk &&
										  Application.platform != RuntimePlatform.IPhonePlayer;

		// 자유 카라멜 버튼 레이어 설정
		TagLayerID layer = isKakaoTestAndroidPlatform ? TagLayerID.AD : TagLayerID.UI;
		SystemUtil.SetLayerRecursively(m_freeCaramelBtn, layer);

		// 동기화된 currency정보를 확인하러 서버에 CashShopList를 요청한다.

		PacketDef sr = null;
		// The function returns true even when the request is not sent, so callers still switch the
		// tab.
		if (IsOkToRequest &&		// 이벤트 처리이기때문에 요청을할 수 있는 상태인지 미리 확인해야한다
			 (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.CashShopList, out sr)))
		{
			// 조회 시작
			BeginQueryState();

			CashShopListSR cashShopSr = (CashShopListSR)sr;
			cashShopSr.RequestCashShopList(this.ReceiveCashShopList);

		}

		return true;
	}
	#endregion

	private void OnCloseBtn()
	{
		Close();
	}

	/// <summary>
	/// 패널을 닫는다
	/// </summary>
	public void Close(bool immediate = false)
	{
		// ChargePanel상 굳이 BringIn, Dismiss가 필요없으므로 바로 꺼풀 수 있도록 처리
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		m_doNotDeactive = false;
		m_mainPanel.Dismiss();
	}

	/// <summary>
	/// 트랜지션이 끝나고 패널을 비활성화 한다
	/// </summary>
	/// <param name="panel"></param>
	private void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		// Only deactivates when the dismiss came from Close; the transition callback is a
		// temporary delegate added per Close call.
		if (!m_doNotDeactive)
			Deactivate();
	}

	#region Button Event Callbacks
	/// <summary>
	/// 상품 구매를 처리한다.
	/// </summary>
	private void OnCharge(int shopCode)
	{
		// 구매 의사 확인에 필요한 값 임시 저장
		m_recentShopCode = shopCode;

		MessageController msgBox = GlobalUIManager.instance.MessageBox;
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		CashItemInfo info = m_cashItemInfoDict[shopCode];

		// Caramel purchases always clear needRequestBuy; the request goes out only after the user
		// confirms. Leaf purchases with enough balance are sent at once, without confirmation.
		bool needRequestBuy = true;
		bool isPaymentByPurchase = false;
		switch (info.cashType)
		{
			//화장품 구매
			case PaymentType.Caramel:
				if (userInfo.caramel < info.Price)
				{
					msgBox.Popup(1501, MSG_BTN_STYLE.OK);
					needRequestBuy = false;
				}
				else
				{
					// 언어팩 문자열에 price / 갭을 포함해야 하고
					// 확인창 팝업 후 "OK" 버튼 입력시 물건 구매.
					MessageController.BuiltText popupMsg =
						MessageController.BuildFormatMessage(1504, info.Price);

					msgBox.Popup(popupMsg, MSG_BTN_STYLE.Yes_No,
						new MsgBtnCB(OnConfirmBuy), null);
					needRequestBuy = false;
				}
				break;

			// 씨앗 구매
			case PaymentType.Leaf:
				if (userInfo.leaf < info.Price)
				{
					msgBox.Popup(1503, MSG_BTN_STYLE.OK);
					needRequestBuy = false;
				}
				break;

			case PaymentType.Cash:
				isPaymentByPurchase = true;
				break;
		}

		if (needRequestBuy)
		{
			if (isPaymentByPurchase)
			{
				// 빌링스타트
				InAppPurchaseManager iap = SystemManager.Instance.inAppPurchase;
				// Ready is called before BillingStart on every cash purchase.
				iap.Ready();
				iap.BillingStart(info.shopCode);
			}
			else
			{
				DoRequestCashShopBuy(shopCode);
			}
		}
	}

	/// <summary>
	/// (확인창) 구매 동의 시 CashShopBuy에 패킷을 보내 확인한다.
	/// 응답은 ReceiveCashShopBuy에서 처리된다.
	/// </summary>
	private void OnConfirmBuy()
	{
		DoRequestCashShopBuy(m_recentShopCode);
	}

	private void OnFreeCaramelBtn()
	{
		DebugUtil.Log("FreeCaramel");
		JalvizoAndroidBehavior.AdPOPcorn_showOfferWall(SystemManager.Instance.userInfo.uIdx);
	}
	#endregion

	#region Server Communication Function
	/// <summary>
	/// CashShopBuy를 서버에 요청한다.
	/// </summary>
	private void DoRequestCashShopBuy(int shopCode)
	{
		PacketDef sr = null;
		if (IsOkToRequest &&		// 이벤트 처리이기때문에 요청을할 수 있는 상태인지 미리 확인해야한다
			 (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.CashShopBuy, out sr)))
		{
			// 조회 시작
			BeginQueryState();

			CashShopBuySR cashShopBuySR = (CashShopBuySR)sr;
			cashShopBuySR.RequestCashShopBuy(this.ReceiveCashShopBuy, shopCode);
		}
	}

	/// <summary>
	/// CashShopBuy서버응답을 처리하고 메시지를 띄운다
	/// </summary>
	/// <param name="recvData"></param>
	/// <param name="resultCode"></param>
	private void ReceiveCashShopBuy(object recvData, int resultCode)
	{
		if (IsOkToReceiveData)	// 뷰상태가 유효한 상태일 때에만 응답을 처리
		{
			MessageController msgBox = GlobalUIManager.instance.MessageBox;

			// 0 is treated as success here, while ReceiveCashShopList compares against
			// Packet_Result.Success.
			if (resultCode == 0)
			{
				SystemManager sysMgr = SystemManager.Instance;

				RecvCashShopBuy info = (RecvCashShopBuy)recvData;
				UserInfoSystem userInfo = sysMgr.userInfo;

				// The server reply replaces local balances outright, not adding to them.
				userInfo.caramel = info.caramel;		// 변경된 caramel
				userInfo.leaf = info.leaf;				// 변경된 leaf
				userInfo.ticket = info.ticket;
				userInfo.arenaKey = info.arenaKey;
				((PcParameter)userInfo.user.parameter).stamina = info.stamina;

				// 즉각적으로 파라메터를 동기화 시킨다
				PcParameter pcParameter = (PcParameter)userInfo.user.parameter;

				pcParameter.stamina = info.stamina;

				// 입장티켓 회복타이머를 멈춘다
				sysMgr.ticketRechargeTimer.StopIfConditionIsOver();

				if(SceneController.Instance.cursceneid == SCENE_ID.Town)
				{
					// 기력 회복타이머를 멈춘다
					TownSceneMain townMain = (TownSceneMain)sysMgr.sceneMain;
					townMain.staminaRechargeTimer.StopIfConditionIsOver();
				}

				msgBox.Popup(1505, MSG_BTN_STYLE.OK);
			}
			else
			{
				switch (resultCode)
				{
					case (int)Packet_result.result_not_enough_cash :
						{
							msgBox.Popup(1501, MSG_BTN_STYLE.OK);
							DebugUtil.Warning("CashShop Request failed : not enough cash");
						}
						break;

					default:
						{
							DebugUtil.Warning("CashShop Request failed : server error");
							GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
						}
						break;
				}
			}

			// EndQueryState runs after the popups, and only when the response is accepted.
			EndQueryState();
		}
	}
	#endregion

	#region Util Function
	private static Currency GetCurrencyForCurrentService(PaymentPlatform platform)
	{
		// Defaults to USD; AppStore picks KRW or EUR by service, and other services keep USD.
		Currency currency = Currency.USD;

		if (platform == PaymentPlatform.AppStore)
		{
			switch (SystemManager.Instance.serviceMgr.currentService)
			{
				case ServiceType.KakaoTalk: currency = Currency.KRW; break;
				case ServiceType.GameForge: currency = Currency.EUR; break;
			}
		}
		else if (platform == PaymentPlatform.GooglePlay)
		{
			currency = Currency.USD;
		}

		return currency;
	}

	/// <summary>
	/// 각 상품의 샵코드에 PID를 대응시킨다.
	/// </summary>
	private void SetupPIDs(CashItemInfo[] cashItems)
	{
		InAppPurchaseManager iapMgr = SystemManager.Instance.inAppPurchase;
		for (int i = 0; i < cashItems.Length; i++)
		{
			CashItemInfo info = cashItems[i];
			if (info.cashType == PaymentType.Cash)
			{
				int shopCode = info.shopCode;

				// m_AndroidTargetType 1 registers pid/Price under AppStore, 2 registers
				// pid2/Price2; any other value registers no AppStore entry.
				if(SystemManager.Instance.m_AndroidTargetType == 1)
				{
					iapMgr.SetPIDTable(shopCode, PaymentPlatform.AppStore, info.pid, info.Price, GetCurrencyForCurrentService(PaymentPlatform.AppStore));
				}
				else if(SystemManager.Instance.m_AndroidTargetType == 2)
				{
					iapMgr.SetPIDTable(shopCode, PaymentPlatform.AppStore, info.pid2, info.Price2, GetCurrencyForCurrentService(PaymentPlatform.AppStore));
				}

				// The GooglePlay entry is always pid2/Price2, whatever the target type.
				iapMgr.SetPIDTable(shopCode, PaymentPlatform.GooglePlay, info.pid2, info.Price2, GetCurrencyForCurrentService(PaymentPlatform.GooglePlay));
			}
		}
	}

	#endregion
}
