#define FACEBOOK_CHEAT_MODE

using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using UnityEngine;

public class FacebookSNSiOSManager : FacebookSNSManager
{
	private string m_accessToken;
	
	private FB_UserInfo m_userInfo;
	private bool	m_havePlayerID;
	
	private string[]	m_loginPermissions =		new string[]{"publish_actions", "publish_stream", "read_friendlists", "user_photos", "friends_photos", "email"};
	private string[]	m_reAuthorizePermissions =	new string[]{"publish_actions", "publish_stream", "read_friendlists", "user_photos", "friends_photos", "email"};
	private Dictionary<string, string>	m_userInfoParameter =	new Dictionary<string, string>(){{"fields", "id,name,gender,locale"},{"access_token", string.Empty}};
	private Dictionary<string, string>	m_friendListParameter =	new Dictionary<string, string>(){{"fields", "id,name,installed"},{"access_token", string.Empty}};
	private Dictionary<string, object> m_photoOption = new Dictionary<string, object>(){{"redirect", "false"},{"height", "74"},{"width", "74"},{"migration_overrides", "%7Boctober_2012%3Atrue%7"}};
	
	private int		 m_imgWidth		= 74;
	private int		 m_imgHeight	= 74;
	
	private FBSNSSendMsgBackup	m_sendMsgBackup;

	public FacebookSNSiOSManager()
	{
		
	}
	
	public bool isSessionValid
	{
		get {return FB.IsLoggedIn;}
	}

	public override bool hasToken
	{
		get {return FB.IsLoggedIn;}
	}
	
	public string accessToken
	{
		get {return m_accessToken;}
	}

	public override SNS_LocalUserInfo localUserInfo
	{
		get {return m_userInfo;}
	}
	
	public override string userID
	{
		get { return m_userInfo == null ? string.Empty : m_userInfo.m_strUser_id; }
	}
	
	public override long userLongID
	{
		get { return m_userInfo == null ? -1 : m_userInfo.m_user_id; }
	}
	
	public override string userNickName
	{
		get { return m_userInfo == null ? string.Empty : m_userInfo.name; }
	}
	
	public override string photoimage_url
	{
		get {return m_userInfo == null ? string.Empty : m_userInfo.photoURL; }
	}
	
	public string userName
	{
		get {return m_userInfo == null ? string.Empty : m_userInfo.name; }
	}

	private string appLinkURL
	{
		get { return "https://www.facebook.com/apps/application.php?id=" + FB.AppId; }
	}

	protected override void Connect()
	{
		base.Connect();
		
		SNSType snsType = SystemManager.Instance.serviceMgr.currentSetting.snsType;		
		if (snsType != SNSType.Facebook)
		{
			DebugUtil.Log("FacebookSNSiOSManager:Connect return", false);
			return;
		}
		
		DebugUtil.Log("FacebookSNSiOSManager:Connect", false);
		
		FB.Init(this.OnInitComplete, null, null);
	}
	
	void OnInitComplete()
	{
		DebugUtil.Log("FacebookSNSiOSManager:Connect 2", false);
		
		FB.PublishInstall(response => {
			DebugUtil.Log("FB.PublishInstall success : " + response, false);
		});
		
		if (FB.IsLoggedIn)
			SettingBasicUserInfo();

		DebugUtil.Log("FacebookSNSiOSManager:Connect 3", false);
		
		IntroSceneMain introScene = FindObjectOfType(typeof(IntroSceneMain)) as IntroSceneMain;
		
		if (null == introScene)
		{
			DebugUtil.Error("FacebookSNSiOSManager:OnInitComplete error", false);
			return;
		}
		
		introScene.ShowLogoStart();
	}
	
	void SettingBasicUserInfo()
	{
		DebugUtil.Log("Successfully logged in to Facebook", true);
		
		m_accessToken = FB.AccessToken;
		m_userInfoParameter["access_token"] = accessToken;
		m_friendListParameter["access_token"] = accessToken;
	}
	
