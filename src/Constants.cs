/// <summary>
/// Plain fixed numbers.
/// </summary>
public static class Constants
{
	public const int SecondsPerMinute = 60;

	public enum NetworkResultCode
	{
		Success = 0,
	}
}
