/*
 * Lets the player pick a partner before a mission starts. OnResponseFirendList records whether the
 * panel runs standalone and which mission code applies, then shows the panel and remembers the
 * previously active panel so it can be restored on close. InitList collects friends from
 * FriendsManager, optionally only those at an acceptable level, orders them with AlignRecentFriend
 * and puts placeholder entries with negative character indexes in front. OnSelectList sets the
 * start button, message, image and stamina cost for the chosen entry. StartMission maps
 * placeholder indexes to the values sent with DoRequestMissionStart. In tutorial mode, chunk IDs
 * and tutorial notifications drive arrows, input blocking and state changes instead of the
 * buttons.
 */
using UnityEngine;
using System.Collections.Generic;


public class FriendMissionSelectListController : BaseFriendListPanel 
{
	#region exposed to editor
	[SerializeField]
	MissionListPanelController	m_missionListCtrler = null;
	
	[SerializeField]
	UIButton	m_startButton = null;
	
	[SerializeField]
	UIStateToggleBtn	m_missionCost;
	
	[SerializeField]
	SpriteText	m_selectMessage;
	
	[SerializeField]
	PortraitLoader	m_selectImage;
	
	[SerializeField]
	MissionListBackPanel	m_backPanel;

	[SerializeField]
	UIStateToggleBtn	m_levelCheckBox;
	#endregion
	
	
	/// <summary>
	/// The recommended and uber recommended entries share the same image path.
	/// </summary>
	string	m_randomFriendImagePath		= "Textures/UI/IMG/Mission/friendselect_random";
	string	m_rcmdFriendImagePath		= "Textures/UI/IMG/Mission/friendselect_recommend";
	string	m_uberRcmdFrndImagePath	= "Textures/UI/IMG/Mission/friendselect_recommend";


	/// <summary>
	/// When true, the main camera is disabled after the transition and re-enabled on close. When
	/// false, the back panel is hidden instead and shown again on close.
	/// </summary>
	bool	m_standAlone	= false;
	bool	m_filterAcceptableLv	= false;

	int m_missionCode = -1;
	

	/// <summary>
	/// Falls back to searching two levels up the hierarchy when the editor reference is empty, and
	/// caches the result.
	/// </summary>
	MissionListPanelController missionListCtrler
	{
		get
		{
			if(m_missionListCtrler == null)
				m_missionListCtrler = transform.parent.parent.GetComponentInChildren<MissionListPanelController>();
			
			return m_missionListCtrler;
		}
	}

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_selectMessage.Text = string.Empty;
		
