/*
 * Runs an in-app purchase as a state machine that pairs a server order with a native store
 * purchase. BillingStart looks up the item's product id for the current platform and asks the
 * server for an order number. ResponseBillingStart stores that number and starts the platform
 * purchase, whose PurchaseCompleted event reaches OnInAppPurchaseComplete. On success, BillingEnd
 * sends the order and receipt data to the server, and ResponseBillingEnd applies the returned
 * balances and shows a result popup. The static shop-code table is filled through SetPIDTable and
 * refreshed by OnPriceQueryResult after QueryPriceInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppPurchaseManager : MonoBehaviour
{
	/// <summary>
	/// Maps an in-game shop code to its per-platform price entries; StaticInit creates it on first
	/// use.
	/// </summary>
	private static Dictionary<int, ItemCode> s_itemCodeDict;
	/// <summary>
	/// Number of price slots per item; a PaymentPlatform whose int value is not below this cannot
	/// be indexed in ItemCode.
	/// </summary>
	private const int c_systemCount = 2;

	/// <summary>
	/// Set by the first StaticInit; Awake deactivates its own object when this flag is already set.
	/// </summary>
	private static bool s_init = false;
	public BaseInAppPurchase currentInAppPurchaseSystem { get { return m_targetSystem; } }

	public PaymentPlatform currentPlatform { get { return m_targetSystemType; } }

	/// <summary>
	/// One shop item with one Price per payment platform, indexed either by int or by
	/// PaymentPlatform cast to int.
	/// </summary>
	public class ItemCode
	{
		public int inGameShopCode;
		Price[] m_priceInfo;

		public ItemCode()
		{
			inGameShopCode = 0;
			m_priceInfo = new Price[c_systemCount];
			for (int i = 0; i < c_systemCount; ++i)
				m_priceInfo[i] = new Price();
		}

		public Price this[int index] { get { return m_priceInfo[index]; } }

		public Price this[PaymentPlatform platform] { get { return this[(int)platform]; } }

		public class Price
		{
			public string pId;
			public float price;
			public Currency currency;
			public string currencyCode;
			public string rawPrice;

			public Price()
			{
			}

			/// <summary>
			/// True once a raw price string is stored; OnPriceQueryResult sets it back to null when
			/// a result carries none.
			/// </summary>
			public bool usingRawPrice { get { return rawPrice != null; } }
		}
	}

	private void StaticInit()
	{
		if (!s_init)
		{
			s_init = true;
			s_itemCodeDict = new Dictionary<int, ItemCode>();
		}
	}

	/// <summary>
	/// Creates the item the first time a shop code is seen, then overwrites this platform's id,
	/// price and currency; other platforms' slots and any raw price are left as they are.
	/// </summary>
	public void SetPIDTable(int shopCode, PaymentPlatform sysType, string pid ,int price, Currency currency)
	{
		StaticInit();

		if(!s_itemCodeDict.ContainsKey(shopCode))
		{
			ItemCode newItem = new ItemCode();
			newItem.inGameShopCode = shopCode;
			s_itemCodeDict[shopCode] = newItem;
		}

		s_itemCodeDict[shopCode][sysType].pId 		 = pid;
		s_itemCodeDict[shopCode][sysType].price		 = price;
		s_itemCodeDict[shopCode][sysType].currency	 = currency;
	}

	/// <summary>
	/// Uses the same create-on-demand step as the other overload, but records only a raw price
	/// string for the platform.
	/// </summary>
	public void SetPIDTable(int shopCode, PaymentPlatform paymentPlatform, string rawPrice)
	{
		StaticInit();

		if(!s_itemCodeDict.ContainsKey(shopCode))
		{
			ItemCode newItem = new ItemCode();
			newItem.inGameShopCode = shopCode;
			s_itemCodeDict[shopCode] = newItem;
		}

		s_itemCodeDict[shopCode][paymentPlatform].rawPrice = rawPrice;
	}

	/// <summary>
	/// Latest price query results keyed by product id; until OnPriceQueryResult first runs it is
	/// null, so the three getters below return their empty defaults.
	/// </summary>
	Dictionary<string, InAppPriceInfo> s_pidInfoDict;

	PaymentPlatform m_targetSystemType;
	BaseInAppPurchase m_targetSystem;

	[SerializeField]
	BaseInAppPurchase[] m_purchaseSystems;

	State m_curState;

	int m_orderIdx;
	int m_shopCode;
	string m_pId;
	int m_price;
	Currency m_currency;

	public string GetCurrencyCodeOfPID(string pid)
	{
		if (s_pidInfoDict != null && s_pidInfoDict.ContainsKey(pid))
		{
			return s_pidInfoDict[pid].currencyCode;
		}
		
		return string.Empty;
	}

	public float GetRealPriceOfPID(string pid)
	{
		if (s_pidInfoDict != null && s_pidInfoDict.ContainsKey(pid))
		{
			return s_pidInfoDict[pid].price;
		}
		
		return 0.0f;
	}

	public string GetRawPriceOfPID(string pid)
	{
		if (s_pidInfoDict != null && s_pidInfoDict.ContainsKey(pid))
		{
			return s_pidInfoDict[pid].rawPrice;
		}
		
		return null;
	}

	/// <summary>
	/// A manager whose Awake runs after the static table already exists deactivates itself and
	/// never hooks the purchase event.
	/// </summary>
	private void Awake()
	{
		if (s_init)
		{
			gameObject.SetActive(false);
			return;
		}
		
		StaticInit();
		SetPurchaseSystem();
		if (m_targetSystem != null)
		{
			m_targetSystem.Init();
			m_targetSystem.PurchaseCompleted += OnInAppPurchaseComplete;
		}
	}

	/// <summary>
	/// Only Android and iPhone players set the type; elsewhere it keeps its default value. The
	/// system is picked from the serialized array by the type's int value, so the array order must
	/// match PaymentPlatform.
	/// </summary>
	void SetPurchaseSystem()
	{
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			m_targetSystemType = PaymentPlatform.Android;
			break;
		case RuntimePlatform.IPhonePlayer:
			m_targetSystemType = PaymentPlatform.iOS;
			break;
		}

		DebugUtil.Log("InAppPurchase targetSystem : " + m_targetSystemType);
		m_targetSystem = m_purchaseSystems[(int)m_targetSystemType];
	}

	/// <summary>
	/// States advance Ready, GotOrderIdx, InAppItemPurchased, Complete, with Failed reachable from
	/// each step; BillingStart resets Complete or Failed to Ready.
	/// </summary>
	enum State
	{
		Ready,//결제 전 상태
		GotOrderIdx,//주문번호를 받아옴(IAP 시도 직전)
		InAppItemPurchased,//유니티단 인앱 아이템 구매 완료(ResponseBillingEnd 콜 직전)
		Complete,//구매 마무리 완료
		Failed,//실패
	}

	public void Ready()
	{
		m_curState = State.Ready;
	}

	/// <summary>
	/// Refuses to start while a purchase is between GotOrderIdx and completion, so a second order
	/// cannot overwrite m_orderIdx, m_pId and the other fields BillingEnd still needs.
	/// </summary>
	public void BillingStart(int shopCode)
	{
		switch(m_curState)
		{
		case State.Failed:
		case State.Complete:
			Ready();
			break;
		case State.Ready: break;
		default:
			DebugUtil.Error("BillingStart - wrong state! : " + m_curState);
			return;
		}
				
		ItemCode item = null;
		// TryGetValue leaves item null for an unknown shop code, which leads to the Failed branch
		// below.
		s_itemCodeDict.TryGetValue(shopCode, out item);

		PacketDef packet = null;
		SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.BillingStart, out packet);
		if(packet != null && item != null)
		{
			m_shopCode = shopCode;
			m_pId = item[m_targetSystemType].pId;
			// The int cast drops any fraction; a stored 4.99 is passed on as 4.
			m_price = (int)item[m_targetSystemType].price;
			m_currency = item[m_targetSystemType].currency;

			DebugUtil.Warning("shopCode : " + shopCode + ", pId : " + m_pId + ", currency : " + m_currency);
			// The spinner stays up until ResponseBillingStart stops it; the platform is sent as
			// its int value.
			GlobalUIManager.instance.SpinnerPanel.StartSpinner ();

			((BillingStartSR)packet).RequestBillingStart(ResponseBillingStart, m_shopCode, m_pId, (int)m_targetSystemType);	
		}
		else
		{
			if(item == null)
			   DebugUtil.Error("Cannot find shopCode " + shopCode);
			
			// No request is sent on this path, so no callback follows; a later BillingStart can
			// start over from Failed.
			m_curState = State.Failed;
		}
	}

	void ResponseBillingStart(object recvData, int resultCode)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
		if (resultCode == 0)
		{
			RecvBillingStart recv = (RecvBillingStart)recvData;
			m_orderIdx = recv.orderIdx;
			// The state moves to GotOrderIdx before the native purchase starts, because
			// OnInAppPurchaseComplete ignores results in any other state.
			m_curState = State.GotOrderIdx;

			if(m_targetSystem == null)
			{
				DebugUtil.Warning("Cannot find targetSystem! current platform : " + m_targetSystemType);
				m_curState = State.Failed;
				return;
			}

			m_targetSystem.StartPurchaseProcess(m_pId, m_price, m_currency);
		}
		else
		{
			DebugUtil.Warning("ResponseBillingStart - error with code " + resultCode);
			m_curState = State.Failed;

			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
		}
	}

	/// <summary>
	/// Runs from the platform system's PurchaseCompleted event. Only a success continues to
	/// BillingEnd; a failure shows a message and a cancel ends without one.
	/// </summary>
	void OnInAppPurchaseComplete(BaseInAppPurchase.Result result)
	{
		if(m_curState != State.GotOrderIdx)
		{
			DebugUtil.Error("OnInAppPurchaseComplete - wrong state! : " + m_curState);
			return;
		}

		switch(result)
		{
		case BaseInAppPurchase.Result.Success:
			Debug.Log("BaseInAppPurchase.Result.Success");
			m_curState = State.InAppItemPurchased;
			BillingEnd();
			break;
		case BaseInAppPurchase.Result.Failed:
			m_curState = State.Failed;
			GlobalUIManager.instance.MessageBox.Popup(1512);
			break;
		case BaseInAppPurchase.Result.Canceled:
			m_curState = State.Failed;
			break;
		}
	}

	public void QueryPriceInfo(string[] pids)
	{
		currentInAppPurchaseSystem.QueryPriceList(pids);
	}

	public void OnPriceQueryResult(InAppPriceInfo[] infos)
	{
		DebugUtil.Log("OnPriceQueryResult");
		// A new dictionary is built for each result, so ids missing from this reply are no longer
		// found by the price getters.
		s_pidInfoDict = new Dictionary<string, InAppPriceInfo>();
		foreach(InAppPriceInfo info in infos)
		{
			s_pidInfoDict[info.pID] = info;
		}

		foreach(ItemCode code in s_itemCodeDict.Values)
		{
			// A shop code with no pId set for this platform is skipped, because ContainsKey throws
			// on a null pId.
			if(code[currentPlatform].pId != null && s_pidInfoDict.ContainsKey(code[currentPlatform].pId))
			{
				InAppPriceInfo info = s_pidInfoDict[code[currentPlatform].pId];
				code[currentPlatform].price = info.price;
				code[currentPlatform].currencyCode = info.currencyCode;
				// This also overwrites the raw price, including with null, which turns
				// usingRawPrice off.
				code[currentPlatform].rawPrice = info.rawPrice;

				DebugUtil.Log(info.pID + " : " + info.currencyCode);
			}
		}
	}

	/// <summary>
	/// Builds the order-completion request from the fields saved by BillingStart and
	/// ResponseBillingStart. The platform system then adds its receipt data through
	/// SetPlatformDependentData before the request is sent.
	/// </summary>
	public void BillingEnd()
	{
		ReqBillingEnd data  = new ReqBillingEnd();
		data.orderIdx		= m_orderIdx;
		data.shopCode		= m_shopCode;
		data.pid      		= m_pId;
		data.billType   	= (int)currentPlatform;
		// On Android the bill type is replaced by a fixed value when the system manager's Android
		// target type is 2; otherwise it stays the platform's int value.
		if(currentPlatform == PaymentPlatform.Android && SystemManager.Instance.m_AndroidTargetType == 2)
		{
			data.billType = 10;
		}
		data.uid			= SystemManager.Instance.userInfo.loginUID;

		m_targetSystem.SetPlatformDependentData(ref data);

		PacketDef packet;
		if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.BillingEnd, out packet))
		{
			// When no packet is available nothing is sent and the state stays InAppItemPurchased.
			GlobalUIManager.instance.SpinnerPanel.StartSpinner ();
			((BillingEndSR)packet).RequestBillingEnd(ResponseBillingEnd, data);
		}
	}

	void ResponseBillingEnd(object recvData, int resultCode)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
		bool sendToServer = false;
		int popupMessageID;

		Debug.Log("ResponseBillingEnd");
		Debug.Log(resultCode);

		if (resultCode == 0)
		{
			RecvBillingEnd recv = (RecvBillingEnd)recvData;
			SystemManager sysMgr = SystemManager.Instance;
			UserInfoSystem userInfo = sysMgr.userInfo;
			// Server-returned balances replace the local values rather than being added to them.
			userInfo.caramel	= recv.caramel;
			userInfo.leaf		= recv.leaf;
			
			m_curState = State.Complete;
			m_targetSystem.OnAfterBillingSuccess();

			DebugUtil.Warning("ResponseBillingEnd - Success!");
			popupMessageID = 1505;
		}
		else
		{
			// Each known error code maps to its own popup message; any other code is flagged for
			// the global error handler.
			switch(resultCode)
			{
			case 1:
				popupMessageID = 1506;
				break;
			case 3:
				popupMessageID = 1507;
				break;
			case -1:
				popupMessageID = 1508;
				break;
			case -2:
				popupMessageID = 1509;
				break;
			case -3:
				popupMessageID = 1510;
				break;
			default:
				sendToServer = true;
				popupMessageID = 1511; //알수없는 응답이 있습니다
				break;
			}

			DebugUtil.Warning ("ResponseBillingEnd - error with code " + resultCode);
			m_curState = State.Failed;
		}

		// For unknown codes the global error popup is tried first, and the mapped message is shown
		// only if it returns false; known codes and success always show the mapped message.
		if (!sendToServer || !GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, false))
			GlobalUIManager.instance.MessageBox.Popup(popupMessageID);
	}
}

#region PVE MODE
/// <summary>
/// Suspends PC control for a time window measured with Time.time; Update must be called each frame
/// to re-enable it once the window has passed.
/// </summary>
[System.Serializable]
public class InputControlManager
{
	float m_disableStartTime;
	float m_interval;
	float m_endTime;

	bool m_pcControlEnable = true;

	public bool pcControlEnable { get { return m_pcControlEnable; } }

	public void Enable()
	{
		m_pcControlEnable = true;

		m_disableStartTime = 0.0f;
		m_interval = 0.0f;
		m_endTime = 0.0f;
	}
	
	/// <summary>
	/// Overlapping calls keep whichever window ends later. A disable at t=10 for 3 ends at 13;
	/// Disable(1) at t=11 would end at 12 and is ignored, while Disable(5) then moves the end to
	/// 16.
	/// </summary>
	public void Disable(float interval)
	{
		if(m_pcControlEnable)
		{
			float curTime = Time.time;
			m_disableStartTime = curTime;
			m_interval = interval;
			m_endTime = m_disableStartTime + m_interval;
			
			m_pcControlEnable = false;
		}
		else
		{
			float curTime = Time.time;
			float newEndTime = curTime + interval;
			if(newEndTime > m_endTime)
			{
				m_disableStartTime = curTime;
				m_interval = interval;
				m_endTime = newEndTime;
			}
		}
	}

	public void Update()
	{
		if(m_pcControlEnable)
			return;

		float curTime = Time.time;
		// The test is strictly greater, so control returns on the first Update after the end time,
		// not at it.
		if(curTime > m_endTime)
		{
			Enable();
		}
	}
}
#endregion
