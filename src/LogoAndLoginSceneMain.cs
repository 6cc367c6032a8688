/*
 * Runs the logo and login scene. On load it resets the selected user and character, sets the
 * device id and, until it has once succeeded, runs a connection check. The check waits for UI
 * strings and asks for the maintenance state. It then fetches an encrypted config that sets the
 * game server URL and many gameplay constants; any failure shows a notice whose button quits or
 * starts the update flow. In package mode, bundles are downloaded if needed and opened, and XML
 * tables are reloaded before the agreement panel appears. Logo touches are ignored until the check
 * succeeds.
 */
using System.Collections;
using System;
using LitJson;
using UnityEngine;
using midetorJson;

public class LogoAndLoginSceneMain : BaseSceneMain
{
	[SerializeField] private UIPanel m_loginSelectPanel;
	
	[SerializeField] private UIPanel m_devLoginPanel;
	[SerializeField] private LoginSelectPanel m_loginSelectCtrler;
	
	[SerializeField] private UIPanel m_maintenanceNoticePanel;
	[SerializeField] private UIButton m_maintenanceNoticeOKBtn;
	[SerializeField] private SpriteText m_maintenanceString;
	
	[SerializeField] private AgreementPanelController m_agreementPanel;
	
	enum MantenanceNoticeType
	{
		Normal,
		NetworkFail,
		OldVersion
	}
	
	/// <summary>
	/// Static, so both flags outlive reloads of this scene within one run: the notice web view
	/// shows once, and the check repeats until it succeeds.
	/// </summary>
	static bool s_webViewShown;
	static bool s_initialConnectionComplete = false;
	
	public override void OnLevelLoaded()
	{
        base.OnLevelLoaded();

		// Clear old selectd_user data
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		userInfo.RemoveSelectedUserChar();
		userInfo.charInfoSystem.friendsManager.ClearSelectedFriend();
		userInfo.uIdx = -1;
		userInfo.cIdx = -1;

		// 여기서 UUID 정보를 읽어 옵니다.
		string uuid = JalvizoAndroidBehavior.GetAndroidUUID();
		DebugUtil.Log("uuid = " + uuid);
		
		SystemManager.Instance.InitPUODID( uuid );
		
		// A failed check leaves the flag false, so entering the scene again retries it; later
		// entries go straight to the agreement panel, reopening bundles first in package mode.
		if(!s_initialConnectionComplete)
		{
			StartCoroutine( TryInitialConnection() );
		}
		else if(SystemManager.Instance.bundleLoadSystem.packageMode)
		{
			// MoveToLogin cleared the shared data and font packs: they open again (the XML tables read from them stay loaded).
			SystemManager.Instance.bundleLoadSystem.OpenBundle( d => m_agreementPanel.ShowPanel() );
		}
		else
		{
			m_agreementPanel.ShowPanel();
		}
	}

	protected override bool ProcessSystemMsg(SystemMessage msg)
	{
		bool processed;
		
		switch(msg.type)
		{
			case SystemMessageType.NetworkTimeout:
			{
				HideLogoImmediately();
				
				// On a timeout the logo is skipped at once so the message appears over the login
				// panel.
				MessagePopup_Late(5003);
				
				processed = true;
			} break;
			
			default:
			{
				processed = base.ProcessSystemMsg(msg);
			} break;
		}
		
		return processed;
	}
	
	public void HideLogoImmediately()
	{
		UIPanelManager.instance.BringInImmediate(m_loginSelectPanel);
		
		// In the editor the developer login panel is brought in as well.
		if(Application.isEditor)
		{
			m_devLoginPanel.BringIn();
		}
	}
	
	void ShowLoginPanel()
	{
		UIPanelManager.instance.BringIn(m_loginSelectPanel);
		
		if(Application.isEditor)
		{
			m_devLoginPanel.BringIn();
		}
	}
	
