// Stand-in for the native iOS client bridge (iOSClientCS): the string table handed to the iOS side is kept, the ad banner shows nothing.
using System.Collections.Generic;

public static class iOSClientCS
{
	static readonly Dictionary<string, string> s_stringTable = new Dictionary<string, string>();

	public static void PushToiOSStringTable(string key, string value)
	{
		s_stringTable[key] = value;
	}

	public static void ShowAdBanner()
	{
	}
}
