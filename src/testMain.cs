/*
 * Debug panel for a KakaoManager assigned in the Inspector, drawn with immediate-mode GUI. It
 * shows tokens and the local user, offers unregister, login, guest login or logout, and a friend
 * request, then lists app friends and other friends on every GUI pass.
 */
using UnityEngine;

using LitJson;

public class testMain : MonoBehaviour {

	/// <summary>
	/// Must be assigned in the Inspector; OnGUI dereferences it without a null check.
	/// </summary>
	[SerializeField] KakaoManager m_kakoMgr = null;


	void Start() {

	}

	void Update () {
		
	}

	void OnGUI() {

		GUILayout.Label( "accessToken     : " + m_kakoMgr.accessToken );
		GUILayout.Label( "refreshToken     : " + m_kakoMgr.refreshToken );

		if (m_kakoMgr.localUser != null) {
			GUILayout.Label( "localUser nickname   : " + m_kakoMgr.localUser.nickname );
			GUILayout.Label( "          user_id    : " + m_kakoMgr.localUser.user_id );
			GUILayout.Label( "          msg_block  : " + m_kakoMgr.localUser.message_blocked );
			GUILayout.Label( "          image_url  : " + m_kakoMgr.localUser.profile_image_url );
		}

		// Integer division before the value becomes float, e.g. a height of 1085 gives 108.
		float btnHeight = Screen.height / 10;
		if (GUILayout.Button("Kakao UnRegist", GUILayout.Height(btnHeight)) ) 
		{
			m_kakoMgr.UnRegist();
		}


		// Login choices appear only while no token is held; otherwise a logout button appears.
		if ( !m_kakoMgr.hasToken )
		{
			if (GUILayout.Button("Kakao Login", GUILayout.Height(btnHeight)) ) 
			{
				m_kakoMgr.LogIn();
			}
			if (GUILayout.Button("Guest Login", GUILayout.Height(btnHeight)) ) 
			{
				m_kakoMgr.GuestLogIn();
			}
		} else
		{
			if (GUILayout.Button("Kakao Log Out", GUILayout.Height(btnHeight)) ) 
			{
				m_kakoMgr.LogOut();
			}
		}

		if (GUILayout.Button("Req Kakao Friends", GUILayout.Height(btnHeight)) ) 
		{
			m_kakoMgr.RequestFriends();
		}

		// app_friends
		GUILayout.Label("App Friends  Start--------------------------------------");
		{
			// LoopReady is called before stepping with Next and reading CurrentValue, and again on
			// each GUI pass, so the list is walked anew each time it is drawn.
			m_kakoMgr.appFriends.LoopReady();
			while (m_kakoMgr.appFriends.Next())
			{
				KakaoFriend frnd = (KakaoFriend)m_kakoMgr.appFriends.CurrentValue();

				GUILayout.Label("id : " + frnd.user_id + ", name : " + frnd.nickname);
				GUILayout.Label("img : " + frnd.profile_image_url);
			}
		}
		GUILayout.Label("App Friends  End--------------------------------------");

		// nomal_friends
		GUILayout.Label("Nomal Friends  Start--------------------------------------");
		{
			m_kakoMgr.nomalFriends.LoopReady();
			while (m_kakoMgr.nomalFriends.Next())
			{
				KakaoFriend frnd = (KakaoFriend)m_kakoMgr.nomalFriends.CurrentValue();

				GUILayout.Label("id : " + frnd.user_id + ", name : " + frnd.nickname);
				GUILayout.Label("img : " + frnd.profile_image_url);
			}
		}
		GUILayout.Label("Nomal Friends  End--------------------------------------");
	}
}
