/*
 * Debug screen for the FBSystem component set in the inspector. OnGUI prints its session state,
 * user id, name and access token. It then lays out a column of tall buttons that log in or out,
 * request friends and pictures, post a message or open an invite dialog, each calling into that
 * component.
 */
using UnityEngine;

public class PrimeTest01 : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the inspector, since OnGUI reads it on every call.
	/// </summary>
	[SerializeField]
	FBSystem			m_fbSystem;

	/*--------------------------------*/
	void Update ()
	{
	}

	/*--------------------------------*/
	void OnGUI()
	{
		GUILayout.Label( "--------------------");
		GUILayout.Label( "connect       : " + m_fbSystem.isSessionValid.ToString() );
		GUILayout.Label( "user id       : " + m_fbSystem.userID );
		GUILayout.Label( "user name     : " + m_fbSystem.userName );
		GUILayout.Label( "accessToken   : " + m_fbSystem.accessToken );

		int buttonHeight_ = 100;
		// A 640 pixel wide column centred horizontally, with its top 320 pixels above screen
		// centre; its 1640 height holds the six 100 pixel buttons.
		GUILayout.BeginArea( new Rect( Screen.width/2-320, Screen.height/2-320, 640, 1640) );
		GUILayout.BeginVertical();

		// Only Log in or Log out is shown, chosen again from the session state on each GUI pass.
		if( !m_fbSystem.isSessionValid )
		{// login
			if( GUILayout.Button( "Log in", GUILayout.Height( buttonHeight_ ) ) )
			{
				m_fbSystem.DoLogin();
			}
		}
		else
		{// logout
			if( GUILayout.Button( "Log out", GUILayout.Height( buttonHeight_ ) ) )
			{
				m_fbSystem.DoLogout();
			}
		}
		if( GUILayout.Button( "Show friends", GUILayout.Height( buttonHeight_ ) ) )
		{
			m_fbSystem.RequestFriends();
		}
		if( GUILayout.Button( "Get My picture", GUILayout.Height( buttonHeight_ ) ) )
		{
			m_fbSystem.RequestUserPicture();
		}
		if( GUILayout.Button( "Get Random Friends picture", GUILayout.Height( buttonHeight_ ) ) )
		{
			// Random.Range with int bounds excludes the upper bound, giving 0 to Count-1; with an
			// empty collection it returns 0.
			int index_ = UnityEngine.Random.Range( 0, m_fbSystem.m_frDict.Count );
			long user_id_ = m_fbSystem.m_frDict[ index_ ].user_id  ;
			m_fbSystem.RequestFriendPicture( user_id_ );
		}
		if( GUILayout.Button( "Post Message", GUILayout.Height( buttonHeight_ ) ) )
		{
			// Appending Time.time makes each posted text differ.
			m_fbSystem.PostMessage( "im posting this from Unity: " + Time.time );
		}
		if( GUILayout.Button( "Show Invite Dialog", GUILayout.Height( buttonHeight_ ) ) )
		{
			// Passes a title, a link and an image address, in that order.
			m_fbSystem.ShowInviteDialog(	"Invite Jalvizo Onlie.",
			                            	"http://www.game-invite.example/JalvizoOnline",
			                            	"http://prime31.com/assets/images/prime31logo.png" );
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();

	}
}
