// A Kakao friend who uses this app, one entry of app_friends_info in the friends JSON.
public class KakaoFriendJSON_forApp
{
	public long user_id;
	public string nickname;
	public string friend_nickname;
	public string hashed_talk_user_id;
	public string profile_image_url;
	public bool message_blocked;
}
