// Stand-in for the Android Java bridge (AndroidMessageLayer / BaseAndroidBehavior): the main activity's Kakao SDK, Google Play billing, web view, push and tracker calls. Kakao sign-in answers as cancelled, every purchase answers failed (unpaid) unless a test sets PurchasesPaid.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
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

	// Only a test's own call may set this; by default every purchase answers "Failed".
	public static bool PurchasesPaid = false;

	public BaseAndroidBehavior AndroidBehavior;

	readonly HashSet<string> m_javaClasses = new HashSet<string>();
	readonly Dictionary<string, object> m_statics = new Dictionary<string, object>();
	string m_kakaoReceiver;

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
			if (PurchasesPaid)
			{
				string productID = args.Length > 0 ? args[0] : GetStatic("com.ixnolor.Jalvizo.JalvizoStore.productID");
				string now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
				AnswerBehavior("IAP_PurchaseResult", "Purchase", "{\"productId\":\"" + productID + "\"}", string.Empty, now, "0/KRW");
			}
			else
			{
				AnswerBehavior("IAP_PurchaseResult", "Failed");
			}
			break;
		case "InApp_QueryPriceList":
			AnswerBehavior("IAP_PriceQueryResult", string.Empty);
			break;
		case "KakaoInit":
			m_kakaoReceiver = args.Length > 0 ? args[0] : null;
			AnswerKakao("OnKakaoCompleatInit", string.Empty);
			break;
		case "KakaoLogin":
			AnswerKakao("OnKakaoError", methodName + "," + c_kakaoError + ",Cancel by User");
			break;
		case "KakaoLogout":
		case "KakaoUnregister":
		case "KakaoRequestFriends":
		case "KakaoSendMessage":
			AnswerKakao("OnKakaoError", methodName + "," + c_kakaoError + ",not logged in");
			break;
		}
	}

	public string MainActivityCallString(string methodName, params string[] args)
	{
		switch (methodName)
		{
		case "GetAndroidDeviceUUID":
			return new Guid(MD5.HashData(Encoding.UTF8.GetBytes("android-" + Environment.MachineName))).ToString();
		case "getAppVersion":
			return "1.0.0";
		case "getCountry":
			return "KR";
		}
		return string.Empty;
	}

	public bool MainActivityCallBool(string methodName, params string[] args)
	{
		return false;
	}

	string GetStatic(string key)
	{
		object value;
		return m_statics.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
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
