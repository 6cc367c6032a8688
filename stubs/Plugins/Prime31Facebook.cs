// Stand-in for the Prime31 Facebook plug-in for Android (FacebookAndroid, FacebookManager events, FacebookP31 graph calls, Prime31.Utils, Prime31.HTTPVerb): the login opens a session of
// the local stand-in user (the Kakao bridge's, with the same friends), whose graph answers "me", "me/friends" and pictures (served by the game server stand-in's listener); posts, dialogs and new permissions are refused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Append(sb, obj);
			UnityEngine.Debug.Log(sb.ToString());
		}

		static void Append(StringBuilder sb, object obj)
		{
			if (obj == null) { sb.Append("null"); return; }
			if (obj is string) { sb.Append('"').Append((string)obj).Append('"'); return; }
			IDictionary dict = obj as IDictionary;
			if (dict != null)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in dict)
				{
					if (!first) sb.Append(", ");
					first = false;
					sb.Append(e.Key).Append(": ");
					Append(sb, e.Value);
				}
				sb.Append('}');
				return;
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in list)
				{
					if (!first) sb.Append(", ");
					first = false;
					Append(sb, o);
				}
				sb.Append(']');
				return;
			}
			sb.Append(obj);
		}
	}
}

public static class FacebookManager
{
	public static event Action sessionOpenedEvent;
	public static event Action preLoginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action<string> dialogFailedEvent;
	public static event Action<object> graphRequestCompletedEvent;
	public static event Action<string> graphRequestFailedEvent;
	public static event Action<object> restRequestCompletedEvent;
	public static event Action<string> restRequestFailedEvent;
	public static event Action<bool> facebookComposerCompletedEvent;
	public static event Action<string> reauthorizationFailedEvent;
	public static event Action reauthorizationSucceededEvent;

	internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
	internal static void DialogFailed(string error) { if (dialogFailedEvent != null) dialogFailedEvent(error); }
	internal static void ReauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
}

public static class FacebookAndroid
{
	static bool s_session;

	public static void init()
	{
	}

	public static bool isSessionValid()
	{
		return s_session;
	}

	public static string getAccessToken()
	{
		return s_session ? "token-" + AndroidMessageLayer.KakaoUserId : string.Empty;
	}

	public static object getSessionPermissions()
	{
		return new List<object>();
	}

	// The login dialog signs in the local stand-in user.
	public static void loginWithPublishPermissions(string[] permissions)
	{
		s_session = true;
		FacebookManager.SessionOpened();
	}

	// The audience is the project's own FacebookSessionDefaultAudience.
	public static void reauthorizeWithPublishPermissions(string[] permissions, Enum defaultAudience)
	{
		FacebookManager.ReauthorizationFailed("User canceled");
	}

	public static void logout()
	{
		s_session = false;
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		FacebookManager.DialogFailed("User canceled");
	}
}

public class FacebookP31
{
	static FacebookP31 s_instance = new FacebookP31();

	public static FacebookP31 instance { get { return s_instance; } }

	const string c_notLoggedIn = "An active access token must be used to query information about the current user.";

	// The host of the stand-in users' pictures (the game server stand-in's listener serves them).
	const string c_pictures = "http://localhost:3775/picture/";

	// The signed-in user's graph: its profile, its friends (those who play "installed"), a user's picture ("<id>/picture", with redirect=false its address).
	public void graphRequest(string graphPath, Prime31.HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		if (!FacebookAndroid.isSessionValid())
			Fail(completionHandler);
		else
		{
			object result = graphPath == "me" ? FB.Me() : graphPath == "me/friends" ? FB.Friends()
				: new Hashtable { { "data", new Hashtable { { "url", c_pictures + graphPath.Split('/')[0] + ".png" }, { "is_silhouette", false } } } };
			UnityEngine.GameObject answer = new UnityEngine.GameObject("FacebookGraphAnswer");	// answered on the next frame, as over the network: the caller notes what it asked after sending
			UnityEngine.Object.DontDestroyOnLoad(answer);
			answer.AddComponent<GraphAnswer>().answer = () => completionHandler(null, result);
		}
	}

	sealed class GraphAnswer : UnityEngine.MonoBehaviour
	{
		public Action answer;

		void Update()
		{
			Destroy(gameObject);
			answer();
		}
	}

	public void postMessage(string message, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
	}

	static void Fail(Action<string, object> completionHandler)
	{
		if (completionHandler != null)
			completionHandler(c_notLoggedIn, null);
	}
}
