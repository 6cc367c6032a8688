/// <summary>
/// What one service (publisher) uses: its social network and its store identity.
/// </summary>
[System.Serializable]
public class ServiceSetting
{
	public ServiceType serviceType = ServiceType.None;
	public SNSType snsType = SNSType.None;
	public string bundleIdentifier = string.Empty;
	public bool allFriendsAvailableInEvolution = false;
	public bool useAlternativeResource_Europe = false;
	/// <summary>
	/// No constructor parameter reaches this flag, so it stays false unless assigned after
	/// construction.
	/// </summary>
	public bool hideGuestOnAndroid = false;

	/// <summary>
	/// The parameters map one-to-one, in order, onto the first five fields; bundleID becomes
	/// bundleIdentifier and is stored as given, even null.
	/// </summary>
	public ServiceSetting(ServiceType service, SNSType sns, string bundleID, bool allFriendsInEvolution, bool alternativeResourceEurope)
	{
		serviceType = service;
		snsType = sns;
		bundleIdentifier = bundleID;
		allFriendsAvailableInEvolution = allFriendsInEvolution;
		useAlternativeResource_Europe = alternativeResourceEurope;
	}
}
