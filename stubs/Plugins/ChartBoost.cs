// Stand-in for the Chartboost Android plug-in (ChartBoostAndroid, ChartBoostAndroidManager): starts nothing and shows no ads.
using UnityEngine;

public class ChartBoostAndroidManager : MonoBehaviour
{
}

public static class ChartBoostAndroid
{
	public static void init(string appId, string appSignature)
	{
	}

	public static void onStart()
	{
	}
}
