/*
 * Shows the player's profile settings panel: Popup copies the account name, message and
 * picture-visibility flag from UserInfoSystem into the widgets and, for login type 1, starts the
 * SNS portrait download. The OK button goes through DoRequestSetUserSetting, which writes the
 * edited values back into userInfo and sends a SetUserSetting packet. ReceiveSetUserSetting closes
 * the panel only on result 0 and otherwise shows the global error popup. Text typed into the
 * message field passes through InputValidation, which OnInitPanelCtrl registers.
 */
using UnityEngine;

public class InfoSettingPanelController : BaseNetworkPanel
{
	[SerializeField] PortraitLoader m_portrait = null;
	[SerializeField] KakaoImgDownLoader m_kakaoImgDownLoader = null;
    [SerializeField] FbImgDownLoader m_fbImgDownLoader = null;
    /// <summary>
    /// Filled on first access of imgDownLoader from the current SNS type and kept after that, so a
    /// later change of snsType does not switch downloaders.
    /// </summary>
    ImgDownLoader m_imgDownLoader = null;
    ImgDownLoader imgDownLoader
    {
        get
        {
            if (m_imgDownLoader == null)
            {
                // Every SNS type other than KakaoTalk gets the Facebook downloader.
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                {
                    m_imgDownLoader = m_kakaoImgDownLoader;
                }
                else
                {
                    m_imgDownLoader = m_fbImgDownLoader;
                }
            }
            return m_imgDownLoader;
        }
    }
	[SerializeField] SpriteText m_name = null;
	[SerializeField] UITextField m_message = null;
	[SerializeField] UIStateToggleBtn m_picToPublic = null;
	
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		// TEXT FIELDS
		m_message.AddValidationDelegate(InputValidation);
	}	
	
	public void Popup()
	{
        SystemManager systemMgr = SystemManager.Instance;
        UserInfoSystem userInfo = systemMgr.userInfo;
        GameUIManager gameUIMgr = systemMgr.sceneMain.GameUIMgr;
		m_name.Text = userInfo.accountName;
		m_message.Text = userInfo.userMessage;
		// The toggle's states are named by the strings "True" and "False", and
		// DoRequestSetUserSetting reads the flag back by comparing StateName with "True".
		m_picToPublic.SetToggleState(userInfo.showPicToPublic ? "True" : "False");
		// Only login type 1 loads a portrait; for other types the downloader is not touched.
		if (userInfo.userLoginType == 1)
		{
            imgDownLoader.portraitID = -userInfo.uIdx;
            // When no photo URL is known, the portrait is requested by the SNS user ID instead.
            if(string.IsNullOrEmpty(systemMgr.socialNetworkSystem.snsManager.photoimage_url))
            {
                imgDownLoader.ApplyPortrait(systemMgr.socialNetworkSystem.snsManager.userLongID);
            }
            else
            {
                imgDownLoader.ApplyPortrait(systemMgr.socialNetworkSystem.snsManager.photoimage_url);
            }
		}
		
		// OnCloseBtn undoes these steps: it clears activePanel, deactivates after the transition,
		// makes the menu panel visible again and moves back.
		gameUIMgr.activePanel = this;
		Activate();
		gameUIMgr.SetInvisiblePanelForMenu(false);
		UIPanelManager.instance.BringIn(m_mainPanel);
		// Runs after the name text has been assigned, so it shrinks the account name just shown.
		SystemUtil.ReduceText(m_name, m_name.PixelSize.x, 10f);

	}
	/////////////////////////////////////////////////
	// REQUEST
	/////////////////////////////////////////////////
	void DoRequestSetUserSetting()
	{
		if (IsOkToRequest == false) return;
		
		SystemManager systemMgr = SystemManager.Instance;
		UserInfoSystem userInfo = systemMgr.userInfo;
		PacketDef packetDef = null;
		if (systemMgr.networkSRMgr.GetPacket(Packet_id.SetUserSetting, out packetDef))
		{
			// These userInfo values are written before the request is sent, and the receive
			// handler leaves them as they are.
			userInfo.userMessage = m_message.Text;
			userInfo.showPicToPublic = (m_picToPublic.StateName == "True");
			// Login type 1 stores the SNS photo URL; every other type stores an empty picture URL.
			switch (userInfo.userLoginType)
			{
                case 1:
                    {
                        userInfo.pictureURL = systemMgr.socialNetworkSystem.snsManager.photoimage_url;
                        
                    }
                    break;
				default:
                    {
                        userInfo.pictureURL = string.Empty;
                        DebugUtil.Log(userInfo.pictureURL);
                    }
					break;
			}
			// The query state begun here is ended in ReceiveSetUserSetting.
			BeginQueryState(true);
			SetUserSettingSR sr = (SetUserSettingSR)packetDef;
			sr.RequestSettingChange(ReceiveSetUserSetting);
		}
	}
	
	void ReceiveSetUserSetting(object recvData, int resultCode)
	{
		// When receiving is not allowed, the reply is dropped without ending the query state.
		if (IsOkToReceiveData)
		{
			EndQueryState();
			// Success closes the panel by the same path as the close button.
			if (resultCode == 0)
			{	
				OnCloseBtn();
			}
			else
			{
                GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
				DebugUtil.Warning("ReceiveSetUserSetting error with code " + resultCode);
			}
		}
	}
	
	/////////////////////////////////////////////////
	// HANDLE UI
	/////////////////////////////////////////////////
	public void OnCloseBtn()
	{
		SystemManager systemMgr = SystemManager.Instance;
        GameUIManager gameUIMgr = systemMgr.sceneMain.GameUIMgr;
		gameUIMgr.activePanel = null;
		DeactivateAfterTransition();
		gameUIMgr.SetInvisiblePanelForMenu(true);
		UIPanelManager.instance.MoveBack();
	}

    void OnOKBtn()
	{
		DoRequestSetUserSetting();
	}

	/// <summary>
	/// Caps the message at 32 for KakaoTalk and GameForge; other services leave maxLength at 0 when
	/// it is passed on. The result is trimmed and its newlines are removed, so "a\nb" becomes "ab"
	/// and " hi\n " becomes "hi".
	/// </summary>
	string InputValidation(UITextField field, string text, ref int insertionPoint)
	{
		int maxLength = 0;
		switch(SystemManager.Instance.serviceMgr.currentService)
        {
                
            case ServiceType.KakaoTalk:
                {
                    maxLength = 32;
                }
                break;
            case ServiceType.GameForge:
                {
                    maxLength = 32;
                }
                break;
		}		
		
		string trimmed;
		int remnantStringLength;
		SystemUtil.CheckAndTrimNameString(text, maxLength, out trimmed, out remnantStringLength);
		trimmed = trimmed.Trim().Replace("\n", string.Empty);	// no enter allowed
		return trimmed;
	}
}
