/*
 * Sets up the Chartboost and Tapjoy plugins from Awake. On every resume from pause, Chartboost is
 * initialized again.
 */
using UnityEngine;

/// <summary>
/// Starts Chartboost and Tapjoy only for ServiceType.IxtaNo.
/// </summary>
public class UnityPluginManager : MonoBehaviour
{
    private const string c_chartBoost_appID = "YOUR_CHARTBOOST_APP_ID";
    private const string c_chartBoost_appSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

    private const string c_tapjoy_appID = "YOUR_TAPJOY_APP_ID";
    private const string c_tapjoy_secretKey = "YOUR_TAPJOY_SECRET_KEY";

	private const string c_chartBoost_appID_iOS = "YOUR_CHARTBOOST_IOS_APP_ID";
	private const string c_chartBoost_appSignature_iOS = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";
	
    [SerializeField]
    private GameObject m_tapjoyPluginHolder;

    [SerializeField]
    private ChartBoostAndroidManager m_chartBoostAndroid;

    /// <summary>
    /// Keeps ChartBoostAndroid.onStart to one call per component, even though init can run several
    /// times.
    /// </summary>
    private bool m_chartBoostOnStart = false;

    void Awake()
    {
        DebugUtil.Log("UnityPluginManager Awake");

        ServiceType currentService = SystemManager.Instance.serviceMgr.currentService;

        if(currentService == ServiceType.IxtaNo)
        {
            InitChartBoost();
            InitTapjoy();
        }
    }

    void OnApplicationPause(bool pausedStatus)
    {
        DebugUtil.Log("OnApplicationPause : " + pausedStatus);

        // The resume path calls InitChartBoost without checking the service type that Awake
        // checks.
        if (pausedStatus == true)
        {
            // pause
        }
        else
        { 
            InitChartBoost();
		}
	}

    private void InitChartBoost()
    {
        // Uses the Android app ID and signature constants.
        ChartBoostAndroid.init(c_chartBoost_appID, c_chartBoost_appSignature);

        if (m_chartBoostOnStart == false)
        {
            ChartBoostAndroid.onStart();
            m_chartBoostOnStart = true;
        }
    }

    private void InitTapjoy()
    {
        // Skipped in the editor. The TapjoyPlugin component is added to the holder object before
        // logging is set and the connect request is made, and logging follows Debug.isDebugBuild.
        if (!Application.isEditor)
        {
            m_tapjoyPluginHolder.AddComponent<TapjoyPlugin>();
            TapjoyPlugin.EnableLogging(Debug.isDebugBuild);
            TapjoyPlugin.RequestTapjoyConnect(c_tapjoy_appID, c_tapjoy_secretKey);
        }
    }
}
