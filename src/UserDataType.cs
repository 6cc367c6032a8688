// Account kind the login answer is checked against (UserInfoSystem.userLoginType: 0 guest, 1 SNS, 2 in-house).
public static class UserDataType
{
	public const int D2Fact = 2;
}
