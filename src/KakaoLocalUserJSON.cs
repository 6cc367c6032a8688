// The signed-in Kakao user as the Kakao SDK bridge reports it in JSON (read by KakaoDataParsor).
public class KakaoLocalUserJSON
{
	public long user_id;
	public string nickname;
	public string hashed_talk_user_id;
	public string profile_image_url;
	public string country_iso;
	public int status;
	public bool verified;
	public bool message_blocked;
}