	public override void LogIn()
	{
		DebugUtil.Log("FacebookSNSiOSManager:LogIn is called!", false);
		
		if (isSessionValid)
		{
			DebugUtil.Log("KakaoAndroidManager:LogIn session valid", false);
			
			RequestUserInfo();
			return;
		}
		
		DebugUtil.Log("FacebookSNSiOSManager:LogIn loginWithPublishPermissions!", false);

		FB.Login(string.Join(",", m_loginPermissions), OnLoginResult);
	}

	void OnLoginResult(FBResult response)
	{
		DebugUtil.Log("FacebookSNSiOSManager:OnLoginResult is called!", false);
		
		if (response.Error == null)
		{
			SettingBasicUserInfo();

			RequestUserInfo();
		}
		else
		{
			DebugUtil.Warning("OnLoginResult : Login failed!", false);
		}
	}
	
	void RequestUserInfo()
	{
		DebugUtil.Log("FacebookSNSiOSManager : RequestUserInfo", false);

		m_message = FB_MessageType.UserInfo;
		
		FB.API("/me", Facebook.HttpMethod.GET, OnResponseUserInfo, m_userInfoParameter);
	}
	
	void OnResponseUserInfo(FBResult response)
	{
		DebugUtil.Log("FacebookSNSiOSManager:OnResponseUserInfo is called!", false);
		
		if (response.Error == null)
		{
			object dataParse = MiniJSON.Json.Deserialize(response.Text);
			DebugUtil.Log("Deserialization complete from : " + response.Text, false);
			
			Dictionary<string, object> sDic = dataParse as Dictionary<string, object>;
			
			DebugUtil.Log("Type ok : " + sDic, false);
			
			foreach (string key in sDic.Keys)
			{
				DebugUtil.Log("key : " + key, false);
			}
			
			m_userInfo = new FB_UserInfo();
			
			m_userInfo.m_strUser_id = sDic["id"].ToString();
			m_userInfo.m_user_id = long.Parse(m_userInfo.m_strUser_id);
			m_userInfo.name = sDic["name"].ToString();
			m_userInfo.gender = sDic["gender"].ToString();
			m_userInfo.locale = sDic["locale"].ToString();
			
			DebugUtil.Log("id = " + m_userInfo.m_strUser_id, false);
			DebugUtil.Log("user_id = " + m_userInfo.m_user_id, false);
			DebugUtil.Log("name = " + m_userInfo.name, false);
			
			m_havePlayerID = true;
			
			SystemManager.Instance.socialNetworkSystem.ProcLoginSuccessCB();
		}
		else
		{
			DebugUtil.Error("OnResponseUserInfo failed : " + response.Error, false);
		}
	}

	public override void LogOut()
	{
		DebugUtil.Log("FacebookSNSiOSManager:LogOut is called!", false);
		
		m_accessToken = string.Empty;
		m_havePlayerID = false;
		m_userInfo = null;
		
		FB.Logout();
		
		SystemManager.Instance.socialNetworkSystem.ProcLogOutCompleatCB();
	}
	
	public void Reauthorize()
	{
		FB.Login(string.Join(",", m_reAuthorizePermissions), OnReauthorizeResult);
	}
	
