// The signed-in user of a social network service; each service's manager derives its own (KakaoLocalUser, FB_UserInfo).
public class SNS_LocalUserInfo
{
}
