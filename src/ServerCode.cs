// Result code of a packet answer as the town scene compares it (0 is success).
public static class ServerCode
{
	public const int SUCCESS = 0;
}
