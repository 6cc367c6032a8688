/*
 * Bridges the Kakao session to the Android side. Outgoing calls pass a command name and string
 * arguments through AndroidMessageLayer. The public On… methods take the results back as strings
 * and update the token, local user and friend lists held in KakaoManager. They then notify the
 * social network system. Results arrive later in those methods, not as return values, so callers
 * of LogIn, LogOut, UnRegist or RequestFriends must wait for the matching callback. Connect has to
 * run first; it sends this object's name along with the init values.
 */
using UnityEngine;

public class KakaoAndroidManager : KakaoManager
{
	public KakaoAndroidManager(){}

	protected override void Connect()
	{
		SNSType snsType = SystemManager.Instance.serviceMgr.currentSetting.snsType;
		
		// Kakao is only initialized when the current service setting selects KakaoTalk; otherwise
		// nothing is sent to Android.
		if (snsType != SNSType.KakaoTalk)
		{
			return;
		}
		
		AndroidMessageLayer.instance.MainActivityCall("KakaoInit"
				, this.name
				, CLIENT_ID
				, CLIENT_SECRET
				, CLIENT_REDIRECT_URI
				, PREF_KEY);
	}
	
	public override void LogIn()
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoLogin");
	}

	public override void LogOut()
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoLogout");
	}
	
	public override void UnRegist()
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoUnregister");
	}

	public override void RequestFriends()
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoRequestFriends");
	}

	public override void SendSNSMessage(string receiverID, string message, SendMsg_type msgType)
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoSendMessage",
		               receiverID,
		               message);
	}
	
	protected override void SendPaymentInfo(string platformStr, string currencyStr, string priceStr)
	{
		AndroidMessageLayer.instance.MainActivityCall("KakaoSendPaymentInfo"
		                                              , platformStr
				                                      , currencyStr
				                                      , priceStr);
	}

	/***************************** call from android *****************************/
	public void OnKakaoCompleatInit(string param)
	{
		DebugUtil.Log("KakaoAndroidManager:OnKakaoCompleatInit param = " + param, false);

		// Init completion hands control to the intro scene; if none is loaded, the error is logged
		// and the logo sequence is not started from here.
		IntroSceneMain introScene = FindObjectOfType(typeof(IntroSceneMain)) as IntroSceneMain;

		if (null == introScene)
		{
			DebugUtil.Error("KakaoAndroidManager:OnKakaoCompleatInit error", false);
			return;
		}

		introScene.ShowLogoStart();
	}

	public void OnKakaoReceiveToken(string param)
	{
		// The param is not read; token state is pulled back from Android with three synchronous
		// calls instead.
		m_hasToken = AndroidMessageLayer.instance.MainActivityCallBool("hasKakaoTokens");
		
		m_accessToken = AndroidMessageLayer.instance.MainActivityCallString("getAccessToken");
		m_refreshToken = AndroidMessageLayer.instance.MainActivityCallString("getRefreshToken");
	}
	
	public void OnKakaoReceiveLocalUser(string param)
	{
		DebugUtil.Log("KakaoAndroidManager:OnKakaoReceiveLocalUser param = " + param, false);
		
		// The user is built from the parsed JSON before ProcLoginSuccessCB fires, so listeners
		// already see the new local user.
		m_localUser = new KakaoLocalUser(m_parsor.ParseLocalUser(param));
		
		SystemManager.Instance.socialNetworkSystem.ProcLoginSuccessCB();
	}
	
	public void OnKakaoReceiveFriends(string param)
	{
		KakaoFriendListJSON jsonFriends = m_parsor.ParseFriendList(param);
		
		// Each list is cleared before it is refilled, so a repeated response replaces the friends
		// rather than appending duplicates.
		m_appFriends.Clear();
		
		foreach (KakaoFriendJSON_forApp friend in jsonFriends.app_friends_info)
		{
			m_appFriends.Add(new KakaoFriend(friend));
		}
		
		m_nomalFriends.Clear();
		
		foreach (KakaoFriendJSON_forNomal friend in jsonFriends.friends_info)
		{
			m_nomalFriends.Add(new KakaoFriend(friend));
		}
		
		SystemManager.Instance.socialNetworkSystem.ProcFriendsSuccessCB();
	}
	
	public void OnKakaoCompleatLogOut(string param)
	{
		m_hasToken = false;
		
		m_accessToken = string.Empty;
		m_refreshToken = string.Empty;
		
		// Clear runs on the old user before the reference is dropped; the null check covers a
		// logout arriving before any user was received.
		if (null != m_localUser)
		{
			m_localUser.Clear();
		}
		m_appFriends.Clear();
		m_nomalFriends.Clear();
		m_localUser = null;
		
		SystemManager.Instance.socialNetworkSystem.ProcLogOutCompleatCB();
	}
	
	public void OnKakaoCompleatUnregist(string param)
	{
		m_hasToken = false;
		
		m_accessToken = string.Empty;
		m_refreshToken = string.Empty;
		
		if (null != m_localUser)
		{
			m_localUser.Clear();
		}
		m_appFriends.Clear();
		m_nomalFriends.Clear();
		m_localUser = null;
		
		SystemManager.Instance.socialNetworkSystem.ProcUnregistCompleatCB();
	}
	
	public void OnKakaoCompleteMessageSend(string param)
	{
		DebugUtil.Log("OnKakaoCompleteMessageSend - param : " + param, false);
		
		// The limit of three parts keeps commas inside the message: "a,0,hi, there" gives code 0
		// and message "hi, there"; the first part is ignored. Fewer than three parts or a
		// non-numeric code throws.
		string[] values = param.Split(new char[] {','}, 3);
		int result_code = int.Parse(values[1]);
		string result_msg = values[2];
		
		SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(result_code, result_msg);
	}

	public void OnKakaoError(string param)
	{
		ProcessKakaoError(param);
	}

	public void KakaoRuntimeLog(string param)
	{
		ShowKakaoRuntimeLog(param);
	}
	
}
