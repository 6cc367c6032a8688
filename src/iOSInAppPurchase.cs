/*
 * Connects the purchase base class to native store functions on iOS. StartPurchaseProcess and
 * QueryPriceList call into native code, which reports back by calling OnPurchaseResult,
 * OnPriceQueryResult and the pause and resume handlers with delimited strings.
 * SetPlatformDependentData later writes the receipt, store price and currency code kept from the
 * purchase result into the billing-end request.
 */
using UnityEngine;

public class iOSInAppPurchase : BaseInAppPurchase
{
	#region EXTERNAL INTERFACE
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void _StoreKitCheck();
	
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void _BuyMsg(string message);
	
	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void _BuyItem(string pId);

	[System.Runtime.InteropServices.DllImport("__Internal")]
	private static extern void _QueryItemPrice(string pIdListStr);
	#endregion

	#region FIELDS
	string m_result;
	string m_receiptKey;
	float m_price;
	string m_priceFromApple;
	string m_currencyCode;
	#endregion

	static bool s_objCheck = false;

	/// <summary>
	/// Any later instance destroys its own game object, so only the first one stays.
	/// </summary>
	void Awake ()
	{
		if(s_objCheck)
		{
			Object.Destroy(this.gameObject);
		}
		s_objCheck = true;
	}
	
	public override void StartPurchaseProcess(string pId, float price, Currency currency)
	{
		base.StartPurchaseProcess(pId, price, currency);
		// Kept for OnAfterBillingSuccess, which reports this requested price rather than the
		// store's price.
		m_price = price;

		DebugUtil.Log("iOSInAppPurchase : StartPurchaseProcess");
		_StoreKitCheck();
		_BuyItem(pId);
	}

	public void OnPurchaseResult(string message)
	{
		DebugUtil.Warning("OnPurchaseResult : " + message);
		// Splits into at most five comma-separated fields: result, an unused second field,
		// receipt, store price and currency; the limit keeps any further commas inside the last
		// field.
		string[] resultheader = message.Split(new char[] {','},5);
		m_result = resultheader[0];
		m_receiptKey = resultheader[2];
		m_priceFromApple = resultheader[3];
		m_currencyCode = resultheader[4];

		Result result;
		switch(m_result)
		{
		case "success": 
			result = Result.Success;
			break;
		case "canceled":
			result = Result.Canceled;
			break;
		case "failed":
		default:
			result = Result.Failed;
			break;
		}

		EndPurchaseProcess(result);
	}

	public void OnPriceQueryResult(string message)
	{
		DebugUtil.Log("OnPriceQueryResult : " + message);
		// An empty message still answers with an empty array, so the price result handler is
		// called either way.
		if (message.Length == 0)
		{
			DebugUtil.Warning("No price list!");
			PriceListResult(new InAppPriceInfo[0]);
		}
		else
		{
			string[] pids = message.Split(new char[]{'/'});
			System.Collections.Generic.List<InAppPriceInfo> infoList = new System.Collections.Generic.List<InAppPriceInfo>();
			foreach(string pid in pids)
			{
				InAppPriceInfo info;
				// Each entry is "id:price:currency" and entries are separated by '/'; rawPrice
				// stays null, so iOS prices never use a raw string.
				string[] priceInfo = pid.Split(new char[]{':'});
				info.pID = priceInfo[0];
				info.price = float.Parse(priceInfo[1]);
				info.currencyCode = priceInfo[2];
				info.rawPrice = null;

				infoList.Add(info);
			}
			
			PriceListResult(infoList.ToArray());
		}		
	}

	public void OnPauseRequestState(string message)
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
	}

	public void OnResumeRequestState(string message)
	{
		GlobalUIManager.instance.SpinnerPanel.StartSpinner();
	}
	
	public override void QueryPriceList(string[] pid)
	{
		_StoreKitCheck();
		_QueryItemPrice(string.Join("/",pid));
	}

	public override void SetPlatformDependentData(ref ReqBillingEnd reqData)
	{
		string billingData = DecodeRecepitString(m_receiptKey);

		reqData.billingData = billingData;
		// The store price string is scaled by one million, so "1.99" becomes 1990000.
		reqData.priceMicro = (long)(double.Parse(m_priceFromApple) * 1000000.0);
		reqData.currencyCode = m_currencyCode;
	}

	public override void OnAfterBillingSuccess()
	{
		// Payment is reported only for one configured social network type, and the currency is
		// fixed to KRW.
		if (SystemManager.Instance.serviceMgr.currentSetting.snsType != SNSType.KakaoTalk)
			return;

		float price = m_price;
		SystemManager.Instance.socialNetworkSystem.kakaoManager.SendPaymentInfo(PaymentPlatform.iOS, Currency.KRW, price);
	}
	
	#region UTILITY FUNCTIONS
	/// <summary>
	/// Drops every character outside lowercase hex digits, then turns each pair of digits into one
	/// character, so "&lt;61 62 63&gt;" becomes "abc".
	/// </summary>
	string DecodeRecepitString(string origStr)
	{
		System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[^a-f0-9]");
		string tokenStr = r.Replace(origStr,string.Empty);
		string hexToStrStr = string.Empty;
		int iMax = tokenStr.Length;
		for(int i = 0; i < iMax;i+=2)
		{
			string c = tokenStr.Substring(i,2);
			hexToStrStr+=((char)(System.Convert.ToInt32(c, 16)));
		}
		return hexToStrStr;
	}

	string ToBase64String(string origStr)
	{
		byte[] data = System.Text.Encoding.UTF8.GetBytes(origStr);
		string reVal = System.Convert.ToBase64String(data);
		return reVal;
	}
	#endregion
}
