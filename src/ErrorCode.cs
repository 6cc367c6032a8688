// Result code of the invitation answers as the arena friend panel compares it (0 is no error).
public static class ErrorCode
{
	public const int NONE = 0;
}
