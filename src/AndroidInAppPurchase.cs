/*
 * Runs the Android store purchase path on top of BaseInAppPurchase. Init switches the native
 * plugin to raw price mode, and StartPurchaseProcess shows the spinner through the base class and
 * asks the plugin to buy the product. SetBillingData stores the receipt, the date and the price
 * that the store returns. SetPlatformDependentData then copies them into the billing-end request,
 * and OnAfterBillingSuccess reports the price to tracking. SetBillingData must run before
 * SetPlatformDependentData, because Int64.Parse on a null m_dateTime throws.
 */
using UnityEngine;
using System;
using LitJson;

public class AndroidInAppPurchase : BaseInAppPurchase
{
	const bool c_rawPriceMode = true;
	string m_billingData;
	string m_signature;
	string m_dateTime;
	long m_priceMicro;
	float m_price;
	Currency m_currency;
	string m_currencyCode;

	public override void Init ()
	{
		base.Init ();
		
		JalvizoAndroidBehavior.InApp_SetGoogleRawPriceMode (c_rawPriceMode);
	}

	/// <summary>
	/// For Google the receipt and signature are kept as given. For A_Market the transaction id and
	/// signed data are wrapped into a ReqSignedData JSON string, and no separate signature is kept.
	/// For any other target the receipt fields keep their earlier values, but the price is still
	/// parsed.
	/// </summary>
	public void SetBillingData (string billingData, string signature, string dateTime, string price)
	{
		if (SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market) {
			m_billingData = billingData;
			m_signature = signature;
			m_dateTime = dateTime;
		} else if (SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.A_Market) {
			ReqSignedData req = new ReqSignedData ();
			req.txid = billingData;
			req.signdata = signature;
			req.appid = "YOUR_APP_ID";
			m_dateTime = dateTime;
			m_billingData = JsonMapper.ToJson (req);
		}
		
		// The price must be "micros/currency". For example, "1200000000/KRW" gives m_priceMicro
		// 1200000000, m_price 1200.0 and m_currencyCode "KRW". Without a '/', str[1] throws
		// IndexOutOfRangeException.
		string[] str = price.Split ('/');
		
		m_priceMicro = Int64.Parse (str [0]);
		m_price = (float)(double.Parse (str [0]) / 1000000.0);
		m_currencyCode = str [1];
	}

	public override void SetPlatformDependentData (ref ReqBillingEnd reqData)
	{
		reqData.billingData = m_billingData;
		
		Debug.Log (m_billingData);
		
		// Only Google receipts carry a separate signature. An A_Market signature already sits
		// inside billingData.
		if (SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market) {
			reqData.signature = m_signature;
		}
		
		// m_dateTime must hold the purchase time in milliseconds as decimal digits.
		long millisecondsTime = Int64.Parse (m_dateTime);
		
		reqData.dateTime = GenerateANBDateTimeJsonString (millisecondsTime);
		reqData.priceMicro = m_priceMicro;
		reqData.currencyCode = m_currencyCode;
		DebugUtil.Log ("Google Inapp - CurrencyCode Test : " + m_price + " / " + m_currencyCode);
	}

	public override void StartPurchaseProcess (string pId, float price, Currency currency)
	{
		base.StartPurchaseProcess (pId, price, currency);
		
		// The price is reset so that a success report never uses an earlier purchase's price. It
		// stays 0 until SetBillingData parses the new one.
		m_price = 0.0f;
		m_currency = currency;
		
		JalvizoAndroidBehavior.InApp_Purchase (pId);
	}

	public override void OnAfterBillingSuccess ()
	{
		switch (SystemManager.Instance.serviceMgr.currentService) {
		case ServiceType.KakaoTalk:
			// KakaoTalk always gets the price tagged as WON, whatever m_currencyCode holds.
			SystemManager.Instance.socialNetworkSystem.kakaoManager.SendPaymentInfo (PaymentPlatform.Android, Currency.WON, m_price);
			break;
		case ServiceType.IxtaNo:
			MobileAppTrackerWrapper.trackPurchase (m_price, m_currencyCode);
			break;
		}
	}

	public override void QueryPriceList (string[] pid)
	{
		// Only the Google market queries prices from the plugin. Other targets get an immediate
		// empty result from the base class.
		if (SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market) {
			JalvizoAndroidBehavior.InApp_InAppPriceQuery (pid);
		} else {
			base.QueryPriceList (pid);
		}
	}
}
