// A Kakao friend who does not use this app yet, one entry of friends_info in the friends JSON.
public class KakaoFriendJSON_forNomal
{
	public long user_id;
	public string nickname;
	public string friend_nickname;
	public string hashed_talk_user_id;
	public string profile_image_url;
	public bool message_blocked;
	public bool supported_device;
}
