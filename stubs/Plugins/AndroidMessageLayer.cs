// Stand-in for the Android Java bridge (AndroidMessageLayer / BaseAndroidBehavior): the main activity's Kakao SDK, Google Play billing, web view, push and tracker calls. Kakao sign-in signs in a local stand-in user (KakaoUserId, the KAKAO_USER setting) whose friends are the other KakaoUsers,
// and keeps its token in the device's data folder across launches; every purchase answers failed (unpaid).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class BaseAndroidBehavior : MonoBehaviour
{
	protected virtual void Awake()
	{
		AndroidMessageLayer.instance.AndroidBehavior = this;
		Initialize();
	}

	public virtual void Initialize()
	{
	}

	public virtual void OnAndroidSideCall(string methodName, params string[] param)
	{
	}
}

public class AndroidMessageLayer
{
	static AndroidMessageLayer s_instance = new AndroidMessageLayer();

	public static AndroidMessageLayer instance { get { return s_instance; } }

	// The device's id (a UUID from the machine's name); only a test's own call sets another, as another device.
	public static string DeviceId = new Guid(MD5.HashData(Encoding.UTF8.GetBytes("android-" + Environment.MachineName))).ToString();

	// The local stand-in Kakao user (the KAKAO_USER setting, 10001 by default), and the stand-in's Kakao users: each one's friends are the others
	// (appUser: plays this game; the server stand-in seeds Mina's and Joon's accounts under their Kakao ids).
	public static long KakaoUserId = long.TryParse(Environment.GetEnvironmentVariable("KAKAO_USER"), out long id) ? id : 10001;
	public static readonly (long userId, string nickname, bool appUser)[] KakaoUsers =
		{ (10001, "Hana", false), (10002, "Mina", true), (10003, "Joon", true), (10004, "Sora", false), (10005, "Tae", false) };

	public BaseAndroidBehavior AndroidBehavior;

	readonly HashSet<string> m_javaClasses = new HashSet<string>();
	readonly Dictionary<string, object> m_statics = new Dictionary<string, object>();
	string m_kakaoReceiver;
	bool m_kakaoSignedIn;

	// The Kakao SDK's generic error code, as the bridge reports it in "method,code,message" answers.
	const int c_kakaoError = -1;

	public void AttachJavaClass(string className)
	{
		m_javaClasses.Add(className);
	}

	public void SetStatic<T>(string className, string fieldName, T value)
	{
		m_statics[className + "." + fieldName] = value;
	}

	public void CallStatic(string className, string methodName, params object[] args)
	{
	}

	public void MainActivityCall(string methodName, params string[] args)
	{
		switch (methodName)
		{
		case "InApp_Purchase":
		case "CallTstorePayment":
			AnswerBehavior("IAP_PurchaseResult", "Failed");
			break;
		case "OpenURL":	// the browser and the web view: the engine stand-in's browser, which logs the address
			Application.OpenURL(args[0]);
			break;
		case "ShowWebView":
			Application.OpenURL((string)m_statics.First(s => s.Key.EndsWith(".URL")).Value);
			break;
		case "InApp_QueryPriceList":
			AnswerBehavior("IAP_PriceQueryResult", string.Empty);
			break;
		case "KakaoInit":
			// the token kept from an earlier launch (of this device and Kakao user) signs in at once
			m_kakaoReceiver = args.Length > 0 ? args[0] : null;
			m_kakaoSignedIn = File.Exists(TokenFile) && File.ReadAllText(TokenFile) == DeviceId + " " + KakaoUserId;
			if (m_kakaoSignedIn)
				SignedIn();
			AnswerKakao("OnKakaoCompleatInit", string.Empty);
			break;
		case "KakaoLogin":
			m_kakaoSignedIn = true;
			File.WriteAllText(TokenFile, DeviceId + " " + KakaoUserId);
			SignedIn();
			break;
		case "KakaoLogout":
		case "KakaoUnregister":
		case "KakaoRequestFriends":
		case "KakaoSendMessage":
			if (!m_kakaoSignedIn)
				AnswerKakao("OnKakaoError", methodName + "," + c_kakaoError + ",not logged in");
			else if (methodName == "KakaoRequestFriends")
				AnswerKakao("OnKakaoReceiveFriends", JsonSerializer.Serialize(new {
					app_friends_info = KakaoUsers.Where(f => f.appUser && f.userId != KakaoUserId).Select(f => Friend(f.userId, f.nickname)).ToArray(),
					friends_info = KakaoUsers.Where(f => !f.appUser && f.userId != KakaoUserId).Select(f => Friend(f.userId, f.nickname)).ToArray() }));
			else if (methodName == "KakaoSendMessage")
				AnswerKakao("OnKakaoCompleteMessageSend", methodName + ",0,sent");
			else
			{
				m_kakaoSignedIn = false;
				File.Delete(TokenFile);
				AnswerKakao(methodName == "KakaoLogout" ? "OnKakaoCompleatLogOut" : "OnKakaoCompleatUnregist", string.Empty);
			}
			break;
		}
	}

	public string MainActivityCallString(string methodName, params string[] args)
	{
		switch (methodName)
		{
		case "GetAndroidDeviceUUID":
			return DeviceId;
		case "getAppVersion":
			return "1.0.0";
		case "getCountry":
			return "KR";
		case "getAccessToken":
		case "getRefreshToken":
			return m_kakaoSignedIn ? methodName.Substring(3) + "-" + KakaoUserId : string.Empty;
		}
		return string.Empty;
	}

	public bool MainActivityCallBool(string methodName, params string[] args)
	{
		return methodName == "hasKakaoTokens" && m_kakaoSignedIn;
	}

	// The Kakao SDK's token, kept in the app's data folder.
	static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "kakao_token"); } }

	// The SDK's answers once signed in: the tokens, then the local user.
	void SignedIn()
	{
		AnswerKakao("OnKakaoReceiveToken", string.Empty);
		AnswerKakao("OnKakaoReceiveLocalUser", JsonSerializer.Serialize(new { user_id = KakaoUserId, nickname = Nickname(KakaoUserId),
			hashed_talk_user_id = "talk" + KakaoUserId, profile_image_url = string.Empty, country_iso = "KR", status = 0, verified = true, message_blocked = false }));
	}

	// A stand-in user's nickname (the Facebook stand-ins sign in the same local user).
	internal static string Nickname(long userId)
	{
		return KakaoUsers.Where(u => u.userId == userId).Select(u => u.nickname).FirstOrDefault() ?? "Kakao" + userId;
	}

	// One friend as the Kakao SDK lists it (supported_device is read only from friends_info).
	static Dictionary<string, object> Friend(long userId, string nickname)
	{
		return new Dictionary<string, object> { { "user_id", userId }, { "nickname", nickname }, { "friend_nickname", nickname },
			{ "hashed_talk_user_id", "talk" + userId }, { "profile_image_url", string.Empty }, { "message_blocked", false }, { "supported_device", true } };
	}

	void AnswerBehavior(string methodName, params string[] param)
	{
		if (AndroidBehavior != null)
			AndroidBehavior.OnAndroidSideCall(methodName, param);
	}

	void AnswerKakao(string methodName, string param)
	{
		if (string.IsNullOrEmpty(m_kakaoReceiver))
			return;
		GameObject receiver = GameObject.Find(m_kakaoReceiver);
		if (receiver != null)
			receiver.SendMessage(methodName, param);
	}
}