	public void OnLogoTouch()
	{
		if(!s_initialConnectionComplete)
		{
			return;
		}
		
		// Without a stored token the user must pick a login method. With one, a single service
		// type logs in at once, and the others refresh the SNS login first with recvSNSLogin as
		// the callback.
		if(!SystemManager.Instance.socialNetworkSystem.snsManager.hasToken)
		{
			ShowLoginPanel();
			return;
		}
		
		if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
		{
			m_loginSelectCtrler.recvSNSLogin();
		}
		else
		{
			SystemManager.Instance.socialNetworkSystem.m_LoginSuccessCB = m_loginSelectCtrler.recvSNSLogin;
			SystemManager.Instance.socialNetworkSystem.snsManager.LogIn();
		}
	}
	
	IEnumerator TryInitialConnection()
	{
		// 1. Check Mantenance
		// 2. Get Server Info
		
		// 스피너 시작
		SystemUtil.StartSpinner();
		
		// Waits frame by frame, because the maintenance notice reads its text from this table.
		while(!DefaultDBAccessor.Instance.UIStringTable.HasPreloaded)
		{
			yield return null;
		}
		
		bool error = false;
		MantenanceNoticeType noticeType = MantenanceNoticeType.Normal;
		
		ServiceTypeManager serviceMgr = SystemManager.Instance.serviceMgr;
		
		NetworkSRManager srMgr = SystemManager.Instance.networkSRMgr;
		
		// The maintenance check runs as a nested coroutine, and its outcome is read afterward from
		// lastServiceStat.
		yield return srMgr.CheckMaintenanceMode();
		
		error = ( srMgr.lastServiceStat != NetworkSRManager.ServiceStatus.Available );
		
		if(error)
		{
			switch(srMgr.lastServiceStat)
			{
				case NetworkSRManager.ServiceStatus.UnderMaintenance:
				{
					DebugUtil.Warning( "Service is not available now!" );
					noticeType = MantenanceNoticeType.Normal;
				} break;
				
				// Default shares the NetworkFail branch, so any status other than Available or
				// UnderMaintenance is reported as a network failure.
				default:
				case NetworkSRManager.ServiceStatus.NetworkFail:
				{
					DebugUtil.Warning( "WWW error : " + srMgr.lastServiceStatError );
					noticeType = MantenanceNoticeType.NetworkFail;
				} break;
			}
		}
		else
		{
			DebugUtil.Log( "Service is good to go now" );
		}
		
		if(!error)
		{
			DebugUtil.Log("urlAsk : " + PacketDef.urlAsk );
			WWW urlAsk = new WWW(PacketDef.urlAsk);
			
			yield return urlAsk;
			
			if( urlAsk.error == null )
			{
				// The reply is JSON that wraps an encrypted pack; the pack is decrypted and parsed
				// again into urlAskPacket.
				CryptedPacket crypted = midetorJSON.MapToObject<CryptedPacket>(urlAsk.text);
				
				string plainJSON = PacketDef.Decrypt( crypted.pack );
				
				DebugUtil.Log("plainJSON : " + plainJSON);
				
				urlAskPacket result = midetorJSON.MapToObject<urlAskPacket>(plainJSON);
								
				if( result.checkRev == 0 ) // Old Version
				{
					noticeType = MantenanceNoticeType.OldVersion;
					error = true;
				}
				else
				{
					// From here on, requests go to the host given in the reply.
					PacketDef.url = string.Format("http://{0}/Jalvizo/", result.url);

					SystemConstants.Cost.expeditionTicket = result.searchPT;
					SystemConstants.Cost.arenaTicket = result.arenaPT;
					SystemConstants.Cost.missionStamina = result.msnST;
					SystemConstants.Time.ticketRecharge = result.PTregen;
					SystemConstants.Time.staminaRecharge = result.STregen;
					SystemConstants.User.maxLevel = result.maxLevel;
					SystemConstants.ItemPrice.resurrection = result.cashRes;
					SystemConstants.ItemPrice.itemLevelReset = result.cashItemInit;
					SystemConstants.ItemPrice.evolutionUnlockDisabled = result.cashEvolInit;
					SystemConstants.ItemPrice.evolutionImmediate = result.cashEvolEnd;
					SystemConstants.ItemPrice.evolutionCaramelFriend = result.cashEvolHelp;
					SystemConstants.ItemPrice.townMigration = result.moon;
					SystemConstants.Time.arenaGlobalRankingRefreshDelay = result.rankRefresh;
					SystemConstants.Chance.evolutionFailBonus = result.evolFailBns;
					
					// Daily rewards are replaced only when the reply carries a non-empty list.
					if( !SystemUtil.StringIsNullOrEmpty( result.dailyRwd ) )
					{
						ParseDailyReward( result.dailyRwd );
					}
					
					if( Application.platform == RuntimePlatform.IPhonePlayer &&
					    result.commonFlag == 1 )
					{
						DebugUtil.Log("iAdBanner check");
						iOSClientCS.ShowAdBanner();
					}
				}
			}
			else
			{
				noticeType = MantenanceNoticeType.NetworkFail;
				error = true;
				
				DebugUtil.Warning("WWW error : "+urlAsk.error);
			}
		}
		
		// 스피너 중지
		SystemUtil.StopSpinner();
		
		if(error == false)
		{
			DebugUtil.Log("Initial connection success");

			s_initialConnectionComplete = true;
		}
		else
		{
			DebugUtil.Warning("Initial connection failed");
			
			StartCoroutine( ShowMaintenanceNotice(noticeType) );
		}
		
		// Runs after both success and failure, at most once per app run, and only for one service
		// type.
		if(s_webViewShown == false &&
		   serviceMgr.currentService == ServiceType.KakaoTalk )
		{
			SystemUtil.ShowWebView("http://203.0.113.10:50900/notice");
			s_webViewShown = true;
		}
		
		bool needToDownload = SystemManager.Instance.bundleLoadSystem.packageMode;
		
		if(needToDownload == true)
		{
			StartCoroutine( CheckPackageDownload() );
		}
		else
		{
			m_agreementPanel.ShowPanel();
		}
	}
	
