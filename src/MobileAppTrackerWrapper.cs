/*
 * Forwards action and purchase tracking calls to a static Android bridge class; trackRegistration
 * is trackAction with the fixed action "registration".
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class  MobileAppTrackerWrapper
{
	[DllImport ("__Internal")] private static extern void MAT_TrackAction(string action);
	[DllImport ("__Internal")] private static extern void MAT_TrackPurchase(float price, string currency);

	public static void trackAction(string action)
	{
		JalvizoAndroidBehavior.MobileAppTracker_trackAction (action);
	}

	public static void trackPurchase(float price, string currency)
	{
		JalvizoAndroidBehavior.MobileappTracker_trackPurchase (price, currency);
	}

	public static void trackRegistration()
	{
		trackAction ("registration");
	}
}
