// One friend of the signed-in user on a social network service.
public class SNSFriend
{
	protected long m_user_id = 0;
	protected string m_nickname = string.Empty;
	protected string m_profile_image_url = string.Empty;

	public long user_id { get { return m_user_id; } set { m_user_id = value; } }
	public string nickname { get { return m_nickname; } set { m_nickname = value; } }
	public string profile_image_url { get { return m_profile_image_url; } set { m_profile_image_url = value; } }
}