		// For German only, the parent's Description child is moved 35 units to the left.
		if(SystemManager.Instance.multiLanguage.currentLanguage == LOCALIZATION_CLIENT_TYPE.German)
		{
			// 캡쳐보니 팝업창 가운데에 텍스트가 출력됨
			Vector3 pos = transform.parent.FindChild("Description").localPosition;
			pos.x -= 35.0f;
			transform.parent.FindChild("Description").localPosition = pos;
		}
	}

	public void OnResponseFirendList ( bool standalone , int missionCode = -1 )
	{
		m_standAlone = standalone;
		m_missionCode = missionCode;
		
		// The query state is held only while ResponseFirendList runs, which ends it synchronously.
		BeginQueryState(true);
		ResponseFirendList();
	}


	void ResponseFirendList()
	{
		Activate();

		if(!m_standAlone)
		{
			m_backPanel.Hide();
		}
		else
			DisableMainCameraAfterTransition();

		EnableFriendView();
		InitList();
		

		EndQueryState();

		// The panel that was active before is saved here so OnCloseBtn can put it back.
		m_oldActivePanel = gameUIManager.activePanel;
		gameUIManager.activePanel = this;
		UIPanelManager.instance.BringIn(m_mainPanel.transform.parent.name);
	}
	
	private MonoBehaviour m_oldActivePanel;

	void InitList()
	{
		LinkedList<FriendIdPair> cIdxList = new LinkedList<FriendIdPair>();
		
		SystemManager sysMgr = SystemManager.Instance;
		UserInfoSystem userInfoSys = sysMgr.userInfo;
		
		FriendsManager fManager = userInfoSys.charInfoSystem.friendsManager;
		
		fManager.LoopReady();
		Friend f;
		int cIdx = -1;
		while(fManager.GetNextData(out cIdx, out f))
		{
			// With the level filter off every friend is listed; with it on only friends whose
			// acceptableLevelToPlayWith is true are listed.
			if(m_filterAcceptableLv == false || f.acceptableLevelToPlayWith)
				cIdxList.AddLast(new FriendIdPair(cIdx, f));
		}

		cIdxList = AlignRecentFriend(cIdxList);
		
		// The -1 placeholder is always placed first. At user level 20 or below, -2 and then -3 are
		// each inserted right after the first node, which gives the order -1, -3, -2, followed by
		// real friends.
		Friend dummyFriend = new Friend();
		dummyFriend.m_cIdx = -1;
		cIdxList.AddFirst(new FriendIdPair(-1, dummyFriend));
		
		if(userInfoSys.user.Level <= 20)
		{
			// 레벨 20 이하만 보이는 가상 CIDX. 지원,치료 가상 유저.
			Friend fakeFriend1 = new Friend();
			fakeFriend1.m_cIdx = -2;

			cIdxList.AddAfter (cIdxList.First, new FriendIdPair(-2, fakeFriend1));
			
			Friend fakeFriend2 = new Friend();
			fakeFriend2.m_cIdx = -3;
			
			cIdxList.AddAfter (cIdxList.First, new FriendIdPair(-3, fakeFriend2));
		}

		if(cIdxList.Count > 0)
		{
			RefreshList(cIdxList);
		}
		else
		{
			// 튜토리얼 진입시에는 카카오친구가 하나도 없을거. UI를 비활성화 시켜둔다
			SetStartButtonEnabled(false);
		}
	}
	
	void SetStartButtonEnabled ( bool value )
	{
		m_startButton.controlIsEnabled = value;
	}
	
	void ShowSelectImage ( string imgPath )
	{
		m_selectImage.LoadFromResources(imgPath);
		m_selectImage.gameObject.layer = 11;
	}
	
	void HideSelectImage ()
	{
		m_selectImage.gameObject.layer = 31;
	}
	
    protected override void OnSelectList ()
	{
		base.OnSelectList();

		HideSelectImage();
		
		ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;
		
		// The cost defaults to missionStamina and changes only for recommended entries;
		// boosterCount stays 0 and is passed as the toggle state.
		int missionCost		= SystemConstants.Cost.missionStamina;
		int boosterCount		= 0;

		if(SelectedListItem != null)
		{
			FriendListItem selectedFriendListItem = SelectedListItem.gameObject.GetComponent<FriendListItem>();
			// Start is enabled only when the item reports IsPlayableNow. The status then picks the
			// message, the image and, for recommended kinds, the stamina cost.
			SetStartButtonEnabled(selectedFriendListItem.IsPlayableNow);
			
			switch(selectedFriendListItem.PlayStatus)
			{
				case FriendListItem.Status.LevelNotAcceptable:
					m_selectMessage.Text	= uiStrTbl.GetPreloadedRow(3201).text;
					break;
				case FriendListItem.Status.PlayCooltime:
					m_selectMessage.Text	= uiStrTbl.GetPreloadedRow(3202).text;
					break;
				case FriendListItem.Status.ReadyToGo_RandomFriend:
					m_selectMessage.Text	= uiStrTbl.GetPreloadedRow(3204).text;
					ShowSelectImage(m_randomFriendImagePath);
					break;
				case FriendListItem.Status.ReadyToGo_RecommendedFriend:
					m_selectMessage.Text	= uiStrTbl.GetPreloadedRow(3205).text;
					missionCost				= SystemConstants.Cost.rcmdFriendStamina;
					ShowSelectImage(m_rcmdFriendImagePath);
					break;
				case FriendListItem.Status.ReadyToGo_UberRcmdFriend:
					m_selectMessage.Text	= uiStrTbl.GetPreloadedRow(3210).text;
					missionCost				= SystemConstants.Cost.uberRcmdFriendStamina;
					ShowSelectImage(m_uberRcmdFrndImagePath);
					break;
				default:
					m_selectMessage.Text	= string.Empty;
					break;
			}
		}
		else
		{
			SetStartButtonEnabled(false);
		}

		// The cost label shows an x before the number, for example x5.
		m_missionCost.Text = "x" + missionCost;
		m_missionCost.SetToggleState(boosterCount);

		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		// In tutorial mode, selecting in the listed FriendList chunks advances the tutorial right
		// away. The Pre chunks advance only on the next panel transition, through
		// OnTutorialPopupTransition.
		if(tutorialManager.InTutorialMode)
		{
			// 튜토리얼에서도 프렌드리스트 화면에 대해서는 OnSelectList()으로 들어오기 때문에, 분기 처리 필요
			switch(tutorialManager.UserDefinedChunkID)
			{
				case "2-FriendList":
				case "4-FriendList":
				case "6-FriendList":
					// 디폴트로 팔로잉 버튼에 화살표 표시됨. 화살표 나가고 나서 넘어가기
					DebugUtil.Warning(tutorialManager.UserDefinedChunkID);
					tutorialManager.NextState();
					break;
				case "4-FriendList-Pre":
				case "6-FriendList-Pre":
					m_mainPanel.AddTempTransitionDelegate(OnTutorialPopupTransition);
					break;
			}
		}
	}
	
	void OnTutorialPopupTransition(UIPanelBase panel, EZTransition transition)
	{
		SystemManager.Instance.tutorialManager.NextState();
	}
	
	/// <summary>
	/// On entering a state, FriendList chunks point an arrow at the list's Radio child, and start
	/// chunks block input everywhere except the start button. When major state 202, 401 or 601 is
	/// committed, the mission starts.
	/// </summary>
	public override void OnTutorialNotify( TutorialNotifyInfo info )
	{
		TutorialInputBlockController blkCtrller = GlobalUIManager.instance.TutorialInputBlocker;
		
		switch(info.Type)
		{
			case TutorialNotifyInfoType.OnInState:
				switch(info.UserDefinedChunkID)
				{
					case "2-FriendList":
					case "4-FriendList":
					case "6-FriendList":
						ShowArrowOnFriendList();
						break;

					case "2-FriendStart":
					case "4-MissionStart":
					case "6-MissionStart":
						blkCtrller.BlockAllOtherArea(m_startButton, InputBlockerArrowDirection.Down);
						break;
				}
				break;
			case TutorialNotifyInfoType.StateCommitted:
				switch(info.MajorState)
				{
					case 202:
					case 401:
					case 601:
						DebugUtil.Warning("state committed notify");
						StartMission();
						break;
				}
				break;
		}
	}
	
	void ShowArrowOnFriendList()
	{
		TutorialInputBlockController blkCtrller = GlobalUIManager.instance.TutorialInputBlocker;
		
		blkCtrller.BlockAllOtherArea(((IUIObject)m_listSelect).transform.Find("Radio").gameObject, InputBlockerArrowDirection.Down);
	}


	/// <summary>
	/// In tutorial mode the close button does nothing.
	/// </summary>
	void OnCloseBtn()
	{
			bool isTutorialStep = false;
			TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
			if(tutorialManager.InTutorialMode)
			{
				isTutorialStep = true;
			}
			
			if(!isTutorialStep)
			{
				DisableFriendView();
				
				if(!m_standAlone)
				{
					m_backPanel.Show();
				}
				else
				{
					EnableMainCamera();
				}

				// Restores the panel saved in ResponseFirendList and drops the reference.
				gameUIManager.activePanel = m_oldActivePanel;
				m_oldActivePanel = null;

				DeactivateAfterTransition();

				UIPanelManager.instance.MoveBack();
				
			}
	}

	/// <summary>
	/// Flips the level filter and rebuilds the whole list, placeholders included.
	/// </summary>
	void OnCheckFriendLevelFilter()
	{
		m_filterAcceptableLv = !m_filterAcceptableLv;
		
		InitList();
	}
	
	/// <summary>
	/// In tutorial mode the start button only advances the tutorial; the mission is then started
	/// from OnTutorialNotify when a matching state is committed.
	/// </summary>
	void OnStartBtn()
	{
			bool		isTutorialStep = false;
			TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
			if(tutorialManager.InTutorialMode)
			{
				isTutorialStep = true;
				
				switch(tutorialManager.UserDefinedChunkID)
				{
					case "2-FriendStart":
					case "4-MissionStart":
					case "6-MissionStart":
					case "7-MissionStart":
						DebugUtil.Warning("Tutorial start");
						tutorialManager.NextState();
						break;
					default:
						DebugUtil.Warning("Tutorial start - UserDefined : " + tutorialManager.UserDefinedChunkID);
						break;
				}
			}
		
			if(!isTutorialStep)
				StartMission();
	}

	/// <summary>
	/// Any index below 1 marks the choice as random in FriendsManager. Placeholders are shifted up
	/// by one before sending: -1 sends 0, -2 sends -1 and -3 sends -2. Real indexes are passed
	/// unchanged.
	/// </summary>
	void StartMission()
	{
		FriendsManager fm = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
		int selectedCIdx = SelectedCIdx;
		
		// 현재 프레즌티드 패널인 경우에는 자신을 제외한 유저들의 cidx가 넘어오게 되어있음
		// random 1 / additional 2 / uber additional 3 이 넘어옴. 여기서 넘어오는 cidx는 mission 1 / helper 2 / utilhelper들(현재는 노말 1밖에없음) 이라고 가정됨
		fm.IsSelectFriendRandom = (selectedCIdx < 1);
		
		// WorldHelper : tutorial이 끝나고 나서야 친구가 -1 ~ -3 인 상태를 만나게 된다.
		int cidxToSetMission;
		switch(selectedCIdx)
		{
			case -1:
				// random
				cidxToSetMission = 0;
				break;
			case -2:
				// rcmd friend
				cidxToSetMission = -1;
				break;
			case -3:
				// uber rcmd friend
				cidxToSetMission = -2;
				break;
			default:
				cidxToSetMission = selectedCIdx;
				break;
		}
		missionListCtrler.DoRequestMissionStart(cidxToSetMission, m_missionCode);
	}
}
