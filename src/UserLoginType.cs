/// <summary>
/// Account kinds as UserInfoSystem.userLoginType holds them.
/// </summary>
public static class UserLoginType
{
	public const int Guest = 0;
	public const int Kakao = 1;
}
