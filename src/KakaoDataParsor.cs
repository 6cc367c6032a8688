/*
 * Converts Kakao JSON strings into typed objects through one shared mapper. KakaoFriend copies a
 * parsed friend record into fields and exposes them as read-only properties.
 */
using UnityEngine;
using System;

using midetorJson;

public class KakaoDataParsor 
{
	private midetorJSON m_json = new midetorJSON();
	
	public KakaoDataParsor(){}
	
	/// <summary>
	/// Returns null rather than throwing when the text cannot be mapped, because MappingToObject
	/// logs the exception and returns default(T).
	/// </summary>
	public KakaoLocalUserJSON ParseLocalUser( string jsonString )
	{
		KakaoLocalUserJSON LocalUserInfo = m_json.MappingToObject<KakaoLocalUserJSON>(jsonString);
		return LocalUserInfo;
	}

	public KakaoFriendListJSON ParseFriendList( string jsonString )
	{
		KakaoFriendListJSON FriendListJSON =  m_json.MappingToObject<KakaoFriendListJSON>(jsonString);
		return FriendListJSON;
	}
}

public class KakaoFriend : SNSFriend
{
	private bool m_supported_device = false;
	private string m_friend_nickname = string.Empty; 
	private string m_hashed_talk_user_id = string.Empty;
	private bool m_message_blocked = false;
	
	public KakaoFriend( KakaoFriendJSON_forApp json )
	{
		m_user_id = json.user_id;
		m_friend_nickname = json.friend_nickname;
		m_hashed_talk_user_id = json.hashed_talk_user_id;
		m_message_blocked = json.message_blocked;
		// Turns JSON-escaped slashes back into plain ones, so "a\/b.png" becomes "a/b.png"; a null
		// profile_image_url throws here.
		m_profile_image_url = json.profile_image_url.Replace("\\/","/");	
		m_nickname = json.nickname;
	}
	
	/// <summary>
	/// Unlike the constructor above, this one also copies supported_device, which the other leaves
	/// false.
	/// </summary>
	public KakaoFriend( KakaoFriendJSON_forNomal json )
	{
		m_user_id = json.user_id;
		m_supported_device = json.supported_device;
		m_friend_nickname = json.friend_nickname;
		m_hashed_talk_user_id = json.hashed_talk_user_id;
		m_message_blocked = json.message_blocked;
		m_profile_image_url = json.profile_image_url.Replace("\\/","/");	
		m_nickname = json.nickname;
	}

	public bool supported_device { get { return m_supported_device; } }
	public string friend_nickname { get { return m_friend_nickname; } }
	public string hashed_talk_user_id { get { return m_hashed_talk_user_id; } }	
	public bool message_blocked { get { return m_message_blocked; } }
	
}