	override protected void Finite()
	{
		DebugUtil.Log("LogoAndLoginSceneMain OnDestroy");
	}
	
	IEnumerator CheckPackageDownload()
	{
		// Waits one second, then lets the player choose between downloading and quitting if
		// bundles are missing.
		yield return new WaitForSeconds(1.0f);

		if(SystemManager.Instance.bundleLoadSystem.needDownload == true)
		{
			GlobalUIManager.instance.MessageBox.Popup(6007, MSG_BTN_STYLE.Yes_No, new MsgBtnCB[]{
				StartPackageDownload, OnQuitBtn});
		}
		else
		{
			StartLoadBundleProc();
		}
	}
		
	void StartPackageDownload()
	{
		SystemManager.Instance.bundleLoadSystem.CheckBundleDownLoad( EndDownloadBundle );
	}

	void EndDownloadBundle(WWW d)
	{
		StartLoadBundleProc();
	}
	
	void StartLoadBundleProc()
	{
		GlobalUIManager.instance.LoadingProgress.ShowPanel();
		
		// Once the bundle opens, LoadCommonCB reloads every XmlFilter under SystemManager and then
		// shows the agreement panel.
		SystemManager.Instance.bundleLoadSystem.OpenBundle( LoadCommonCB );
	}
	
	void LoadCommonCB(WWW d)
	{
		XmlFilter [] file = SystemManager.Instance.GetComponentsInChildren<XmlFilter>();
		
		foreach(XmlFilter xml in file){
			xml.Load();
		}
		
		EndLoadBundleProc();
	}
	
	void EndLoadBundleProc()
	{
		GlobalUIManager.instance.LoadingProgress.HidePanel();
		
		m_agreementPanel.ShowPanel();
	}

