/*
 * Connects the game's social network layer to the Facebook plugin on Android: it tracks the
 * session and token, parses profile, friend and picture replies, and sends posts and dialogs.
 * Graph requests all share one completionHandler, which decides how to parse a reply from
 * m_message, the request type set just before each call. Picture lookups are queued in the base
 * m_downloadQue. The base UpdateQue coroutine sends one through RequestGraphImage only when
 * m_curImgaeRequestInfo is null, and the picture handlers clear it again. Sends first check
 * publish permissions; if any are missing, the send is saved, permissions are requested again, and
 * the send is replayed on success. Send results go to ProcMessageSendCompleteCB with 0 for success
 * and -999 with the error text for failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The base class supplies the queue coroutine and the in-flight picture marker; this class
/// supplies the Android plugin calls and the reply parsing.
/// </summary>
public class FacebookSNSAndroidManager : FacebookSNSManager
{
	// 로그인 인증 여부
	private bool m_isSessionValid;

	// 로그인 인증 토큰
	private string m_accessToken;

	// Local User 정보
	private FB_UserInfo m_userInfo;

	// Player ID 수신 여부.
	private bool m_havePlayerID;

	// Publish 권한 위상을 위한 권한 요청 리스트
	private string[] m_reAuthorizePermissions;

	// User 정보 요청을 위한 Param
	private Dictionary<string, object> m_userInfoParameter;

	// 친구 목록 요청을 위한 param
	private Dictionary<string, object> m_friendListParameter;

	// User, Friend Picture 요정을 위한 Param
	private Dictionary<string, object> m_photoOption;

	// Picture Size
	private int m_imgWidth;
	/// <summary>
	/// Picture size for the next user picture lookup; both public picture methods overwrite it
	/// before queuing.
	/// </summary>
	private int m_imgHeight;

	// 권한 획득 이후 Send Msg 처리를 위한 백업
	private FBSNSSendMsgBackup m_sendMsgBackup;

	// Constructor
	public FacebookSNSAndroidManager () : base()
	{
		// checkPublishPermissions requires every name here, and Reauthorize requests them all;
		// LogIn does not ask for publish_stream, so unless the session already holds it, the first
		// send after login goes through reauthorization.
		m_reAuthorizePermissions = new string[] { "publish_stream", "read_friendlists",
												  "user_photos", "friends_photos", "email" };

		// The access_token entry starts empty and is filled by Connect, sessionOpenedEvent and
		// reauthorizationSucceededEvent once a session exists.
		m_userInfoParameter = new Dictionary<string, object> ();
		m_userInfoParameter.Add("fields", "id,name,gender,locale");
		m_userInfoParameter.Add("access_token", string.Empty);

		m_friendListParameter = new Dictionary<string, object> ();
		m_friendListParameter.Add ("fields", "id,name,installed");
		m_friendListParameter.Add ("access_token", string.Empty);

		// Every queued picture request holds a reference to this one dictionary, not a copy, so
		// its width and height are whatever was written last when the request is finally sent.
		m_photoOption = new Dictionary<string, object> ();
		m_photoOption.Add ("redirect", "false");
		m_photoOption.Add ("height", "74");
		m_photoOption.Add ("width", "74");
		m_photoOption.Add ("migration_overrides", "%7Boctober_2012%3Atrue%7"); // 원래 타입을 따른다.

		// Default size, matching the 74 in m_photoOption until a caller passes its own.
		m_imgWidth = 74;
		m_imgHeight = 74;
	}

	// 로그인 인증 여부.
	public bool isSessionValid {
		get { return m_isSessionValid; }
	}

	// 로그인 인증 여부.
	public override bool hasToken {
		// Reports the session flag only, not whether m_accessToken is filled.
		get { return m_isSessionValid; }
	}
	
	// 로그인 인증 Key
	public string accessToken {
		get { return m_accessToken; }
	}
	
	// Local User Info
	public override SNS_LocalUserInfo localUserInfo {
		get { return m_userInfo; }
	}
	
	// FB 아이디
	public override string userID {
		get {
			// Empty until OnResponseUserInfo has stored a profile, and again after LogOut.
			if (m_userInfo == null) return string.Empty;
			return m_userInfo.m_strUser_id;
		}
    }

    // FB 아이디.(long형)
    public override long userLongID {
		get {
			// -1 means no profile yet, the same value as FB_UserInfo's default.
			if (m_userInfo == null) return -1;
			return m_userInfo.m_user_id;
		}
    }

    // 사용자 닉네임
    public override string userNickName
	{
		get {
			if (m_userInfo == null) return string.Empty;
			return m_userInfo.name;
		}	
    }

    // 사용자 초상화 이미지 URL
    public override string photoimage_url
	{
		get {
			if (m_userInfo == null) return string.Empty;
			return m_userInfo.photoURL;
		}	
	}

	// FB 사용자명.
	public string userName {
		get {
			if (m_userInfo == null)	return string.Empty;
			return m_userInfo.name;
		}
	}

	// Connect.
	protected override void Connect ()
	{
        // Starts the picture queue coroutine before the SNS type check, so the queue runs even
        // when this method returns early.
        base.Connect();

        // If another SNS is configured, the plugin is not initialized and this class does not
        // start the intro logo.
        SNSType snsType = SystemManager.Instance.serviceMgr.currentSetting.snsType;
        if (snsType != SNSType.Facebook) {
            DebugUtil.Log("FacebookSNSAndroidManager:Connect return");
            return;
        }
        //--------------------------------------------
        DebugUtil.Log("FacebookSNSAndroidManager:Connect");

		// 실행 env를 설정한다.
		FacebookAndroid.init ();

        DebugUtil.Log("FacebookSNSAndroidManager:Connect 2");

		// 로그인 인증 여부를 확인 한다.
		m_isSessionValid = FacebookAndroid.isSessionValid ();
		// A session left from an earlier run is picked up here, and its token is copied into both
		// parameter sets so the first graph calls carry it.
		if (m_isSessionValid) {
            DebugUtil.Log("FacebookSNSAndroidManager:Connect session valid");
			m_accessToken = FacebookAndroid.getAccessToken ();
			m_userInfoParameter ["access_token"] = accessToken;
			m_friendListParameter ["access_token"] = accessToken;
		}

        DebugUtil.Log("FacebookSNSAndroidManager:Connect 3");

        // The logo starts only after the session check; if no IntroSceneMain exists, an error is
        // logged and the logo is not started here.
        IntroSceneMain introScene = FindObjectOfType(typeof(IntroSceneMain)) as IntroSceneMain;
        if (introScene == null) {
            DebugUtil.Error("KakaoAndroidManager:OnKakaoCompleatInit error");
            return;
        }

        introScene.ShowLogoStart();
    }

    // 활성화.
    protected override void EnableProc()
    {
        DebugUtil.Log("KakaoAndroidManager:EnableProc");

        // Each handler added here is removed in DisableProc; the two lists must stay paired, or a
        // disabled manager keeps getting plugin events and is subscribed twice on re-enable.
        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.preLoginSucceededEvent += preLoginSucceededEvent;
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

    // 비활성화.
    protected override void DisableProc()
    {
        DebugUtil.Log("KakaoAndroidManager:DisableProc");

        FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
        FacebookManager.preLoginSucceededEvent -= preLoginSucceededEvent;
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
	
	// FcebookAndroid의 Event Handler
	// sessionOpenedEvent
	void sessionOpenedEvent()
	{
		DebugUtil.Log( "Successfully logged in to Facebook" );
		// On login, the session flag and token are refreshed and pushed into both parameter sets,
		// then the profile is requested; that reply ends in ProcLoginSuccessCB.
		m_isSessionValid = FacebookAndroid.isSessionValid ();
		m_accessToken = FacebookAndroid.getAccessToken ();

		m_userInfoParameter ["access_token"] = accessToken;
		m_friendListParameter ["access_token"] = accessToken;
		RequestUserInfo ();
	}
	
	// preLoginSucceededEvent
	void preLoginSucceededEvent()
	{
		DebugUtil.Log( "preLoginSucceededEvent" );
	}
	
	// loginFailedEvent
	void loginFailedEvent( string error )
	{
		DebugUtil.Log( "Facebook login failed: " + error );
	}

	// dialogCompletedEvent
	void dialogCompletedEvent( string url )
	{
		// Invite and request dialogs both end here; any completed dialog counts as a sent message,
		// and the url is only logged.
		DebugUtil.Log( "FacebookSNSAndroidManager:dialogCompletedEvent: " + url );

        // 0 is reported as success. Dialog failures report -999 with the error text.
        SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(0, string.Empty);
    }

    // dialogFailedEvent
    void dialogFailedEvent( string error )
	{
		DebugUtil.Log( "FacebookSNSAndroidManager:dialogFailedEvent: " + error );

        SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, error);
    }

	// facebokDialogCompleted
	void facebokDialogCompleted()
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:facebokDialogCompleted");
	}

	// graphRequestCompletedEvent
	void graphRequestCompletedEvent( object obj )
	{
		DebugUtil.Log( "FacebookSNSAndroidManager:graphRequestCompletedEvent" );
		// Graph results delivered through the plugin event, not through completionHandler, are
		// only logged.
		Prime31.Utils.logObject( obj );
	}

	// facebookCustomRequestFailed
	void facebookCustomRequestFailed( string error )
	{
		DebugUtil.Log( "FacebookSNSAndroidManager:facebookCustomRequestFailed failed: " + error );
	}
	
	// restRequestCompletedEvent
	void restRequestCompletedEvent( object obj )
	{
		DebugUtil.Log( "FacebookSNSAndroidManager:restRequestCompletedEvent" );
		Prime31.Utils.logObject( obj );
	}

	// restRequestFailedEvent
	void restRequestFailedEvent( string error )
	{
		DebugUtil.Log( "FacebookSNSAndroidManager:restRequestFailedEvent failed: " + error );
	}

	// facebookComposerCompletedEvent
	void facebookComposerCompletedEvent( bool didSucceed )
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:facebookComposerCompletedEvent did succeed: " + didSucceed);
	}

	// reauthorizationSucceededEvent
	void reauthorizationSucceededEvent()
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:reauthorizationSucceededEvent");

		// After the grant, the token and parameters are refreshed and the send saved by
		// SendSNSMessage is replayed; SendSNSMessage checks permissions again, so if one is still
		// missing it reauthorizes again.
		m_isSessionValid = FacebookAndroid.isSessionValid ();
		m_accessToken = FacebookAndroid.getAccessToken ();
		m_userInfoParameter ["access_token"] = accessToken;
		m_friendListParameter ["access_token"] = accessToken;
		SendSNSMessage (m_sendMsgBackup.receiverID, m_sendMsgBackup.message, m_sendMsgBackup.msgType);
	}

	// reauthorizationFailedEvent
	void reauthorizationFailedEvent( string error )
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:reauthorizationFailedEvent: " + error);

		// A refused grant reports the saved send as failed with -999; m_sendMsgBackup is left as
		// it is.
		SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, error);
	}

	// 결과를 받는다.
	void completionHandler( string error, object result )
	{
		// On error m_message keeps its value.
		if (error != null) {
			DebugUtil.Error (error);
			// Picture errors clear the in-flight marker so UpdateQue can send the next queued
			// lookup; without this the queue would stop for good.
			if (m_message == FB_MessageType.UserPicture || m_message == FB_MessageType.FriendPicture) {
				m_curImgaeRequestInfo = null;
			} else if (m_message == FB_MessageType.PostFeed || m_message == FB_MessageType.PostImage) {
				// Failed posts report -999; errors for UserInfo and FriendList are only logged.
				SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, error);
			}
		} else {
			// A successful result must be a Hashtable; the cast throws for any other type.
			Hashtable returned = (Hashtable)result;
			switch (m_message) {
			case FB_MessageType.UserInfo:
				OnResponseUserInfo (returned);
				break;
			case FB_MessageType.FriendList:
				OnResponseFriends (returned);
				break;
			case FB_MessageType.UserPicture:
				OnResponseUserPicture (returned);
				break;
			case FB_MessageType.FriendPicture:
				OnResponseFriendPicture (returned);
				break;
			case FB_MessageType.PostFeed:
				OnResponsePostFeed(returned);
				break;
			case FB_MessageType.PostImage:
				OnResponsePostImageFeed(returned);
				break;
			default:
				DebugUtil.Warning ("FacebookSNSAndroidManager:completionHandler is undefined! message = " + m_message.ToString());
				break;
			}
			// Reset only after a successful dispatch; None, Invite and Request fall to the default
			// warning.
			m_message = FB_MessageType.None;
		}
	}

	//--------------------------------------------
	// Login / LogUt
	// 로그인
	public override void LogIn () 
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:LogIn is called!");
		// A valid session skips the login UI and goes straight to the profile request; otherwise
		// the plugin login runs and sessionOpenedEvent continues the flow.
		m_isSessionValid = FacebookAndroid.isSessionValid ();
		if (m_isSessionValid) {
			DebugUtil.Log ("KakaoAndroidManager:LogIn session valid");
            RequestUserInfo ();
		} else {
			DebugUtil.Log ("FacebookSNSAndroidManager:LogIn loginWithPublishPermissions!");
			FacebookAndroid.loginWithPublishPermissions (new string[] { 
        														  "read_friendlists",
                                                                  "user_photos",
                                                                  "friends_photos",
                                                                  "email"});
		}
	}
	
	// 로그 아웃
	public override void LogOut()
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:LogOut is called!");
		// Local state is cleared after the plugin logout, then the plugin is initialized again so
		// a later LogIn can open a new session.
		FacebookAndroid.logout ();
		m_isSessionValid = false;
		m_accessToken = string.Empty;
		m_havePlayerID = false;
		m_userInfo = null;
		FacebookAndroid.init ();

        SystemManager.Instance.socialNetworkSystem.ProcLogOutCompleatCB();
    }

	// 다시 로그인
	public void Reauthorize()
	{
		// The result arrives in reauthorizationSucceededEvent or reauthorizationFailedEvent.
		FacebookAndroid.reauthorizeWithPublishPermissions (m_reAuthorizePermissions, FacebookSessionDefaultAudience.EVERYONE);
	}

	//--------------------------------------------
	// User Info
	// User 정보 요청
	public void RequestUserInfo ()
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:RequestUserInfo is called!");
		// Set before the request because completionHandler dispatches on it; a picture lookup sent
		// while this reply is pending overwrites it.
		m_message = FB_MessageType.UserInfo;
		FacebookP31.instance.graphRequest("me", Prime31.HTTPVerb.GET, m_userInfoParameter, completionHandler);
	}

	// User 정보 응답 처리
	void OnResponseUserInfo(Hashtable table)
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:OnResponseUserInfo is called!");
		// A new FB_UserInfo replaces the old one, so a cached photoURL is dropped on each profile
		// reply.
		m_userInfo = new FB_UserInfo ();
		// The Hashtable indexer gives null for a missing key, so a reply lacking id, name, gender
		// or locale throws on ToString; long.Parse throws on a non-numeric id, while "1234" gives
		// 1234.
		m_userInfo.m_strUser_id = table ["id"].ToString ();
		m_userInfo.m_user_id = long.Parse(m_userInfo.m_strUser_id);
		m_userInfo.name = table ["name"].ToString ();
		m_userInfo.gender = table ["gender"].ToString ();
		m_userInfo.locale = table ["locale"].ToString ();

		DebugUtil.Log ("id = " + m_userInfo.m_strUser_id);
		DebugUtil.Log ("user_id = " + m_userInfo.m_user_id);
		DebugUtil.Log ("name = " + m_userInfo.name);

		// RequestUserPicture checks this flag; it is set only after the profile is stored.
		m_havePlayerID = true;

        SystemManager.Instance.socialNetworkSystem.ProcLoginSuccessCB();
	}

	// User 초상화 획득.
	public void RequestUserPicture(FB_PhotoRequest_Info info)
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:RequestUserPicture is called!");

        // With a cached URL and a downloader that tests true, the picture downloads directly and
        // no graph lookup is queued.
        if (!string.IsNullOrEmpty(m_userInfo.photoURL)
             && info.imgChanger)
        {
            info.imgChanger.imageURL = m_userInfo.photoURL;
            info.imgChanger.RequestDownload(m_userInfo.photoURL);
            return;
		}

		// Otherwise a lookup of the user id followed by /picture is queued; UpdateQue sends it
		// later through RequestGraphImage.
		string message = m_userInfo.m_strUser_id + "/picture";
		m_photoOption["width"] = m_imgWidth.ToString ();
		m_photoOption["height"] = m_imgHeight.ToString ();

		// Image Request Info..
		FB_Iamge_RequestInfo reqInfo = new FB_Iamge_RequestInfo();
		reqInfo.m_send = message;
		reqInfo.m_photoOption = m_photoOption;
		reqInfo.m_info = info;
		reqInfo.m_msgType = FB_MessageType.UserPicture;
		m_downloadQue.Enqueue(reqInfo);
	}

	// User 초상화 획득.
	public override void RequestUserPicture(FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:RequestUserPicture is called! imgChanger = " + imgChanger);

		// Without a session or a stored profile there is no id to look up, so the call returns
		// with no callback.
		if (!m_isSessionValid
		    || !m_havePlayerID) {
			return;
        }

        FB_PhotoRequest_Info info = new FB_PhotoRequest_Info();
		info.imgChanger = imgChanger;
		info.reqID = m_userInfo.m_user_id;
		// Kept in fields because RequestUserPicture(info) reads the size from m_imgWidth and
		// m_imgHeight.
		m_imgWidth = imgWidth;
		m_imgHeight = imgHeight;
		RequestUserPicture (info);
	}

	// User 초상화 요청 결과
	void OnResponseUserPicture(Hashtable table)
	{
		Hashtable data_table = (Hashtable)table ["data"];
		// The URL is cached on the profile, so the next user picture request downloads directly.
		m_userInfo.photoURL = data_table ["url"].ToString ();

		DebugUtil.Log ("FacebookSNSAndroidManager:OnResponseUserPicture id = " + m_curImgaeRequestInfo.reqID
		               + ", url = " + m_userInfo.photoURL);

		m_curImgaeRequestInfo.imgChanger.imageURL = m_userInfo.photoURL;
		m_curImgaeRequestInfo.imgChanger.RequestDownload(m_userInfo.photoURL);
		// Clearing the marker lets UpdateQue dispatch the next queued lookup.
		m_curImgaeRequestInfo = null;
	}

	//----------------------------
	// Friend list
	// 친구 목록 수신
	public override void RequestFriends ()
	{
		m_message = FB_MessageType.FriendList;
		// m_friendListParameter asks for id, name and installed.
		FacebookP31.instance.graphRequest("me/friends", Prime31.HTTPVerb.GET, m_friendListParameter, completionHandler);
	}

	// 친구 목록 수신 결과
	void OnResponseFriends(Hashtable table)
	{
		// 목록 비우기.
		m_appFriends.Clear();
		// Both lists are rebuilt on every reply, so friends absent from a new reply are dropped.
		m_nomalFriends.Clear();

		ArrayList data = (ArrayList)table ["data"];
		foreach (Hashtable data_friends in data) {
			FB_Friend friend = new FB_Friend ();
			friend.user_id = long.Parse(data_friends ["id"].ToString());
			friend.nickname = data_friends ["name"].ToString ();
            // Starts empty; OnResponseFriendPicture fills it later through SetFriendImgURL.
            friend.profile_image_url = string.Empty;

            // Only the key's presence is checked, not its value: an entry with installed goes to
            // m_appFriends, one without it to m_nomalFriends.
            if (data_friends.ContainsKey("installed"))
            {
				m_appFriends.Add(friend);
			}
            else
            {
				m_nomalFriends.Add(friend);
			}
		}

        SystemManager.Instance.socialNetworkSystem.ProcFriendsSuccessCB();
    }

	// 친구 목록 초상화 획득.
	public override void RequestFriendPicture(long fbID, FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
	{
		// Unknown ids get a warning and nothing else; a known id with a cached URL and a
		// downloader that tests true downloads directly.
		if (ContainFriends (fbID)) {
			string url = GetFriendImgURL(fbID);
            if (!string.IsNullOrEmpty(url)
                 && imgChanger
				     && !string.IsNullOrEmpty(url)) {
				imgChanger.imageURL = url;
				imgChanger.RequestDownload(url);
				return;
			}
		} else {
			DebugUtil.Warning("RequestFriendPicture: invalid id = " + fbID);
			return;
		}

		// 서버 수신.
		DebugUtil.Log ("FacebookSNSAndroidManager:RequestFriendPicture URL Request id = " + fbID + ", url = " + GetFriendImgURL(fbID));

		// A friend with no cached URL gets a graph lookup queued, as in RequestUserPicture.
		FB_PhotoRequest_Info info = new FB_PhotoRequest_Info ();
		info.imgChanger = imgChanger;
		info.reqID = fbID;

		m_imgWidth = imgWidth;
		m_imgHeight = imgHeight;

		string message = fbID + "/picture";
		// Unlike the user path, the size is written into the shared options straight from the
		// arguments.
		m_photoOption["width"] = imgWidth.ToString ();
		m_photoOption["height"] = imgHeight.ToString ();

		// Image Request Info..
		FB_Iamge_RequestInfo reqInfo = new FB_Iamge_RequestInfo();
		reqInfo.m_send = message;
		reqInfo.m_photoOption = m_photoOption;
		reqInfo.m_info = info;
		reqInfo.m_msgType = FB_MessageType.FriendPicture;
		m_downloadQue.Enqueue(reqInfo);
	}

	// 친구 초상화 요청 결과
	void OnResponseFriendPicture(Hashtable table)
	{
		Hashtable data_table = (Hashtable)table ["data"];
		string url = data_table ["url"].ToString ();
		// Caching the URL per friend id lets the next RequestFriendPicture for this friend skip
		// the lookup.
		this.SetFriendImgURL (m_curImgaeRequestInfo.reqID, url);

		DebugUtil.Log ("OnResponseFriendPicture id = " + m_curImgaeRequestInfo.reqID
				+ ", url = " + url);

		m_curImgaeRequestInfo.imgChanger.imageURL = url;
		m_curImgaeRequestInfo.imgChanger.RequestDownload(url);
		m_curImgaeRequestInfo = null;
	}

	// 이미지 요청.
	// 이때 조건이 안 맞으면 queue에 들어간다.
	protected override void RequestGraphImage(FB_Iamge_RequestInfo info)
	{
		// UpdateQue calls this only when no lookup is in flight; m_curImgaeRequestInfo then blocks
		// more dequeues until a picture handler or the error path clears it, and m_message tells
		// completionHandler how to parse the reply.
		FacebookP31.instance.graphRequest(info.m_send, Prime31.HTTPVerb.GET, info.m_photoOption, completionHandler);
		m_curImgaeRequestInfo = info.m_info;
		m_message = info.m_msgType;
		DebugUtil.Log("FacebookSNSAndroidManager:RequestGraphImage  m_startName = " + info.m_info.imgChanger.m_startName);
	}

	//-------------------------------------------------------------------------------
	// Send Message
	// 메시지 보내기.
	public override void SendSNSMessage (string receiverID, string message, SendMsg_type msgType)
	{
		// Only one pending send is kept, so a second send before the grant arrives replaces the
		// first.
		if (!checkPublishPermissions()) {
            // 권한이 없는 경우 권한 획득 절차 진행.
            m_sendMsgBackup = new FBSNSSendMsgBackup ();
			m_sendMsgBackup.receiverID = receiverID;
			m_sendMsgBackup.message = message;
			m_sendMsgBackup.msgType = msgType;
			Reauthorize();
			return;
		}

        // The store link is built from the configured bundle identifier and is used only by the
        // two dialogs.
        string appLink = "https://play.google.com/store/apps/details?id=" + SystemManager.Instance.serviceMgr.currentSetting.bundleIdentifier;
        string logoImageLink = "https://fbcdn-photos-b-a.akamaihd.net/hphotos-ak-prn1/851562_426964754076873_1063588960_n.png";
        DebugUtil.Log("appLink = " + appLink);

        // post and friend_post both go to PostMessage and ignore receiverID; image_post sends a
        // null image; any other type does nothing and reports no result.
        switch (msgType) {
          case SendMsg_type.invite:
            ShowInviteDialog(message, appLink, logoImageLink);
            break;
          case SendMsg_type.post:
            PostMessage(message);
            break;
          case SendMsg_type.image_post:
            PostImage(message, null);
            break;
          case SendMsg_type.friend_post:
            PostMessage(message);
            break;
          case SendMsg_type.request:
            ShowRequestDialog(receiverID, message, appLink, logoImageLink);
            break;
        }
    }

	// 공개글 작성(PostFeed).
	public void PostMessage(string message) {
		// The reply comes back through completionHandler as PostFeed, which reports 0 on success
		// or -999 on error.
		m_message = FB_MessageType.PostFeed;
		string linkUrl = "http://www.facebook.com/apps/application.php?id=" + appId;
		FacebookP31.instance.postMessageWithLink(message, linkUrl, string.Empty, completionHandler);
	}
	
	// 공개글 작성(PostImage).
	public void PostImage(string message, byte[] image) {
		m_message = FB_MessageType.PostImage;
		FacebookP31.instance.postImage(image, message, completionHandler);
	}
	
	// 초대장 발송.
	public void ShowInviteDialog(string message, string applink, string logoImageLink) {
		// m_message is set, but the result arrives through dialogCompletedEvent or
		// dialogFailedEvent, not completionHandler.
		m_message = FB_MessageType.Invite;

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("message", message);
		param.Add("link", applink);
		param.Add("picture", logoImageLink);
		param.Add("app_id", appId);
		param.Add("access_token", accessToken);
		param.Add("method", "apprequests");
		param.Add("privacy", "EVERYONE");
		FacebookAndroid.showDialog("apprequests", param);
	}
	
	// 요청 메시지 보내기.
	public void ShowRequestDialog(string receiverID, string message, string applink, string logoImageLink) {
		m_message = FB_MessageType.Request;

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("message", message);
		param.Add("link", applink);
		param.Add("picture", logoImageLink);
		param.Add("app_id", appId);
		// Differs from the invite dialog only by the app_users filter; receiverID is not passed
		// on.
		param.Add("filters", "app_users");
		param.Add("access_token", accessToken);
		param.Add("method", "apprequests");
		param.Add("privacy", "EVERYONE");
		FacebookAndroid.showDialog("apprequests", param);
	}

	// PostFeed 처리 결과
	void OnResponsePostFeed(Hashtable table)
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:OnResponsePostFeed is called");

        // The reply content is not read; any reply without an error counts as success.
        SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(0, string.Empty); /// 성공으로 처리하자.
    }

    // PostImage 처리 결과
    void OnResponsePostImageFeed(Hashtable table)
	{
		DebugUtil.Log ("FacebookSNSAndroidManager:OnResponsePostImageFeed is called");
        // Like PostFeed, any reply without an error is reported as success.
        SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(0, string.Empty); /// 성공으로 처리하자.
	}

	// Publish 권한이 있는 경우 처리
	bool checkPublishPermissions()
	{
		string [] requirePermissions = m_reAuthorizePermissions;
		// The cast needs the plugin to return a List<object>; any other type throws.
		object[] permissions = ((List<object>)FacebookAndroid.getSessionPermissions()).ToArray();

		// Each required name must equal a granted one under a case-sensitive compare; for example,
		// granting read_friendlists, user_photos, friends_photos and email without publish_stream
		// returns false at the first required entry.
		foreach (string require in requirePermissions) {
			bool havePermission = false;
			foreach(object permission in permissions) {
				if (string.Compare (permission.ToString (), require) == 0) {
					havePermission = true;
					break;
				}
			}

			if (!havePermission) {
				return false;
			}
		}
		return true;
	}
}
