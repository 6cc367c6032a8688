/*
 * Login choice panel for guest and social login. Both paths build a login request: userType 0 with
 * the device id for guests, or 1 with the social user id and photo URL. Both share OnRecvLogin. A
 * successful reply replaces the stored characters and equipment and moves to the character select
 * and create scene; failures show a message. Build type, platform and service settings decide
 * whether the guest button is hidden and which button group is shown.
 */
using UnityEngine;

public class LoginSelectPanel : BaseNetworkPanel
{
	[SerializeField] SpriteText m_version;
	
	[SerializeField] UIButton m_guestBtn;
	[SerializeField] UIButton m_LanguageSelectBtn;
	
	[SerializeField] GameObject m_buttonGroupNormal;
	[SerializeField] GameObject m_buttonGroupGameForge;
	
	void OnLanguageSelectBtn()
	{
		GlobalUIManager.instance.LanguageSelect.Popup();
	}
	
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_version.Text = "client ver. r88509_140221";
		
		ServiceTypeManager svcMgr = SystemManager.Instance.serviceMgr;

		if( !Debug.isDebugBuild && Application.platform == RuntimePlatform.Android &&
		    svcMgr.currentSetting.hideGuestOnAndroid  )
		{
			m_guestBtn.controlIsEnabled = false;
			
		    // Besides being disabled, the guest button is moved far upward so it is out of view.
		    m_guestBtn.transform.Translate(Vector3.up * 1000);
		}

		bool showGF = ( svcMgr.currentService == ServiceType.GameForge);
		
		m_buttonGroupGameForge.SetActive(showGF);
		m_buttonGroupNormal.SetActive(!showGF);
	}
	
	public void OnGuestLoginBtn()
	{
		UIPanelManager.instance.BringIn(string.Empty);

		// 호환성문제.
		if(Application.platform != RuntimePlatform.IPhonePlayer 
		   || SystemManager.Instance.serviceMgr.currentSetting.snsType != SNSType.KakaoTalk)
		{
			// Only on iPhone with that SNS type does guest login pass through the social SDK
			// first; recvGuestLogin then logs in with the social user id instead of the device id.
			DoGuestLogin(SystemManager.Instance.PUODID);
		}
		else
		{
			SystemManager.Instance.socialNetworkSystem.m_LoginSuccessCB = recvGuestLogin;
			SystemManager.Instance.socialNetworkSystem.kakaoManager.GuestLogIn();
		}
	}
	
	public void DoGuestLogin(string uid)
	{
		ReqLoginData packet = new ReqLoginData();
		packet.uid = uid;
		packet.userType = 0;
		packet.snsImgURL = string.Empty;
		
		PacketDef pkt;
		if( SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.Login, out pkt ) )
		{
			// The query state begun here is ended by OnRecvLogin when the reply arrives.
			BeginQueryState();
			( (LoginSR)pkt ).RequestLogin( OnRecvLogin, packet );
		}
	}
	
	public void recvGuestLogin()
	{
		DebugUtil.Log("recvGuestLogin");
		DoGuestLogin( GetSocialUserID() );
	}

	public void OnRecvLogin(object recvData, int resultCode)
	{
		// Branching uses the code inside LoginResult, not the resultCode parameter.
		LoginResult loginResult = (LoginResult)recvData;
		MessageController msgView = GlobalUIManager.instance.MessageBox;
		
		EndQueryState();
		
		switch(loginResult.resultCode)
		{
			case 0:
			{
				UserInfoSystem userInfo = SystemManager.Instance.userInfo;
				
				// Old character data is cleared first so the stored list matches the reply; equips
				// may be null and are then skipped.
				userInfo.ClearCharData();

				foreach(RecvLoginData data in loginResult.data)
				{
					userInfo.InsertCharData(data);
				}
				
				if( loginResult.equips != null )
				{
					foreach(RecvEquip d in loginResult.equips)
					{
						userInfo.InsertEquipData(d);
					}
				}
				
				SystemUtil.RegistToPushServer( userInfo.uIdx );

				SystemManager.Instance.shopItemList.SetListToBeReloaded();
				
				SystemUtil.SendFunnelCode( 2 );

				BeginQueryState(false);
				SceneController.Instance.GotoScene(SCENE_ID.CharSelectAndCreate);

			} break;
			
			// Default is written before -1, but C# matches case labels regardless of order, so -1
			// still gets its own message.
			default : msgView.PopupGlobalError( loginResult.resultCode ); break;

			case -1 :
			{
				msgView.Popup(5001, MSG_BTN_STYLE.OK);
			} break;
		}
	}
	
	void OnFacebookLoginBtn()
	{
		DebugUtil.Log("OnSNSLoginBtn called");
		SystemManager.Instance.socialNetworkSystem.m_LoginSuccessCB = recvSNSLogin;
		SystemManager.Instance.socialNetworkSystem.snsManager.LogIn();
	}
	
	public void recvSNSLogin()
	{
		DebugUtil.Log("recvSNSLogin called");
		UIPanelManager.instance.BringIn(string.Empty);
		
		ReqLoginData packet = new ReqLoginData();
		packet.uid = GetSocialUserID();
		packet.userType = 1;
		packet.snsImgURL = SystemManager.Instance.socialNetworkSystem.snsManager.photoimage_url;
		
		PacketDef pkt;
		if( SystemManager.Instance.networkSRMgr.GetPacket( Packet_id.Login, out pkt ) )
		{
			BeginQueryState();
			( (LoginSR)pkt ).RequestLogin( OnRecvLogin, packet );
		}
	}
	
	string GetSocialUserID()
	{
		return SystemManager.Instance.socialNetworkSystem.snsManager.userID;
	}

	public void OnQuitButton()
	{
		SystemUtil.QuitOrStopApp();
	}
}
