// Stand-in for the Facebook SDK for Unity (FB, FBResult, Facebook.HttpMethod): the login signs in the local stand-in user (the Kakao bridge's, with the same friends),
// whose graph answers "/me" and "/me/friends"; other calls and dialogs answer with an error.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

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

	static bool s_loggedIn;

	public static string AppId { get { return string.Empty; } }
	public static bool IsLoggedIn { get { return s_loggedIn; } }
	public static string AccessToken { get { return s_loggedIn ? "token-" + AndroidMessageLayer.KakaoUserId : string.Empty; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void PublishInstall(FacebookDelegate callback = null)
	{
		Answer(callback, new FBResult(string.Empty, "no network access to Facebook in the stand-in"));
	}

	// The login dialog signs in the local stand-in user.
	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		s_loggedIn = true;
		Answer(callback, new FBResult("{\"is_logged_in\":true}"));
	}

	public static void Logout()
	{
		s_loggedIn = false;
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		if (s_loggedIn && (query == "/me" || query == "/me/friends"))
			Answer(callback, new FBResult(JsonSerializer.Serialize(query == "/me" ? Me() : Friends())));
		else
			Answer(callback, new FBResult(c_notLoggedIn, "400 Bad Request"));
	}

	// The signed-in user's profile, and its friends (those who play "installed"), as the graph answers them.
	internal static Hashtable Me()
	{
		long id = AndroidMessageLayer.KakaoUserId;
		return new Hashtable { { "id", id.ToString() }, { "name", AndroidMessageLayer.Nickname(id) }, { "gender", string.Empty }, { "locale", "en_US" } };
	}

	internal static Hashtable Friends()
	{
		ArrayList data = new ArrayList();
		foreach (var u in AndroidMessageLayer.KakaoUsers.Where(u => u.userId != AndroidMessageLayer.KakaoUserId))
		{
			Hashtable friend = new Hashtable { { "id", u.userId.ToString() }, { "name", u.nickname } };
			if (u.appUser)
				friend["installed"] = true;
			data.Add(friend);
		}
		return new Hashtable { { "data", data } };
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
