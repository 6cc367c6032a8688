/*
 * Holds a local Kakao user's profile, copied once from a parsed JSON record and then read through
 * getters until Clear resets it.
 */
using UnityEngine;
using System;

public class KakaoLocalUser : SNS_LocalUserInfo
{
	private bool m_message_blocked = false;
	private string m_hashed_talk_user_id;
	private string m_nickname;
	private int m_status;
	private bool m_verified;
	private string m_country_iso;
	private string m_strUser_id = string.Empty;
	private long m_user_id;
	private string m_profile_image_url;

	public KakaoLocalUser( KakaoLocalUserJSON json )
	{
		m_message_blocked = json.message_blocked;
		m_hashed_talk_user_id = json.hashed_talk_user_id;
		m_nickname = json.nickname;
		m_status = json.status;
		m_verified = json.verified;
		m_country_iso = json.country_iso;
		m_user_id = json.user_id;
		// Keeps a string copy of the numeric id, so 12345 is also available as "12345" without
		// converting it on each read.
		m_strUser_id = m_user_id.ToString();
		m_profile_image_url = json.profile_image_url.Replace("\\/","/");	
	}

	public bool message_blocked { get { return m_message_blocked; } }
	public string hashed_talk_user_id { get { return m_hashed_talk_user_id; } }
	public string nickname { get { return m_nickname; } }
	public int status { get { return m_status; } }
	public bool verified { get { return m_verified; } }
	public string country_iso { get { return m_country_iso; } }
	public string strUser_id { get { return m_strUser_id; } }
	public long user_id { get { return m_user_id; } }
	public string profile_image_url { get { return m_profile_image_url; } }

	/// <summary>
	/// Resets strings to empty rather than null, and numbers and flags to zero or false, so getters
	/// return empty text after clearing.
	/// </summary>
	public void Clear()
	{
		m_message_blocked = false;
		m_hashed_talk_user_id = string.Empty;
		m_nickname = string.Empty;
		m_status = 0;
		m_verified = false;
		m_country_iso = string.Empty;
		m_user_id = 0;
		m_profile_image_url = string.Empty;	
	}
}
