/// <summary>
/// Fixes two bundle identifier kinds at explicit int values 0 and 1.
/// </summary>
public enum ServiceBundleIdentifierType : int
{
	Kakao_Korea = 0,
	GameForge_Island= 1,
}
