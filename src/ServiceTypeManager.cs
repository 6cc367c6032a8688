/// <summary>
/// The service this build runs for and its settings.
/// </summary>
public class ServiceTypeManager
{
	private ServiceType m_currentService = ServiceType.KakaoTalk;

	/// <summary>
	/// One setting per ServiceType; the order matters only for the fallback in currentSetting.
	/// </summary>
	private ServiceSetting[] m_settings =
	{
		new ServiceSetting(ServiceType.KakaoTalk, SNSType.KakaoTalk, "com.ixnolor.Jalvizo", false, false),
		new ServiceSetting(ServiceType.GameForge, SNSType.Facebook, "com.ixnolor.Jalvizo", false, true),
		new ServiceSetting(ServiceType.IxtaNo, SNSType.Facebook, "com.ixnolor.Jalvizo", false, false),
	};

	public ServiceType currentService
	{
		get { return m_currentService; }
		set { m_currentService = value; }
	}

	public ServiceSetting currentSetting
	{
		get
		{
			foreach (ServiceSetting setting in m_settings)
			{
				if (setting.serviceType == m_currentService)
					return setting;
			}
			// A service with no entry falls back to the first setting. With duplicate service
			// types, the first match wins.
			return m_settings[0];
		}
	}
}