	/// <summary>
	/// Yields one frame, dismisses all panels and shows the notice. Its OK button is pointed by
	/// method name at OnQuitBtn, or at OnAppUpdateBtn for an old version.
	/// </summary>
	IEnumerator ShowMaintenanceNotice(MantenanceNoticeType msgType = MantenanceNoticeType.Normal)
	{
		yield return null;
		
		UIPanelManager.instance.DismissImmediate();
		m_maintenanceNoticePanel.BringIn();
		
		m_maintenanceNoticeOKBtn.scriptWithMethodToInvoke = this;
		m_maintenanceNoticeOKBtn.methodToInvoke = "OnQuitBtn";
		
		int msgCode;
		
		switch(msgType)
		{
			case MantenanceNoticeType.Normal:
			{
				msgCode = 0;
			} break;
		
			case MantenanceNoticeType.OldVersion:
			{
				msgCode = 8023;
				m_maintenanceNoticeOKBtn.methodToInvoke = "OnAppUpdateBtn";
			} break;
			
			default:
			{
				msgCode = 8022;
			} break;
		}
		
		// Normal maintenance keeps the panel's existing text; the other types replace it with a
		// row from the UI string table, which the wait in TryInitialConnection has already loaded.
		if(msgCode != 0)
		{
			ui_stringTbl strTbl = DefaultDBAccessor.Instance.UIStringTable;
			
			m_maintenanceString.Text = strTbl.GetPreloadedRow(msgCode).text;
		}		
	}
	
	void OnQuitBtn()
	{
		SystemUtil.QuitOrStopApp();
	}
	
	void OnAppUpdateBtn()
	{
		MessageController.ProcessForWrongVersion();
	}
	
	public struct serverStat
	{
		public bool available;
	}
	
	/// <summary>
	/// Filled from the decrypted config reply; TryInitialConnection copies most fields into
	/// SystemConstants.
	/// </summary>
	public struct urlAskPacket
	{
		public int checkRev;
		public int searchPT;
		public int arenaPT;
		public int msnST;
		public string url;
		public int PTregen;
		public int STregen;
		public int maxLevel;
		public int cashRes;
		public int cashItemInit;
		public int cashEvolInit;
		public int cashEvolEnd;
		public int cashEvolHelp;
		public int moon;
		public int rankRefresh;
		public int evolFailBns;
		public string dailyRwd;
		
		public int commonFlag;
	}
	
	public struct RecvDailyRwd
	{
		public string daily_id;
		public string need_day;
		public int leaf;
		public int ticket;
		public int caramel;
		public int arenaKey;
		public int code;
		public int pcs;
	}
	
	/// <summary>
	/// Each entry is keyed by need_day parsed as an int. For example, need_day "3" replaces reward
	/// slot 3 with icon name day3, and a non-numeric day throws FormatException. A nonzero code
	/// adds one item with quantity pcs; otherwise the item array is empty, not null.
	/// </summary>
	static void ParseDailyReward( string dailyRwd )
	{
		RecvDailyRwd[] parsedData = midetorJSON.MapToObject<RecvDailyRwd[]>( dailyRwd );
		
		foreach(RecvDailyRwd rcv in parsedData)
		{
			int index = int.Parse(rcv.need_day);
			
			DailyRewardData dailyReward = new DailyRewardData();
			
			dailyReward.iconNames = new string [] { "day" + index };
			dailyReward.caramel = rcv.caramel;
			dailyReward.leaf = rcv.leaf;
			dailyReward.ticket = rcv.ticket;
			dailyReward.arenaKey = rcv.arenaKey;
			
			if( rcv.code != 0 )
			{
				DailyRewardData.ItemQtyPair item = new DailyRewardData.ItemQtyPair();
				
				item.itemCode = rcv.code;
				item.quantity = rcv.pcs;
				
				dailyReward.items = new DailyRewardData.ItemQtyPair [] { item };
			}
			else
			{
				dailyReward.items = new DailyRewardData.ItemQtyPair [0];
			}
			
			SystemManager.Instance.dailyRewardList.ReplaceDailyRewardData(index, dailyReward);
		}
	}
}
