/*
 * Connects Unity to the app's Java classes through AndroidMessageLayer. Most static methods first
 * write parameters into Java static fields with SetStatic and then start a main-activity or static
 * Java call that uses them. OnAndroidSideCall takes the Java side's callbacks by name and routes
 * them to the purchase, price-query and quit handlers. Store behaviour depends on SystemManager's
 * Android target type: only Google_Market and A_Market are handled, and any other target makes the
 * IAP calls do nothing. s_rawPriceMode is shared state: the raw-price setter writes it, and the
 * price parser reads it to pick its input format.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class JalvizoAndroidBehavior : BaseAndroidBehavior
{
	const string c_storeClassName = "com.ixnolor.Jalvizo.JalvizoStore";
	const string c_ktStoreClassName = "com.ixnolor.Jalvizo.JalvizoKTStoreActivity";
	const string c_googleStoreClassName = "com.ixnolor.Jalvizo.JalvizoGoogleStoreActivity";
	const string c_strTableClassName = "com.ixnolor.Jalvizo.JalvizoStringTable";
	const string c_webViewClassName = "com.ixnolor.Jalvizo.JalvizoWebView";
	const string c_bannerClassName = "com.ixnolor.Jalvizo.JalvizoBanner";
	const string c_closeDialogClassName = "com.ixnolor.Jalvizo.JalvizoClosePopup";
	
	const string c_method_getAndroidUUID 		= "GetAndroidDeviceUUID";
	const string c_method_showSpinner	 		= "ShowSpinner";
	const string c_method_hideSpinner 			= "HideSpinner";
	const string c_method_strTblPut				= "PutString";
	const string c_method_strTblGet				= "GetString";
	const string c_method_quitDialog			= "ShowQuitDialog";
	const string c_method_inAppPurchase			= "InApp_Purchase";
	const string c_method_inAppPriceQury		= "InApp_QueryPriceList";
	const string c_method_showWebView			= "ShowWebView";
	const string c_method_openURL				= "OpenURL";
	const string c_method_InitGCMPush			= "InitGCMPush";
	const string c_method_RegistPushSVC			= "RegistPushService";
	const string c_method_getAppVersion 		= "getAppVersion";
	
	const string c_method_openBanner			= "openBanner";
	const string c_method_closeBanner			= "closeBanner";
	
	const string c_method_showOfferWall			= "showOfferWall";
	
	const string c_method_trackAction			= "MobileAppTracker_trackAction";
	const string c_method_trackPurchase			= "MobileAppTracker_trackPurchase";
	
	const string c_method_getCountry = "getCountry";
	
	// IAP값 설정용
	const int c_storeCode_KT = 1;
	const string c_ktStore_AID = "YOUR_KT_STORE_AID";
	const int c_storeCode_Google = 2;
	const string c_googleStore_publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	const string c_googleStore_publicKey_ixtaNo = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PUBLISHER";
	/// <summary>
	/// It is evaluated on every Google purchase or price query, so a change of the current service
	/// takes effect on the next call.
	/// </summary>
	private static string googleStoreKeyForCurrentService{
		get {
			string result = String.Empty;
			// Services other than IxtaNo and KakaoTalk get an empty key.
			switch(SystemManager.Instance.serviceMgr.currentService){
			case ServiceType.IxtaNo:
				result = c_googleStore_publicKey_ixtaNo;
				break;
			case ServiceType.KakaoTalk:
				result = c_googleStore_publicKey;
				break;
			}
			return result;
		}
	}
	
	const string c_push_serverURL = "http://203.0.113.10:9000/application";
	
	/// <summary>
	/// Only InApp_SetGoogleRawPriceMode changes it, and only under the Google_Market target.
	/// IAP_PriceQueryResult reads it to choose between the "pid:raw" and "pid:micros:currency"
	/// entry formats.
	/// </summary>
	private static bool s_rawPriceMode = false; // false일 경우 구글프라이스(원화 환율계산) 으로 받아옴.
	
	/// <summary>
	/// Attaches the store, Google store, string table, web view, banner and close-dialog Java
	/// classes so later SetStatic and CallStatic calls can reach them by name.
	/// </summary>
	public override void Initialize()
	{
		AndroidMessageLayer.instance.AttachJavaClass(c_storeClassName);
		AndroidMessageLayer.instance.AttachJavaClass(c_googleStoreClassName);
		AndroidMessageLayer.instance.AttachJavaClass(c_strTableClassName);
		AndroidMessageLayer.instance.AttachJavaClass(c_webViewClassName);
		AndroidMessageLayer.instance.AttachJavaClass(c_bannerClassName);
		AndroidMessageLayer.instance.AttachJavaClass(c_closeDialogClassName);
	}
	
	public static string GetAndroidUUID()
	{
		return AndroidMessageLayer.instance.MainActivityCallString(c_method_getAndroidUUID);
	}
	
	public static void ShowProgressCircle()
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_showSpinner);
	}
	
	public static void HideProgressCircle()
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_hideSpinner);
	}
	
	/// <summary>
	/// Under Google_Market it sets the target store code, the public key and productID before the
	/// purchase call, so they are in place when that call runs. Under A_Market the item code goes
	/// straight to the payment call as an argument.
	/// </summary>
	public static void InApp_Purchase(string itemCode)
	{
		AndroidMessageLayer indll = AndroidMessageLayer.instance;
		if(SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market){
			indll.SetStatic<int>(c_storeClassName, "targetStore", c_storeCode_Google);
			indll.CallStatic(c_googleStoreClassName, "SetPublicKey", googleStoreKeyForCurrentService);
			
			indll.SetStatic<string>(c_storeClassName, "productID", itemCode);
			indll.MainActivityCall(c_method_inAppPurchase);
		}
		else if(SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.A_Market){
			indll.MainActivityCall("CallTstorePayment", itemCode);
		}
	}
	
	/// <summary>
	/// Under Google_Market the IDs are joined with '/', so {"a","b"} becomes "a/b". Under A_Market
	/// no Java call is made: the empty-string result is fed back at once, which yields an empty
	/// price list. This path assumes the attached behaviour is a JalvizoAndroidBehavior.
	/// </summary>
	public static void InApp_InAppPriceQuery(string[] pIdList)
	{
		AndroidMessageLayer indll = AndroidMessageLayer.instance;
		if(SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market){
			indll.SetStatic<int>(c_storeClassName, "targetStore", c_storeCode_Google);
			indll.CallStatic(c_googleStoreClassName, "SetPublicKey", googleStoreKeyForCurrentService);
			
			indll.SetStatic<string>(c_storeClassName, "pidListToQuery", string.Join("/", pIdList));
			indll.MainActivityCall(c_method_inAppPriceQury);
		}
		else if(SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.A_Market){
			((JalvizoAndroidBehavior)indll.AndroidBehavior).IAP_PriceQueryResult(String.Empty);
		}
	}
	
	/// <summary>
	/// Under any other target neither the Java field nor s_rawPriceMode changes, so the parser
	/// keeps its previous format.
	/// </summary>
	public static void InApp_SetGoogleRawPriceMode(bool enable)
	{
		if(SystemManager.Instance.m_AndroidTargetType == SystemManager.TargetType.Google_Market){
			AndroidMessageLayer.instance.SetStatic<bool>(c_googleStoreClassName, "rawPriceMode", enable);
			s_rawPriceMode = enable;
		}
	}
	
	public static void PutStringToAndroidStrTbl(string key, string value)
	{
		AndroidMessageLayer.instance.CallStatic(c_strTableClassName, c_method_strTblPut, key, value);
	}
	
	public static void ShowQuitDialog()
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_quitDialog);
	}
	
	/// <summary>
	/// Calls with more than six parameter pairs are refused with an error log and no Java call.
	/// Only the count of the pairs is written to the Java side here.
	/// </summary>
	public static void ShowWebView(bool showCloseBtn, string url, params WebViewParamPair[] param )
	{
		int paramCount = param.Length;
		if(paramCount > 6){
			DebugUtil.Error("ShowWebView : number of parameters cannot be more than 6", false);
			return;
		}

		AndroidMessageLayer indll = AndroidMessageLayer.instance;
		// The view type is 1 when a close button is wanted and 0 otherwise.
		indll.SetStatic<int>(c_webViewClassName, "viewType", (showCloseBtn == true)?1:0);
		indll.SetStatic<string>(c_webViewClassName, "URL", url);
		indll.SetStatic<int>(c_webViewClassName, "POSTfieldCount", paramCount);
		indll.SetStatic<int>(c_webViewClassName, "uIdx", SystemManager.Instance.userInfo.uIdx);
		// 안드로이드 웹뷰의 경우 파라미터가 있을 경우 캐시를 무시하므로 그것을 막기 위해 국가코드를 파라미터에 추가해준다.
		indll.SetStatic<bool>(c_webViewClassName, "sendRealCountryCode", true);
		
		AndroidMessageLayer.instance.MainActivityCall(c_method_showWebView);
	}
	
	public static void OpenURL(string url)
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_openURL, url);
	}
	
	public static void InitGCMPush()
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_InitGCMPush, c_push_serverURL);
	}
	
	public static void RegistPushService(string userID, string deviceID)
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_RegistPushSVC, "YOUR_PUSH_APP_ID", userID, string.Empty, deviceID);
	}
	
	public static string GetAppVersion()
	{
		return AndroidMessageLayer.instance.MainActivityCallString(c_method_getAppVersion);	
	}
	
	/// <summary>
	/// The Java banner fields are filled first, including a fixed animation type of 0. The URL is
	/// then passed again as the argument of openBanner.
	/// </summary>
	public static void OpenBanner(string url, int width, int height, int position, int showtime, string postData = "")
	{
		AndroidMessageLayer indll = AndroidMessageLayer.instance;
		indll.SetStatic<string>(c_bannerClassName, "banner_url", url);
		indll.SetStatic<int>(c_bannerClassName, "banner_w", width);
		indll.SetStatic<int>(c_bannerClassName, "banner_h", height);
		indll.SetStatic<int>(c_bannerClassName, "banner_positon_type", position);
		indll.SetStatic<int>(c_bannerClassName, "banner_animation_type", 0);
		indll.SetStatic<int>(c_bannerClassName, "banner_animation_Time", showtime);
		indll.SetStatic<string>(c_bannerClassName, "banner_postData", postData);
		AndroidMessageLayer.instance.CallStatic(c_bannerClassName, c_method_openBanner, url);
	}
	
	public static void CloseBanner()
	{
		AndroidMessageLayer.instance.CallStatic(c_bannerClassName, c_method_closeBanner);
	}
	
	public static void AdPOPcorn_showOfferWall(int uIdx)
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_showOfferWall, uIdx.ToString());
	}
	
	public static void MobileAppTracker_trackAction(string action)
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_trackAction, action);
	}
	
	/// <summary>
	/// float.ToString uses the current culture, so the decimal separator in the sent price follows
	/// the device locale.
	/// </summary>
	public static void MobileappTracker_trackPurchase(float price, string currency)
	{
		AndroidMessageLayer.instance.MainActivityCall(c_method_trackPurchase, price.ToString(), currency);
	}

	public static string getCountryCode()
	{
		return AndroidMessageLayer.instance.MainActivityCallString (c_method_getCountry);
	}
	
	
	/// <summary>
	/// Handlers index param directly, so a known callback that arrives with too few arguments
	/// throws IndexOutOfRangeException. An unknown method name is only logged.
	/// </summary>
	public override void OnAndroidSideCall(string methodName, params string[] param) 
	{
		DebugUtil.Log("OnAndroidSideCall : " + methodName, false);
		switch(methodName) {
		// The string[] is passed as the params object[] array itself, not wrapped, so param[0]
		// inside is the first string.
		case "IAP_PurchaseResult": IAP_PurchaseResult(param); break;
		case "IAP_OldItemConsume": IAP_OldItemConsume(param[0]); break;
		case "IAP_PriceQueryResult": IAP_PriceQueryResult(param[0]); break;
		
		case "WebView_PageCancel":
			DebugUtil.Log("WebView closed", false);
			break;
		
		case "WebView_LoginSuccess":
			break;
		
		case "WebView_LoginSuccess_Nick":
			break;
		
		case "WebView_LoginError": 
			break;
		
		case "WebView_LogoutSuccess":
			break;
		
		case "WebView_LoginCancel":
			break;
		
		case "AdPOPcorn_RewardItemResult": 
			DebugUtil.Warning(string.Format("AdPOPcorn_RewardItemResult got from unity side : {0}, {1}, {2}, {3}", param[0], param[1], param[2], param[3]), false);
			break;
		
		// The app-exit packet is sent only if the network manager has one registered. Quitting
		// happens in any case, after the delay.
		case "Quit":
			PacketDef pakDef;
			if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.AppExit, out pakDef)) {
				AppExitSR appexitPak = pakDef as AppExitSR;
				appexitPak.SendAppExit();
			}
			StartCoroutine(DelayedQuit());
			break;
		}
	}
	
	/// <summary>
	/// Yields two frames before quitting, so the work started in OnAndroidSideCall gets two more
	/// frame updates first.
	/// </summary>
	IEnumerator DelayedQuit() {
		yield return null; // 리시브가 다시 기동하도록 잠시 대기
		yield return null; // 리시브가 다시 기동하도록 잠시 대기
		
		SystemUtil.QuitOrStopApp();
	}
	
	/// <summary>
	/// param[0] is the result tag. Tags other than Purchase, Cancel and Failed are logged and then
	/// ignored, so no purchase process is ended.
	/// </summary>
	public void IAP_PurchaseResult(params object[] param)
    {
		// Debug Message
		string strDebug = "params : ";
		for(int i =0; i < param.Length; i++) {
			strDebug += (param[i].ToString() + " ");
		}
		DebugUtil.Log(strDebug, false);
		
		// The direct cast throws if the current purchase system is not an AndroidInAppPurchase.
		AndroidInAppPurchase iapSystem =  (AndroidInAppPurchase)SystemManager.Instance.inAppPurchase.currentInAppPurchaseSystem;
		string tag = (string)param[0];
		DebugUtil.Log("Purchase Result : " + tag, false);
        switch (tag)
        {
		case "Purchase":
			UnityEngine.Debug.Log("Jalvizo Android Behavior Purchase");
			// A Purchase result must carry four more strings. Billing data is stored before the
			// process ends with Success, so it is available when that runs.
			iapSystem.SetBillingData((string)param[1], (string)param[2], (string)param[3], (string)param[4]);
			iapSystem.EndPurchaseProcess(BaseInAppPurchase.Result.Success);
			break;
        case "Cancel":
			iapSystem.EndPurchaseProcess(BaseInAppPurchase.Result.Canceled); 
			break;
		case "Failed":
			iapSystem.EndPurchaseProcess(BaseInAppPurchase.Result.Failed); 
			break;
		}
	}
	
	public void IAP_OldItemConsume(object param)
    {
		DebugUtil.Log("Old Item Consume : " + (string)param, false);
	}
	
	/// <summary>
	/// Builds one InAppPriceInfo per '/'-separated entry and hands the whole list to the current
	/// purchase system. In normal mode "item1:1200000000:KRW" becomes pID item1, price 1200 (micros
	/// divided by 1,000,000) and currency KRW.
	/// </summary>
	public void IAP_PriceQueryResult(object param)
    {
		InAppPriceInfo info = new InAppPriceInfo();
		// RemoveEmptyEntries makes "" or "a//b" produce no entry for the empty parts, so an empty
		// input gives an empty list.
		string[] prices = ((string)param).Split(new char[]{'/'}, StringSplitOptions.RemoveEmptyEntries);
		
		List<InAppPriceInfo> iapInfoList = new List<InAppPriceInfo>();
		
		Action<string> func;
		
		// Raw-mode entries need at least two ':'-fields. Only pID and rawPrice are filled; price
		// and currency keep their defaults.
		if(s_rawPriceMode == true){
			func = (str) => {
				string[] priceInfo = str.Split(new char[]{':'});
				info.pID = priceInfo[0];
				info.rawPrice = priceInfo[1];
			};
		}
		else {
			// Non-raw entries need three ':'-fields, and the second must parse as a double;
			// otherwise the parse throws and no list is delivered.
			func = (str) => {
				string[] priceInfo = str.Split(new char[]{':'});
				info.pID = priceInfo[0];
				
				// double 캐스팅은 값이 이상하게 나옴...
				info.price = (float)(double.Parse(priceInfo[1]) / 1000000.0);
				
				info.currencyCode = priceInfo[2];
				
				info.rawPrice = null;
			};
		}
		
		foreach (string str in prices) {
			// The lambdas capture the variable info, not its value, so reassigning it here makes
			// each call fill a fresh object.
			info = new InAppPriceInfo();
			
			func(str);
			
			iapInfoList.Add(info);
		}
		
		SystemManager.Instance.inAppPurchase.currentInAppPurchaseSystem.PriceListResult(iapInfoList.ToArray());
	}
	
	/// <summary>
	/// Each Escape key press sets the close dialog's image field and then opens the quit dialog.
	/// </summary>
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape)) {
			AndroidMessageLayer.instance.SetStatic<string>(c_closeDialogClassName, 
				"s_imageURL", "https://www.google.co.kr/images/srpr/logo11w.png");
			
			ShowQuitDialog();
		}
	}
}
