// Stand-in for the Tapjoy Unity plug-in (TapjoyPlugin, TapjoyEvent): connects to nothing and shows no offers.
using UnityEngine;

public class TapjoyPlugin : MonoBehaviour
{
	static bool s_logging;

	public static void EnableLogging(bool enable)
	{
		s_logging = enable;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
	}
}

public class TapjoyEvent
{
}
