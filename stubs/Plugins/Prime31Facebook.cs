// Stand-in for the Prime31 Facebook plug-in for Android (FacebookAndroid, FacebookManager events, FacebookP31 graph calls, Prime31.Utils, Prime31.HTTPVerb): no session ever opens; logins, dialogs and requests answer through the failure events and callbacks.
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

	internal static void LoginFailed(string error) { if (loginFailedEvent != null) loginFailedEvent(error); }
	internal static void DialogFailed(string error) { if (dialogFailedEvent != null) dialogFailedEvent(error); }
	internal static void ReauthorizationFailed(string error) { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent(error); }
}

public static class FacebookAndroid
{
	public static void init()
	{
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	public static object getSessionPermissions()
	{
		return new List<object>();
	}

	// The login dialog is answered as cancelled by the user.
	public static void loginWithPublishPermissions(string[] permissions)
	{
		FacebookManager.LoginFailed("User canceled log in operation");
	}

	// The audience is the project's own FacebookSessionDefaultAudience.
	public static void reauthorizeWithPublishPermissions(string[] permissions, Enum defaultAudience)
	{
		FacebookManager.ReauthorizationFailed("Session is not open");
	}

	public static void logout()
	{
	}

	public static void showDialog(string dialogType, Dictionary<string, string> parameters)
	{
		FacebookManager.DialogFailed("Session is not open");
	}
}

public class FacebookP31
{
	static FacebookP31 s_instance = new FacebookP31();

	public static FacebookP31 instance { get { return s_instance; } }

	const string c_notLoggedIn = "An active access token must be used to query information about the current user.";

	public void graphRequest(string graphPath, Prime31.HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
	{
		Fail(completionHandler);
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
