// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod): no sign-in exists here, so the user stays logged out and every call answers with an error.
using System.Collections.Generic;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
	}
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	const string c_notLoggedIn = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";

	public static string AppId { get { return string.Empty; } }
	public static bool IsLoggedIn { get { return false; } }
	public static string AccessToken { get { return string.Empty; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void PublishInstall(FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult(string.Empty, "no network access to Facebook in the stand-in"));
	}

	// The login dialog is answered as cancelled by the user.
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult("{\"is_logged_in\":false,\"cancelled\":true}", "User cancelled login"));
	}

	public static void Logout()
	{
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Answer(callback, new FBResult(c_notLoggedIn, "400 Bad Request"));
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult("{\"cancelled\":true}", "User cancelled dialog"));
	}

	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null)
			callback(result);
	}
}
