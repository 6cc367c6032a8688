// Account kind the login request sends as userType (0 guest, 1 SNS).
public class UserType
{
	public enum USER_TYPE
	{
		GUEST = 0,
	}
}