	void OnReauthorizeResult(FBResult response)
	{
		DebugUtil.Log("reauthorization " + (response.Error == null ? "success" : "failed"), false);
		if (response.Error == null)
		{
			m_accessToken = FB.AccessToken;
			
			m_userInfoParameter["access_token"] = accessToken;
			m_friendListParameter["access_token"] = accessToken;

			SendSNSMessage_Backup();
		}
		else
		{
			SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, response.Error);
		}
	}

	public void RequestUserPicture(FB_PhotoRequest_Info info)
	{
		DebugUtil.Log("FacebookSNSiOSManager:RequestUserPicture is called!", false);

		#if FACEBOOK_CHEAT_MODE
		
		if (!string.IsNullOrEmpty(m_userInfo.photoURL) && info.imgChanger)
		{
			info.imgChanger.imageURL = m_userInfo.photoURL;
			info.imgChanger.RequestDownload(m_userInfo.photoURL);
			return;
		}
			
		#endif

		string send = "/" + m_userInfo.m_strUser_id + "/picture";

		m_photoOption["width"] = m_imgWidth.ToString();
		m_photoOption["height"] = m_imgHeight.ToString();

		FB_Iamge_RequestInfo info2 = new FB_Iamge_RequestInfo();
		info2.m_send = send;
		info2.m_photoOption = m_photoOption;
		info2.m_info = info;
		info2.m_msgType = FB_MessageType.UserPicture;

		m_downloadQue.Enqueue(info2);	
	}

	public override void RequestUserPicture(FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
	{
		DebugUtil.Log("FacebookSNSiOSManager:RequestUserPicture is called! imgChanger = " + imgChanger, false);

		if (!isSessionValid)						return;
		
		if (m_havePlayerID == false)				return;

		FB_PhotoRequest_Info info = new FB_PhotoRequest_Info();
		
		info.imgChanger = imgChanger;
		info.reqID = m_userInfo.m_user_id;
		m_imgWidth = imgWidth;
		m_imgHeight = imgHeight;

		RequestUserPicture(info);
	}
	
	void OnResponseUserPicture(Dictionary<string, object> table)
	{
		Dictionary<string , object> dataValue = (Dictionary<string, object>)table["data"];
	    
		if (null == dataValue)
		{
			DebugUtil.Warning("OnResponseUserPicture : data is null!", false);
			return;
		}
		
		m_userInfo.photoURL = dataValue["url"].ToString();
		DebugUtil.Log("FacebookSNSiOSManager:OnResponseUserPicture id = " + m_curImgaeRequestInfo.reqID + 
		              ", url = " + m_userInfo.photoURL, false);

		m_curImgaeRequestInfo.imgChanger.imageURL = m_userInfo.photoURL;
		m_curImgaeRequestInfo.imgChanger.RequestDownload(m_userInfo.photoURL);			

		m_curImgaeRequestInfo = null;
	}
	
	public override void RequestFriends()
	{
		m_message = FB_MessageType.FriendList;
		
		FB.API("/me/friends", Facebook.HttpMethod.GET, OnResponseFriends, m_friendListParameter);
	}
	
	void OnResponseFriends(FBResult response)
	{
		if (response.Error == null)
		{
			DebugUtil.Log("OnResponseFriends success : " + response.Text, false);
			
			m_appFriends.Clear();
			m_nomalFriends.Clear();
			
			Dictionary<string, object> dataParse = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;			
			List<object> jsonData = (List<object>)dataParse["data"];
			
			FB_Friend newFriend;			
			foreach (Dictionary<string,object> data in jsonData)
			{
				newFriend = new FB_Friend();
			
				newFriend.user_id = long.Parse(data["id"].ToString());
				newFriend.nickname = data["name"].ToString();
				newFriend.profile_image_url = string.Empty;
				
				if (data.ContainsKey("installed"))
				{				
					m_appFriends.Add(newFriend);
					DebugUtil.Log("appFriend : " + newFriend.user_id + ", " + newFriend.nickname, false);
				}
				else
				{
					m_nomalFriends.Add(newFriend);
					DebugUtil.Log("normalFriend : " + newFriend.user_id + ", " + newFriend.nickname, false);
				}
			}

			SystemManager.Instance.socialNetworkSystem.ProcFriendsSuccessCB();
		}
		else
		{
			DebugUtil.Warning("OnResponseFriends failed " + response.Error, false);
		}
	}

	public override void RequestFriendPicture(long fbID, FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
	{
		#if FACEBOOK_CHEAT_MODE

		if (ContainFriends(fbID))
		{
			string imgURL = GetFriendImgURL(fbID);
			if (!string.IsNullOrEmpty(imgURL) && imgChanger && !string.IsNullOrEmpty(imgURL))
			{
				imgChanger.imageURL = imgURL;				
				imgChanger.RequestDownload(imgURL);
				return;
			}
		}
		else
		{
			DebugUtil.Warning("RequestFriendPicture: invalid id = " + fbID, false);
			return;
		}
			
		#endif
		
		DebugUtil.Log("FacebookSNSiOSManager:RequestFriendPicture URL Request id = " + fbID + 
		              ", url = " + GetFriendImgURL(fbID), false);
		
		FB_PhotoRequest_Info info = new FB_PhotoRequest_Info();
		
		info.imgChanger = imgChanger;
		info.reqID = fbID;
		m_imgWidth = imgWidth;
		m_imgHeight = imgHeight;
		
		string send = "/" + fbID + "/picture";
		
		m_photoOption["width"] = imgWidth.ToString();
		m_photoOption["height"] = imgHeight.ToString();

		FB_Iamge_RequestInfo info2 = new FB_Iamge_RequestInfo();
		info2.m_send = send;
		info2.m_photoOption = m_photoOption;
		info2.m_info = info;
		info2.m_msgType = FB_MessageType.FriendPicture;

		m_downloadQue.Enqueue(info2);
	}

	void OnResponseFriendPicture(Dictionary<string, object> table)
	{
		Dictionary<string , object> dataValue = (Dictionary<string, object>)table["data"];

		if (null == dataValue)
		{
			DebugUtil.Warning("OnResponseFriendPicture - data is null", false);
			return;
		}

		string imgURL = dataValue["url"].ToString();	
		SetFriendImgURL(m_curImgaeRequestInfo.reqID, imgURL);
		DebugUtil.Log("OnResponseFriendPicture id = " + m_curImgaeRequestInfo.reqID + ", url = " + imgURL, false);
		
		m_curImgaeRequestInfo.imgChanger.imageURL = imgURL;
		m_curImgaeRequestInfo.imgChanger.RequestDownload(imgURL);

		m_curImgaeRequestInfo = null;
	}

	protected override void RequestGraphImage(FB_Iamge_RequestInfo info)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		foreach (KeyValuePair<string, object> data in info.m_photoOption)
		{
			dic[data.Key] = data.Value.ToString();
		}
		
		FB.API(info.m_send, Facebook.HttpMethod.GET, OnImageReceived, dic);
		
		m_curImgaeRequestInfo = info.m_info;
		m_message = info.m_msgType;
		DebugUtil.Log("FacebookSNSiOSManager:RequestGraphImage  m_startName = " + info.m_info.imgChanger.m_startName, false);
	}
	
	void OnImageReceived(FBResult response)
	{
		if (response.Error != null)
		{
			DebugUtil.Error(response.Error, false);
			m_curImgaeRequestInfo = null;
			return;
		}
		
		DebugUtil.Log("OnImageReceived : " + response.Text, false);

		Dictionary<string, object> receiveTable = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;

		switch(m_message)
		{
			case FB_MessageType.UserPicture:
			{
				OnResponseUserPicture(receiveTable);
			}
			break;
			
			case FB_MessageType.FriendPicture:
			{
				OnResponseFriendPicture(receiveTable);
			}
			break;
			
			default:
			{
				DebugUtil.Warning("FacebookSNSiOSManager:completionHandler is undefined! message = " + m_message.ToString(), false);
			}
			break;
		}
		
		m_message = FB_MessageType.None;
	}
	
	public override void SendSNSMessage(string receiverID, string message, SendMsg_type msgType)
	{
		m_sendMsgBackup = new FBSNSSendMsgBackup();
		
		m_sendMsgBackup.receiverID = receiverID;
		m_sendMsgBackup.message = message;
		m_sendMsgBackup.msgType = msgType;

		// permission check API를 호출.
		FB.API("/me/permissions", Facebook.HttpMethod.GET, OnCheckPublishPermissions_forMessage, null);		
	}

	void OnCheckPublishPermissions_forMessage(FBResult response)
	{
		if (response.Error != null)
		{
			DebugUtil.Warning("OnCheckPublishPermissions_forMessage failed " + response.Error, false);
			SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, response.Error);
			return;
		}		

		DebugUtil.Warning("OnCheckPublishPermissions_forMessage success : " + response.Text, false);
			
		Dictionary<string, object> receiveTable = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;
		List<object> receivedData = receiveTable["data"] as List<object>;

		Dictionary<string, object> permissionData = receivedData[0] as Dictionary<string, object>;

		IEnumerable<string> permissions = permissionData.Keys;
		if (!CheckPermissions(permissions))
		{
			Reauthorize();
		}
		else
		{
			DebugUtil.Log("OnCheckPublishPermissions_forMessage : permission ok", false);
		
			SendSNSMessage_Backup();
		}
	}

	bool CheckPermissions(IEnumerable<string> permissions)
	{
		List<string> granted = new List<string>(permissions);
		return Array.TrueForAll(m_reAuthorizePermissions, granted.Contains);
	}

	void SendSNSMessage_Backup()
	{
		string receiverID = m_sendMsgBackup.receiverID;
		string message = m_sendMsgBackup.message;
		SendMsg_type msgType = m_sendMsgBackup.msgType;

		// for sns play logo url
		string appLink = "https://play.google.com/store/apps/details?id=" + 
						SystemManager.Instance.serviceMgr.currentSetting.bundleIdentifier;

		string imageLink = "https://fbcdn-photos-b-a.akamaihd.net/hphotos-ak-prn1/851562_426964754076873_1063588960_n.png";

		DebugUtil.Log("appLink = " + appLink, false);

		switch (msgType)
		{
			case SendMsg_type.invite:
			{
				ShowInviteDialog(message, appLink, imageLink);
			}
			break;

			case SendMsg_type.post:
			{
				PostMessage(message);
			}
			break;		
			
			case SendMsg_type.image_post:
			{
			}
			break;

			case SendMsg_type.friend_post:
			{
				PostMessage(message);
			}
			break;

			case SendMsg_type.request:
			{
				ShowRequestDialog(receiverID, message, appLink, imageLink);
			}
			break;
		}
	}

	public void PostMessage(string message)
	{
		m_message = FB_MessageType.PostFeed;
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic["message"] = message;
		dic["link"] = appLinkURL;
		
		FB.API("/me/feed", Facebook.HttpMethod.POST, OnResponsePostFeed, dic);
	}
	
	void OnResponsePostFeed(FBResult result)
	{
		if (result.Error == null)
		{
			DebugUtil.Log("FacebookSNSiOSManager:OnResponsePostFeed success : " + result.Text, false);
		}
		else			
		{
			DebugUtil.Log("FacebookSNSiOSManager:OnResponsePostFeed failed : " + result.Error, false);
		}

		SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(0, string.Empty);
	}
	
	public void ShowInviteDialog(string message, string applink, string logoImageLink)
	{
		m_message = FB_MessageType.Invite;
		
		Dictionary<string, string> dic = new Dictionary<string, string>(){{"message"	, message 			},
																			{"link"		, applink			},
																			{"picture"	, logoImageLink		},
																			{"app_id"	, appId				},
																			{"access_token", accessToken		},
																			{"method"	, "apprequests"		},
																			{"privacy"	, "EVERYONE"}};
			
		FB.AppRequest(message, null, "[\"non_app_users\"]", null, null, string.Empty, string.Empty, OnDialogCompletedEvent);
	}
	
	void OnDialogCompletedEvent(FBResult response)
	{
		if (response.Error == null)
		{
			DebugUtil.Log("FacebookSNSiOSManager:dialogCompletedEvent: ", false);
			
			int resultCode = 0;
			
			if (m_message == FB_MessageType.Invite)
			{
				// userInfo : receiver
				Dictionary<string , object> dic = MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;
				List<object> receiver = dic.ContainsKey("to") ? dic["to"] as List<object> : null;
				int receiver_count = receiver == null ? 0 : receiver.Count; 
				
				if (receiver_count == 0)
				{
					resultCode = -10;
				}
			}
			
			SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(resultCode, string.Empty);
		}
		else
		{
			DebugUtil.Log("FacebookSNSiOSManager:dialogFailedEvent: " + response.Error, false);

			SystemManager.Instance.socialNetworkSystem.ProcMessageSendCompleteCB(-999, response.Error);
		}			
	}
	
	public void ShowRequestDialog(string receiverID, string message, string applink, string logoImageLink)
	{
		m_message = FB_MessageType.Request;
		
		Dictionary<string, string> dic = new Dictionary<string, string>(){	{"message"		,message 			},
																			{"link"			,applink 			},
																			{"picture"		,logoImageLink 		},
																			{"app_id"		,appId				},
																			{"filters"		,"app_users"		},
																			{"access_token"	,accessToken		},
																			{"method"		,"apprequests" 		},
																			{"privacy"		,"EVERYONE"}};
																
		string[] receivers = {receiverID};
		FB.AppRequest(message, receivers, string.Empty, null, null, string.Empty, string.Empty, OnDialogCompletedEvent);
	}
}
