// Stand-in for the Tapjoy Unity plug-in (TapjoyPlugin, TapjoyEvent): connects to nothing and shows no offers.
using UnityEngine;

public class TapjoyPlugin : MonoBehaviour
{
	public static bool LoggingEnabled { get; private set; }

	public static void EnableLogging(bool enable)
	{
		LoggingEnabled = enable;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
	}
}

public class TapjoyEvent
{
}
