// The Kakao friends JSON: friends using this app and the other friends.
public class KakaoFriendListJSON
{
	public KakaoFriendJSON_forApp[] app_friends_info;
	public KakaoFriendJSON_forNomal[] friends_info;
}
