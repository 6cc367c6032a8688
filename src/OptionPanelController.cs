/*
 * Drives the paged options dialog. It binds the texture-quality radio group and the SFX/BGM
 * sliders to the shared OptionManager's graphics and sound objects, and fills version and ID
 * labels when the dialog opens. It also routes buttons to external pages, language select,
 * quitting to character select, logout, and server-side unsubscribe. Option values are loaded one
 * frame after init and saved on every close press. Logout and unsubscribe both end in
 * MoveToLoginScene, which clears character data and loads the login scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RecvPacketType;


public class OptionPanelController : BaseNetworkPanel 
{
	#region constants
	//text values for checkbox
	private static string	c_textCheckboxOn		= "ON";
	private static string	c_textCheckboxOff       = "OFF";
	#endregion

	#region editor
	[SerializeField] private SpriteText 		m_title;
	[SerializeField] private DialogComponentAlign m_dialogAlign;
	[SerializeField] private UIPanelManager 	m_pageManager;
	[SerializeField] private UIPanel			m_unsubscribePanel;
	
	[SerializeField] private UIRadioBtn[] 		m_radioTextureOption; //radio buttons for texture resolution selection
	
	// sound options
	[SerializeField] private UISlider        	m_sliderSFXVolume;
	[SerializeField] private UISlider        	m_sliderBGMVolune;
	
	[SerializeField] private SpriteText m_appCenterID;
	[SerializeField] private SpriteText m_clientVer;
	
	[SerializeField] private SpriteText m_appCenterID_gf;
	[SerializeField] private SpriteText m_clientVer_gf;
	#endregion

	#region private values
	private OptionManager m_optionManager;

	private GraphicsOption m_graphicsOption;
	private SoundOption m_soundOption;
	#endregion
	
	#region MonoBehaviour methods
	/// <summary>
	/// The graphics and sound objects are cached from the manager here, so later edits to them go
	/// through the manager, and Save in OnCloseButton writes them.
	/// </summary>
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_optionManager     = SystemManager.Instance.optionManager;
		
		m_graphicsOption = m_optionManager.GraphicsOption;
		m_soundOption = m_optionManager.SoundOption;
		
		//Initialize with first page
		m_pageManager.BringIn(0);
		
		StartCoroutine(LateInit());
	}
	
	/// <summary>
	/// Yielding null delays UpdateFromOptionData by one frame after OnInitPanelCtrl.
	/// </summary>
	IEnumerator LateInit ()
	{
		yield return null;
		UpdateFromOptionData();
	}
	
	/// <summary>
	/// Reloads stored options, then pushes them into the widgets. Volumes are shown on a 0–10
	/// integer scale.
	/// </summary>
	void UpdateFromOptionData()
	{
		m_optionManager.Load();
		
		SetRadioValue(m_radioTextureOption, (int)m_graphicsOption.TextureQuality);
		
		SetSliderValue(m_sliderSFXVolume, m_soundOption.SFXVolume, 10);
		SetSliderValue(m_sliderBGMVolune, m_soundOption.BGMVolume, 10);
	}
	
	/// <summary>
	/// State 0 means on and state 1 means off, matching GetCheckboxValue.
	/// </summary>
	void SetCheckboxValue(UIStateToggleBtn checkbox, bool value)
	{
		checkbox.SetToggleState( value? 0 : 1 );
		checkbox.spriteText.Text = value? c_textCheckboxOn : c_textCheckboxOff;
	}

	bool GetCheckboxValue(UIStateToggleBtn checkbox)
	{
		return (checkbox.StateNum == 0)? true : false;
	}

	/// <summary>
	/// Selects the button at the given index. The value must be a valid index into the radio array.
	/// </summary>
	void SetRadioValue(UIRadioBtn[] radio, int value)
	{
		radio[value].Value = true;
	}

	/// <summary>
	/// Returns the index of the first selected button, or -1 when none is selected.
	/// </summary>
	int GetRadioValue(UIRadioBtn[] radio)
	{
		int count = radio.Length;

		for(int i = 0; i < count; i++)
		{
			if( radio[i].Value == true )
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Snaps a 0–1 value to the step grid. For example, 0.46 with step 10 becomes 5, so the slider
	/// is set to 0.5 and the label reads "5".
	/// </summary>
	void SetSliderValue(UISlider slider, float value, int valuestep)
	{
		var quantizedValue = GetQuantizedValue(value, valuestep);

		slider.Value = (float)quantizedValue / valuestep;
		slider.spriteText.Text = quantizedValue.ToString();
	}

	float GetSliderValue(UISlider slider, int valuestep)
	{
		return (float)GetSliderValue_Quantized(slider, valuestep) / valuestep;
	}

	int GetSliderValue_Quantized(UISlider slider, int valuestep)
	{
		return GetQuantizedValue(slider.Value, valuestep);
	}
	#endregion
	
	#region public methods
	public void OnShadowOptionChanged()
	{
	}
	
	public void OnWaterOptionChanged()
	{
	}
	
	public void OnTextureOptionChanged()
	{
        m_graphicsOption.TextureQuality = (GraphicsOption.Quality)GetRadioValue(m_radioTextureOption);
	}
	
	
	public void OnEffectChanged()
	{
	}	
	
	/// <summary>
	/// The stored volume is the snapped value divided by 10. A raw slider position of 0.73 stores
	/// 0.7 and shows "7".
	/// </summary>
	public void OnSFXVolumeChanged()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderSFXVolume, 10);
		
		m_soundOption.SFXVolume = quantizedValue / 10f;
		m_sliderSFXVolume.Text = quantizedValue.ToString();
	}

	public void OnBGMVolumeChanged()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderBGMVolune, 10);
		
		m_soundOption.BGMVolume = quantizedValue / 10f;
		m_sliderBGMVolune.Text = quantizedValue.ToString();
	}

	/// <summary>
	/// Moves one step from the snapped position, not the raw one. At a raw 0.46 (step 5) the slider
	/// goes to 0.6, and OnBGMVolumeChanged then stores 0.6. The same pattern holds for the three
	/// handlers below.
	/// </summary>
	public void OnIncBGMVolume()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderBGMVolune, 10);
		
		m_sliderBGMVolune.Value = (quantizedValue + 1) / 10f;
		
		OnBGMVolumeChanged();
	}
	
	public void OnDecBGMVolume()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderBGMVolune, 10);
		
		m_sliderBGMVolune.Value = (quantizedValue - 1) / 10f;
		
		OnBGMVolumeChanged();
	}
	
	public void OnIncSFXVolume()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderSFXVolume, 10);
		
		m_sliderSFXVolume.Value = (quantizedValue + 1) / 10f;
		
		OnSFXVolumeChanged();
	}
	
	public void OnDecSFXVolume()
	{
		int quantizedValue = GetSliderValue_Quantized(m_sliderSFXVolume, 10);
		
		m_sliderSFXVolume.Value = (quantizedValue - 1) / 10f;
		
		OnSFXVolumeChanged();
	}

	public void OnDamageShowChanged()
	{
	}
	
	/// <summary>
	/// Builds the ID label from string-table row 4901. The SNS user ID is appended only for a
	/// non-zero login type on the matching SNS setting. The version label is row 4902 plus a fixed
	/// build suffix, and the _gf labels copy both results.
	/// </summary>
	public void OnResponseOpen()
	{
		ui_stringTbl uiStringTable = DefaultDBAccessor.Instance.UIStringTable;

		m_appCenterID.Text = uiStringTable.GetPreloadedRow(4901).text;

		if((SystemManager.Instance.userInfo.userLoginType != 0) && (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk))
		{
			m_appCenterID.Text += SystemManager.Instance.socialNetworkSystem.snsManager.userID;
		}
		
		m_clientVer.Text = uiStringTable.GetPreloadedRow(4902).text + "r88509_140221";
		
		m_appCenterID_gf.Text = m_appCenterID.Text;
		m_clientVer_gf.Text = m_clientVer.Text;
		
		UIPanelManager.instance.BringIn(m_mainPanel);
		
		gameUIManager.activePanel = this;
		
		SetSpinnerCtrl(GlobalUIManager.instance.SpinnerPanel);
		
		gameUIManager.SetInvisiblePanelForMenu(false, null);
	}
	
	public void OnGraphicsAndSoundOptionButton()	//page 0 -> page 1
	{
		m_pageManager.BringIn(1);
	}

	public void OnAccountOptionButton()	//page 0 -> page 2
	{
		int index;
		// The account page differs by service: IxtaNo uses page 4, every other service page 2.
		switch( SystemManager.Instance.serviceMgr.currentService )
		{
		case ServiceType.IxtaNo:
			index = 4;
			break;
		case ServiceType.KakaoTalk:
		default:
			index = 2;
			break;
		}
		m_pageManager.BringIn(index);
	}
	

	public void OnFacebookButton()
	{
		SystemUtil.OpenURL("https://www.facebook.com/ExampleGamePage");
	}
	
	public void OnGameOptionButton()	//page 0 -> page 3
	{
		m_pageManager.BringIn(3);
	}

	void OnLanguageSelectBtn()
	{
		OnCloseButton();
		GlobalUIManager.instance.LanguageSelect.Popup();
	}
	
	/// <summary>
	/// Options are saved on every press. On page 0 the dialog leaves the screen; on any other page
	/// it only returns to page 0.
	/// </summary>
	public void OnCloseButton()
	{
		m_optionManager.Save();
		
		if(m_pageManager.CurrentPanel.index == 0)
		{
			UIPanelManager.instance.MoveBack();
			gameUIManager.activePanel = null;
			gameUIManager.SetInvisiblePanelForMenu(true, null);
			m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		}
		else
		{
			m_pageManager.BringIn(0);
		}
	}

	private void OnEndTransition( UIPanelBase panel, EZTransition transition )
	{
	}
	
	/// <summary>
	/// Sets the auto character-list flag and resets the tutorial before switching to character
	/// select.
	/// </summary>
	public void OnQuitButton()
	{
		if(IsOkToRequest)
		{
			BeginQueryState(false);
				
			SystemManager.Instance.userInfo.autoCharListReq = true;
			SystemManager.Instance.tutorialManager.Reset();
				
			SceneController.Instance.GotoScene(SCENE_ID.CharSelectAndCreate);
		}
	}
	
	#region Unsubscribe
	void OnUnsubscribeBtn()
	{
		UIPanelManager.instance.BringIn(m_unsubscribePanel);
	}
	
	void OnUnsubCloseBtn()
	{
		UIPanelManager.instance.MoveBack();
	}
	
	void OnUnsubscribeConfirmed()
	{
		if(IsOkToRequest)
		{
			PacketDef packet;
			if(SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.Unsubscribe, out packet))
			{
				BeginQueryState(true);
				((UnsubscribeSR)(packet)).RequestUnsubscribe(new RecvCallBack(ReceiveUnsubscribeResult) );
			}
		}
	}
	
	/// <summary>
	/// On success, if an SNS token exists, the completion callback is registered before the
	/// unregister or logout call starts, so the callback is in place when completion is reported.
	/// Without a token it goes straight to the completion path. Either path ends in
	/// MoveToLoginScene.
	/// </summary>
	void ReceiveUnsubscribeResult(System.Object recvData, int resultCode)
	{
		if(IsOkToReceiveData)
		{
			EndQueryState();
			
			if(resultCode == RECEIVE_RESULT.RESULT_SUCCESS)
			{
				DebugUtil.Log("Unsubscribed");
				
				if(SystemManager.Instance.socialNetworkSystem.snsManager.hasToken)
				{
					if( SystemManager.Instance.serviceMgr.currentService == ServiceType.KakaoTalk )
					{
						SystemManager.Instance.socialNetworkSystem.m_CompleatUnregistCB = OnSNSUnregistComplete;
						SystemManager.Instance.socialNetworkSystem.kakaoManager.UnRegist();
					}
					else
					{
						SystemManager.Instance.socialNetworkSystem.m_CompleatLogOutCB = OnSNSLogOutComplete;
						SystemManager.Instance.socialNetworkSystem.snsManager.LogOut();
					}
				}
				else
				{
					OnSNSUnregistComplete();
				}
			}
			else
			{
				DebugUtil.Warning("Unsubscribe error with code " + resultCode);
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
			}
		}
	}
	#endregion

	private void OnNoticeBtn()
	{
		DebugUtil.Log("OnNoticeBtn");
		SystemUtil.OpenURL( "http://m.developer.example/game/notice_from_game/18" );
	}
	
	private void OnEventBtn()
	{
		DebugUtil.Log("OnEventBtn");
		SystemUtil.ShowWebView( "http://203.0.113.10:50900/notice", new WebViewParamPair[0] );
	}
	
	/// <summary>
	/// The per-user help page is used only with that SNS type and a held token. Its path adds the
	/// user ID and the game code.
	/// </summary>
	private void OnGameInquiryBtn()
	{
		DebugUtil.Log("OnGameInquiryBtn");
		
		var serviceMgr = SystemManager.Instance.serviceMgr;
		
		bool hasKakaoSDK = serviceMgr.currentSetting.snsType == SNSType.KakaoTalk;
		bool isLoggedIn = SystemManager.Instance.socialNetworkSystem.snsManager.hasToken;
		
		if(hasKakaoSDK && isLoggedIn)
		{
			string param = "/" + SystemManager.Instance.socialNetworkSystem.kakaoManager.userID +
						   "/" + SystemConstants.Network.gameCode;
			
			SystemUtil.OpenURL( "http://m.developer.example/user/userhelp_from_game/18" + param );
		}
		else
		{
			SystemUtil.OpenURL( "http://support.publisher.example/" );
		}
	}
	
	private void OnFansiteBtn()
	{
		DebugUtil.Log("OnFansiteBtn");
		SystemUtil.OpenURL( "http://m.cafe.naver.com/examplefansite" );
	}
	
	/// <summary>
	/// Without a token there is nothing to log out, so the completion handler runs directly.
	/// </summary>
	private void OnSNSLogoutBtn()
	{
		DebugUtil.Log("OnSNSLogoutBtn");
		if(SystemManager.Instance.socialNetworkSystem.snsManager.hasToken)
		{
			SystemManager.Instance.socialNetworkSystem.m_CompleatLogOutCB = OnSNSLogOutComplete;
			SystemManager.Instance.socialNetworkSystem.snsManager.LogOut();
		}
		else
		{
			OnSNSLogOutComplete();
		}
	}
	
	/// <summary>
	/// Clearing the agreement flag means the agreement is asked again after returning to login.
	/// </summary>
	public void OnSNSLogOutComplete()
	{
		AgreementPanelController.Accepted = false;
		MoveToLoginScene();
	}
	
	public void OnSNSUnregistComplete()
	{
		AgreementPanelController.Accepted = false;
		MoveToLoginScene();
	}
	
	/// <summary>
	/// Equipment and character data are cleared before the scene change. Package mode makes the
	/// bundle loader move to login first.
	/// </summary>
	private void MoveToLoginScene()
	{
		SystemManager.Instance.userInfo.ClearEquipDataAll();
		SystemManager.Instance.userInfo.ClearCharData();

		GlobalUIManager.instance.SpinnerPanel.StartSpinner();
		
		if(SystemManager.Instance.bundleLoadSystem.packageMode)
			SystemManager.Instance.bundleLoadSystem.MoveToLogin();

		SceneController.Instance.GotoScene(SCENE_ID.LogoAndLogin);
	}
	
	#region IxtaNo only
	//imprint
	private void OnImprint_IxtaNo()
	{
		SystemUtil.OpenURL("http://terms.publisher.example/deDE-Imprint-Mobile-GmbH.html");
	}
	
	//policy
	private void OnPolicy_IxtaNo()
	{
		SystemUtil.OpenURL("http://terms.publisher.example/deDE-Privacy-Mobile-GmbH.html");
	}
	
	//customer service
	private void OnCustomerService_IxtaNo()
	{
		SystemUtil.OpenURL("http://support.publisher.example/");
	}
	#endregion
	#endregion
	
	#region utility functions
	/// <summary>
	/// Multiplies by the step count and rounds to the nearest integer. For example, 0.73 × 10
	/// rounds to 7.
	/// </summary>
	static int GetQuantizedValue(float value, int valuestep)
	{
		return Mathf.RoundToInt(value * valuestep);
	}
	#endregion
}
