/*
 * Wraps the Prime31 Facebook Android plugin in a component that logs in, loads the player's
 * profile and friend list, and fetches profile picture URLs. Login runs as a chain: DoLogin either
 * requests user info at once when a session is valid, or starts a login. A successful login fires
 * sessionOpenedEvent, which stores the token and reauthorizes; on reauthorization success, user
 * info is requested. Every graph request sets m_message before sending, and the shared
 * completionHandler uses it to pass the reply to the matching OnResponse method, so each request
 * should be answered before the next is sent. Results are kept in m_userInfo and m_frDict and
 * announced through m_LoginSuccessCB and m_GetFriendsCB.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class FBSystem : MonoBehaviour {

	#region Define Types

	/// <summary>
	/// Marks which request is awaiting its reply; completionHandler acts only on UserInfo,
	/// FriendList, UserPicture and FriendPicture, and any other value drops the result.
	/// </summary>
	enum MessageType {
		None,

		Authorize,		
		Logout,
		UserInfo,		
		PostFeed,
		PostLink,
		FriendList,

		UserPicture,
		FriendPicture,
	};

	#endregion Define Types



	#region Definition Variables

	/// <summary>
	/// Set by each Request method just before it sends, and reset to None by completionHandler. It
	/// holds one value, so a second request sent before the first reply overwrites it.
	/// </summary>
	MessageType						m_message;

	public bool isSessionValid { get { return m_isSessionValid; } }
	/// <summary>
	/// When true and a session is already valid at Start, only the cached token is read; no user
	/// info is requested then.
	/// </summary>
	[SerializeField] bool			m_autoLogin						= false;
	bool							m_isSessionValid;

	public string accessToken { get { return m_accessToken; } }
	string							m_accessToken;

	public string userID {
		get
		{
			// Empty until OnResponseUserInfo has run; DoLogout does not clear m_userInfo, so after
			// a logout this still returns the last id.
			if (m_userInfo == null) return string.Empty;
			return m_userInfo.m_strUser_id;
		}
	}
	public string userName {
		get
		{
			if (m_userInfo == null) return string.Empty;
			return m_userInfo.name;
		}
	}
	bool							m_havePlayerID;
	FB_UserInfo						m_userInfo;

	public bool updateSNSFrndIsReady { 
		get 
		{
			DebugUtil.Log("updateSNSFrndIsReady - m_updateSNSFrndReady : " + m_updateSNSFrndReady + ", m_updateSNSFrndOnce : " + m_updateSNSFrndOnce);
			// True while a list set by SetFriendsUpdateList is pending, or from that call until
			// ResetFriendsUpdateOnceFlag. ResetFriendsUpdateList clears only the first flag, so
			// this stays true after it.
			return m_updateSNSFrndReady || m_updateSNSFrndOnce; 
		} 
	}
	public reqUpdateSNSFriend updateSNSFrnd {
		get 
		{
			// Only logs when not ready and still returns the value, which ResetFriendsUpdateList
			// leaves holding empty strings.
			if (!m_updateSNSFrndReady) DebugUtil.Error("m_updateSNSFrns is not ready!");
			return m_updateSNSFrnd;
		}		
	}
	reqUpdateSNSFriend				m_updateSNSFrnd;
	bool							m_updateSNSFrndReady;
	bool 							m_updateSNSFrndOnce;

	/// <summary>
	/// access_token starts empty and is filled only by sessionOpenedEvent.
	/// </summary>
	Dictionary<string, object>		m_userInfoParameter				= new Dictionary<string, object>() {
		{ "fields", "id,name,gender,locale" },
		{ "access_token", string.Empty },
	};
	Dictionary<string, object>		m_friendListParameter			= new Dictionary<string, object>() {
		{ "fields", "id,name,installed" },
		{ "access_token", string.Empty },
	};

	/// <summary>
	/// Keyed by the friend id parsed as long; rebuilt from scratch on each friend list reply.
	/// </summary>
	public Dictionary<long, FB_Friend> m_frDict						= new Dictionary<long, FB_Friend>();

	// photo
	Dictionary<string , object> 	m_photoOption					= new Dictionary<string, object>() {
		{ "redirect", "false" },
		{ "height", "74" },
		{ "width", "74" },
		{ "migration_overrides", "%7Boctober_2012%3Atrue%7" },
	};
	/// <summary>
	/// Ids of pending friend picture requests, oldest first; each picture reply removes one from
	/// the head.
	/// </summary>
	Queue<FB_PhotoRequest_Info>		m_imgLoaderQue				= new Queue<FB_PhotoRequest_Info>();
	/// <summary>
	/// Copied into m_photoOption only by RequestUserPicture; friend picture requests use whatever
	/// size m_photoOption already holds, 74 by 74 by default.
	/// </summary>
	int 							m_imgWidth					= 74;
	int								m_imgHeight					= 74;

	// callbacks
	public LoginSuccessCB			m_LoginSuccessCB;
	public GetFriendsCB				m_GetFriendsCB;

	#endregion Definition Variables


	#region Unity Events

	// Use this for initialization
	void Start () {
		// The plugin is initialized before the session is queried; without auto login the token
		// stays null until a session opens.
		FacebookAndroid.init ();
		m_isSessionValid = FacebookAndroid.isSessionValid ();

		if (m_isSessionValid && m_autoLogin) {
			m_accessToken	= FacebookAndroid.getAccessToken ();
		}		
	}

	void OnEnable()
	{
		// Handlers are added here and removed in OnDisable as the same set, so a disabled
		// component gets no plugin events and re-enabling does not subscribe twice.
		DebugUtil.Log ("FBSystem:OnEnable");

		// Listen to all impotant events so that we are aware of whats going on
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;
		FacebookManager.restRequestCompletedEvent += restRequestCompletedEvent;
		FacebookManager.restRequestFailedEvent += restRequestFailedEvent;
		FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
	}

	void OnDisable()
	{
		DebugUtil.Log ("FBSystem:OnDisable");

		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
		FacebookManager.restRequestCompletedEvent -= restRequestCompletedEvent;
		FacebookManager.restRequestFailedEvent -= restRequestFailedEvent;
		FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;	
	}

	#endregion Unity Events


	#region Facebook Variable Hook

	void sessionOpenedEvent()
	{
		DebugUtil.Log ("Successfully logged in to Facebook");

		// Set IsSessionValid to TryLogin Success
		m_isSessionValid = FacebookAndroid.isSessionValid ();
		m_accessToken = FacebookAndroid.getAccessToken();

		// The token is copied into both parameter sets; requests sent before this carry an empty
		// token.
		m_userInfoParameter [ "access_token" ] = accessToken;
		m_friendListParameter [ "access_token" ] = accessToken;

		// Reauthorize with read and publish permissions
		Reauthorize();
	}

	void loginFailedEvent( string error )
	{
		DebugUtil.Log("Facebook login failed: " + error);
	}

	void dialogCompletedEvent( string url )
	{
		DebugUtil.Log("dialogCompletedEvent: " + url);
	}

	void dialogFailedEvent( string error )
	{
		DebugUtil.Log("dialogFailedEvent: " + error);
	}

	void facebokDialogCompleted()
	{
		DebugUtil.Log("facebokDialogCompleted");
	}

	void graphRequestCompletedEvent( object obj )
	{
		DebugUtil.Log("graphRequestCompletedEvent");
		Utils.logObject(obj);
	}

	void facebookCustomRequestFailed( string error )
	{
		DebugUtil.Log("facebookCustomRequestFailed failed: " + error);
	}

	void restRequestCompletedEvent( object obj )
	{
		DebugUtil.Log("restRequestCompletedEvent");
		Utils.logObject(obj);
	}

	void restRequestFailedEvent( string error )
	{
		DebugUtil.Log("restRequestFailedEvent failed: " + error);
	}

	void facebookComposerCompletedEvent( bool didSucceed )
	{
		DebugUtil.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
	}

	void reauthorizationSucceededEvent()
	{
		DebugUtil.Log("reauthorizationSucceededEvent");

		// Last step of the login chain; its reply reaches OnResponseUserInfo, which fires
		// m_LoginSuccessCB.
		RequestUserInfo ();
	}

	void reauthorizationFailedEvent( string error )
	{
		DebugUtil.Log("reauthorizationFailedEvent: " + error);
	}

	void completionHandler( string error, object result )
	{
		// On failure no OnResponse method runs, so no callback fires for this reply.
		if (error != null) {
			DebugUtil.Error (error);
			m_message = MessageType.None;
		}
		else
		{
			// Each successful result is cast to Hashtable; a result of any other type throws here.
			var dict = (Hashtable)result;

			switch( m_message )
			{
			case MessageType.UserInfo:
				OnResponseUserInfo (dict);
				break;

			case MessageType.FriendList:
				OnResponseFriends (dict);
				break;

			case MessageType.UserPicture:
				OnResponseUserPicture( dict );
				break;

			case MessageType.FriendPicture:
				OnResponseFriendPicture ( dict );
				break;
			}

			// Reset after every reply, on success here and on error above.
			m_message = MessageType.None;
		}
	}

	#endregion  Facebook Hook


	#region ETC
	public void DoLogin()
	{
		// check to see if there is a valid session and skip the login if there is
		m_isSessionValid = FacebookAndroid.isSessionValid();
		// With a valid session the login events are skipped, so the token is not copied into the
		// request parameters on this path.
		if( m_isSessionValid ) {
			RequestUserInfo();
			return;
		}

		// Success leads to sessionOpenedEvent; failure leads to loginFailedEvent, which only logs.
		FacebookAndroid.loginWithPublishPermissions( new string[] { "read_friendlists", "user_photos", "friends_photos", "email" } );
	}

	public void DoLogout()
	{
		FacebookAndroid.logout();

		m_isSessionValid = FacebookAndroid.isSessionValid ();
		m_accessToken = FacebookAndroid.getAccessToken();

		// The player id flag is cleared, but m_userInfo is kept.
		m_havePlayerID = false;
	}


	public void Reauthorize()
	{		
		// Success triggers reauthorizationSucceededEvent, which requests user info.
		FacebookAndroid.reauthorizeWithPublishPermissions( new string[] { "publish_stream", "read_friendlists", "user_photos", "friends_photos", "email" }, FacebookSessionDefaultAudience.EVERYONE );		
	}

	#endregion ETC


	#region Request User Info

	/// <summary>
	/// https://developers.facebook.com/docs/graph-api/reference/v2.7/user
	/// </summary>
	public void RequestUserInfo() {	
		m_message = MessageType.UserInfo;		
		FacebookP31.instance.graphRequest( "me", HTTPVerb.GET, m_userInfoParameter, completionHandler );		
	}
	
	void OnResponseUserInfo( Hashtable table ) {
		m_userInfo = new FB_UserInfo ();
		// Each field is read through ToString, so a missing key throws and m_LoginSuccessCB is not
		// reached.
		m_userInfo.m_strUser_id = table [ "id" ].ToString ();		
		m_userInfo.name = table [ "name" ].ToString ();
		m_userInfo.gender = table [ "gender" ].ToString ();
		m_userInfo.locale = table [ "locale" ].ToString ();

		// On Login Success Callback
		m_havePlayerID = true;
		if (m_LoginSuccessCB != null)
		{
			m_LoginSuccessCB ();
		}
	}

	#endregion Request User Info


	#region Friends

	/// <summary>
	/// https://developers.facebook.com/docs/graph-api/reference/v2.7/user/friendlists
	/// </summary>
	public void RequestFriends() {		
		m_message = MessageType.FriendList;		
		FacebookP31.instance.graphRequest( "me/friends", HTTPVerb.GET, m_friendListParameter, completionHandler );
	}
	
	void OnResponseFriends( Hashtable table ) {
		// Cleared first, so picture URLs fetched earlier are lost and must be requested again.
		m_frDict.Clear ();

		var friends = (ArrayList)table ["data"];

		foreach( Hashtable frnd in friends ) {
			// installed is only logged; it does not filter which friends are stored.
			if (frnd.ContainsKey("installed")) {
				DebugUtil.Log( "OnResponseFriends: id = " + frnd["id"].ToString() + ", name = " + frnd["name"].ToString() + ", installed = " + frnd["installed"].ToString() );
			} else {
				DebugUtil.Log("OnResponseFriends: id = " + frnd["id"].ToString() + ", name = " + frnd["name"].ToString() );
			}

			var frndInfo = new FB_Friend ();

			// The id must be numeric, e.g. "1234" becomes 1234. A duplicate id makes Add throw,
			// which skips the remaining friends and the callback.
			frndInfo.user_id = long.Parse( frnd["id"].ToString () );
			frndInfo.nickname = frnd["name"].ToString ();
			frndInfo.profile_image_url = string.Empty;

			m_frDict.Add (frndInfo.user_id, frndInfo);
		}

		if (m_GetFriendsCB != null)
		{
			m_GetFriendsCB ();
		}
	}

	#endregion Friends


	#region Photos

	public void RequestUserPicture() {
		m_message = MessageType.UserPicture;

		// Needs m_userInfo from a completed user info reply; before that it is null.
		string query = m_userInfo.m_strUser_id + "/picture";
		m_photoOption [ "height" ] = m_imgHeight.ToString ();
		m_photoOption [ "width" ] = m_imgWidth.ToString ();

		FacebookP31.instance.graphRequest( query, HTTPVerb.GET, m_photoOption, completionHandler );
	}

	void OnResponseUserPicture( Hashtable table ) {
		var data = (Hashtable)table ["data"];
		m_userInfo.photoURL = data ["url"].ToString ();

		// If friend requests are queued, the oldest is removed and logged with the player's URL.
		if (m_imgLoaderQue.Count > 0) {
			var req = m_imgLoaderQue.Dequeue ();
			DebugUtil.Log ("OnResponseUserPicture id = " + req.reqID + ", url = " + m_userInfo.photoURL);
		}
	}

	public void RequestFriendPicture( long fbID ) {
		// Only ids in the current friend list are fetched; any other id is logged, and no request
		// is sent.
		if (!m_frDict.ContainsKey( fbID ) )
		{
			DebugUtil.Warning( "RequestFriendPicture: invalid id = " + fbID );
			return;
		}

		
		m_message = MessageType.FriendPicture;
		// Queued before sending so the reply can be matched to this id.
		m_imgLoaderQue.Enqueue( new FB_PhotoRequest_Info { reqID = fbID } );

		string query = fbID + "/picture";

		FacebookP31.instance.graphRequest( query, HTTPVerb.GET, m_photoOption, completionHandler );
	}

	void OnResponseFriendPicture( Hashtable table ) {
		var data = (Hashtable)table ["data"];

		// The URL goes to the id at the head of the queue, in the order RequestFriendPicture queued
		// them. With an empty queue the URL is discarded.
		if (m_imgLoaderQue.Count > 0) {
			var req = m_imgLoaderQue.Dequeue ();
			 
			// If a newer friend list no longer holds this id, the indexer throws.
			m_frDict[req.reqID].profile_image_url  = data ["url"].ToString ();			
			DebugUtil.Log ("OnResponseFriendPicture id = " + req.reqID + ", url = " + m_frDict[req.reqID].profile_image_url);
		}
	}

	#endregion Photos

	public string GetFriendName (long fbID) {
		if (!m_frDict.ContainsKey (fbID)) {
			// The message is returned in place of a name, so the caller gets a non-empty string
			// either way.
			return "can't find friend id = " + fbID;
		}

		return m_frDict [fbID].nickname;		
	}

	public string GetFriendURL (long fbID) {
		if (!m_frDict.ContainsKey (fbID)) {
			return "can't find friend id = " + fbID;
		}

		// Empty until a picture reply for this friend has arrived.
		return m_frDict [fbID].profile_image_url;
	}

	public void SetFriendsUpdateList (string[] add, string[] del) {
		// Joins ids with commas, e.g. {"1","2"} becomes "1,2", and an empty array becomes an empty
		// string.
		m_updateSNSFrnd.add = string.Join (",", add);
		m_updateSNSFrnd.del = string.Join (",", del);

		m_updateSNSFrndReady = true;
		m_updateSNSFrndOnce = true;
	}

	public void ResetFriendsUpdateList () {
		m_updateSNSFrnd.add = string.Empty;
		m_updateSNSFrnd.del = string.Empty;
		m_updateSNSFrndReady = false;
	}

	public void ResetFriendsUpdateOnceFlag () {
		m_updateSNSFrndOnce = false;
	}

	public void PostMessage( string message )
	{
		// m_message is not set here, so the reply is handled as whatever request type is current;
		// with None the result is not parsed.
		FacebookP31.instance.postMessage( message, completionHandler );
	}

	public void ShowInviteDialog ( string message, string applink, string logoImageLink ) {
		// Parameters for the apprequests dialog, with the request visible to everyone.
		var dict = new Dictionary<string, string>();		
		dict.Add( "message", message );
		dict.Add( "link", applink );
		dict.Add( "picture", logoImageLink );
		dict.Add( "method", "apprequests" );
		dict.Add( "privacy", "EVERYONE" );
		FacebookAndroid.showDialog( "apprequests", dict );
	}
}
