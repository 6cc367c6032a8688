/*
 * Drives the character selection screen. Start either requests the character list from the server
 * or rebuilds the list from cached user data. It then waits a few frames and shows the daily
 * reward popup or the panel itself. Selecting a list item shows the character's model, or opens a
 * creation panel when the trailing create item is picked. Joining, deleting, tutorial skipping and
 * logout each send a network request that shows the global spinner, and each finishes in a receive
 * callback. The selected list item carries the character index, and these flows read it at send
 * time.
 */
using UnityEngine;
using midetorJson;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class CharSelectPanel : MonoBehaviour
{
	[SerializeField]
	UIScrollList m_list;

	[SerializeField]
	string m_listItemPath;
	
	[SerializeField]
	string m_listItemLastPath;

	[SerializeField]
	UIStateToggleBtn m_SelectedCharName;

	[SerializeField]
	string[] m_charModel_Paths = null;
	
	[SerializeField]
	Transform m_selectPos = null;

	[SerializeField]
	Transform m_selectCamPos = null;
	
	[SerializeField]
	UIButton m_joinBtn;

	[SerializeField]
	UIButton m_deleteBtn;

	[SerializeField]
	DailyEventController m_dailyEvent = null;
	
	[SerializeField]
	UIButton m_backBtn_Guest;

	[SerializeField]
	SNSButtonSelector m_backBtn_Kakao;

	[SerializeField]
	CharDeleteConfirmPanelCtrler m_deleteConfirmCtrler;

	[SerializeField]
	NameInputPanelCtrler m_nameInputCtrler;
	[SerializeField]
	CharCreateController m_charCreateCtrler;
	
	/// <summary>
	/// Holds the last real character item that was selected, so it can be restored when the create
	/// item is tapped. It is cleared when the list holds only the create item.
	/// </summary>
	IUIListObject m_SelectItem = null;
	GameObject m_loadedChar = null;
	/// <summary>
	/// Set by the tutorial skip popup callbacks and by SelectCharFromList, and read later by
	/// GotoNextScene and OnReceiveTownJoin.
	/// </summary>
	bool m_skipTutorial;
	bool m_forceTutorial;

	public delegate void AfterLoadCB();
	/// <summary>
	/// Stored only when a list request is actually sent, and run once after a successful reply.
	/// </summary>
	AfterLoadCB m_afterCharListLoadCB = null;

	/// <summary>
	/// Rebuilt on every RefreshList, so CharAlreadyCreated reflects the jobs of the characters
	/// currently listed.
	/// </summary>
	HashSet<PC_JOB> m_jobAlreadyHave = new HashSet<PC_JOB>();

	/// <summary>
	/// When autoCharListReq is cleared, a previous successful reply has already filled the user
	/// data, so the list is rebuilt locally without a request.
	/// </summary>
	void Start()
	{
		SystemManager sm = SystemManager.Instance;
		UserInfoSystem userInfo = sm.userInfo;

		// CharList Request
		if (userInfo.autoCharListReq)
		{
			DoRequestCharList();
		}
		else
		{
			RefreshList();
		}
		
		
		SocialNetworkSystem socialNetworkSystem = sm.socialNetworkSystem;
		bool isGuestLogin = (userInfo.userLoginType == UserLoginType.Guest);
		
		//	Back버튼 처리
		if(!isGuestLogin) {
			// Non-guest logins reset the friend update list and start the friend fetch, which runs
			// on mobile platforms only. Guest logins hide the SNS back button instead of the guest
			// one.
			socialNetworkSystem.ResetFriendsUpdateList();
			callFaceBookFriends ();

			m_backBtn_Guest.gameObject.SetActive(false);
		}else {
			m_backBtn_Kakao.gameObject.SetActive(false);
		}
		
		StartCoroutine(LateStart());
	}
	
	/// <summary>
	/// Waits five frames before showing anything. The daily reward flag is cleared before the
	/// popup, so it shows once; that flow later brings in CharSelectPanel from
	/// DailyEventRewardController.OnOKBtn.
	/// </summary>
	IEnumerator LateStart()
	{
		const int frameWillPass = 5;
		for (int i = 0; i < frameWillPass; i++)
		{
			yield return null;
		}
		
		UserInfoSystem uInfo = SystemManager.Instance.userInfo;
		if (uInfo.dailyRewardCheck)
		{
			uInfo.dailyRewardCheck = false;
			m_dailyEvent.Popup(uInfo.dailyRewardDay);
		}
		else
		{
			UIPanelManager.instance.BringIn("CharSelectPanel");
		}
	}

	/// <summary>
	/// If the CharList packet is not ready, nothing is sent and the callback is dropped.
	/// </summary>
	public void DoRequestCharList(AfterLoadCB callback = null)
	{
		PacketDef pd;
		bool isReady = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.CharList, out pd);
		if (isReady)
		{
			m_afterCharListLoadCB = callback;
			StartSpinner();
			
			CharListSR sr = pd as CharListSR;
			sr.RequestCharList(OnReceiveCharList);
		}
	}

	/// <summary>
	/// On success it replaces all cached character and equipment data, then rebuilds the list. On
	/// failure it shows the global error popup and keeps the old cache.
	/// </summary>
	void OnReceiveCharList(object recvData, int resultCode)
	{
		StopSpinner();
		if (resultCode == 0)
		{
			UserInfoSystem uis = SystemManager.Instance.userInfo;
			CharListData charData = (CharListData)recvData;
			uis.ClearCharData();
			uis.ClearEquipDataAll();
			
			RecvLoginData[] recvCharData = charData.data;
			for (int i = 0, iend = recvCharData.Length ; i < iend ; ++i)
			{
				uis.InsertCharData(recvCharData[i]);
			}

			RecvEquip[] equips = charData.equips;
			for (int i = 0, iend = equips.Length ; i < iend ; ++i)
			{
				uis.InsertEquipData(equips[i]);
			}
			
			// Clearing this flag makes the next Start rebuild from the cache instead of requesting
			// again.
			uis.autoCharListReq = false;
			RefreshList();
			
			if (m_afterCharListLoadCB != null)
			{
				// The field is cleared after the call, so a later request without a callback does
				// not run it again.
				m_afterCharListLoadCB();
				m_afterCharListLoadCB = null;
			}
		}
		else
		{
			var msgBox = GlobalUIManager.instance.MessageBox;
			msgBox.PopupGlobalError(resultCode);
		}
	}

	/// <summary>
	/// Builds one item per cached character, then appends a create item whose m_cIdx is -1. After
	/// the loop listIndex equals the character count, so the create item always sits at that index.
	/// </summary>
	public void RefreshList()
	{
		m_list.ClearList(true);
		m_jobAlreadyHave.Clear();

		GameObject itemObj = null;
		GameObject lastItemObj = null;

		var blSys = SystemManager.Instance.bundleLoadSystem;
		itemObj = FileSystemUtil.Load(m_listItemPath) as GameObject;
		lastItemObj = FileSystemUtil.Load(m_listItemLastPath) as GameObject;

		UserInfoSystem info = SystemManager.Instance.userInfo;

		UIListItemContainer lc = null;
		CharSelectItemData newData = null;

		int cIdx;
		ClientLoginCharData charData;
		const int SubIndex = 0;
		int listIndex = SubIndex;
		
		info.CharaterDictLoopReady();
		while (info.GetNextCharData(out cIdx, out charData))
		{
			newData = new CharSelectItemData();
			newData.m_cIdx = cIdx;
			// The list position is stored on the item and saved as "recentchar" when joining, so
			// PickLastPlayedChar can restore it.
			newData.m_listIndex = listIndex++;

			lc = m_list.CreateItem(itemObj, charData.nick) as UIListItemContainer;
			lc.spriteText.ReduceText(lc.spriteText.PixelSize.x, 14f);
			lc.m_useSelect = true;
			lc.Data = newData;
			lc.name = charData.nick;
			
			SetListItemData(lc, charData);
			m_jobAlreadyHave.Add(charData.job);
		}

		newData = new CharSelectItemData();
		newData.m_cIdx = -1;
		newData.m_listIndex = listIndex;

		lc = m_list.CreateItem(lastItemObj) as UIListItemContainer;
		lc.m_useSelect = true;
		lc.Data = newData;
		// Toggle state 0 on the job mark is used for the create item, while character items use
		// their job value.
		lc.GetComponent<CharSelectListItem>().JobMark.SetToggleState(0);

		// listIndex now equals the number of characters, because it started at zero.
		PickLastPlayedChar(charCount : listIndex);
		
		itemObj = null;
		lastItemObj = null;
	}
	
	/// <summary>
	/// Restores the saved list position. For 3 characters, items 0 to 2 are characters and item 3
	/// is the create item. A saved 3 becomes 2, so the create item is not picked. A saved 5, or the
	/// default -1, becomes 0.
	/// </summary>
	void PickLastPlayedChar(int charCount)
	{
		const int NoCharIndex = -1;
		const int LastItemOverlapAdjustment = 1;
		const int FirstItemIndex = 0;
		
		var recentcharIndex = PlistReadWriter.GetDecodeInt("recentchar", NoCharIndex);
		if(recentcharIndex == charCount)
		{
			recentcharIndex -= LastItemOverlapAdjustment;
		}
		else if(recentcharIndex > charCount || recentcharIndex < FirstItemIndex)
		{
			recentcharIndex = FirstItemIndex;
		}
		
		bool enableJoinButton;
		TagLayerID selectedCharNameLayerID;
		
		// With no characters, the model is removed, the join and delete buttons are disabled, and
		// the name label moves to the invisible layer.
		if(charCount > 0)
		{
			m_list.SetSelectedItem(recentcharIndex);
			OnSelectList();
			SetCameraToCharSelect();
			selectedCharNameLayerID = TagLayerID.UI;
			enableJoinButton = true;
		}
		else
		{
			ClearCharacterModel();
			selectedCharNameLayerID = TagLayerID.Invisible;
			enableJoinButton = false;
		}
		
		m_joinBtn.controlIsEnabled = enableJoinButton;
		m_deleteBtn.controlIsEnabled = enableJoinButton;
		m_SelectedCharName.SetLayerRecursively (selectedCharNameLayerID);
	}

	/// <summary>
	/// Handles a tap on a list item. Tapping the already selected item only resets its check state.
	/// </summary>
	public void OnSelectList()
	{
		UIListItemContainer listItem = m_list.SelectedItem as UIListItemContainer;
		if (listItem == null)
		{
			return;
		}
		
		CharSelectListItem cslItem = listItem.GetComponent<CharSelectListItem>();

		if (listItem == m_SelectItem)
		{
			cslItem.check.SetState(0);
			return;
		}

		// Only the create item is left, so there is no previous character to restore.
		if (m_list.Count == 1)
		{
			m_SelectItem = null;
		}
		
		UserInfoSystem info = SystemManager.Instance.userInfo;
		CharSelectItemData data = listItem.Data as CharSelectItemData;

		CharSelectListItem cslPrevItem = null;
		if (m_SelectItem != null)
		{
			 cslPrevItem = (m_SelectItem as UIListItemContainer).GetComponent<CharSelectListItem>();
		}

		// The create item is never kept selected. The previous character item gets its selection
		// back, so join and delete still act on a character.
		if (data.m_cIdx == -1)
		{
			listItem.selected = false;

			if (m_SelectItem != null)
			{
				cslItem.check.SetState(1);
				cslPrevItem.check.SetState(0);

				m_list.SelectedItem = m_SelectItem;
				m_list.SelectedItem.selected = true;
			}

            // Accounts without a name go to name input first and skip the tutorial prompt.
            // Otherwise the create panel opens and the prompt is enabled for the next join.
            if (info.needAccountName)
            {
                m_nameInputCtrler.Reset();
				UIPanelManager.instance.BringIn("CharCreateNameInputPanel");

                info.needToCheckTutorialSkip = false;
            }
            else
            {
                m_charCreateCtrler.Reset();
                m_charCreateCtrler.SetJobListItemEnabled();
                UIPanelManager.instance.BringIn("CharCreatePanel");

                info.needToCheckTutorialSkip = true;
            }
		}
		else
		{
			// The previous item's check goes to state 1 and the new item's to 0, so only the
			// current character shows as selected.
			if (m_SelectItem != null)
			{
				cslPrevItem.check.SetState(1);
			}

			cslItem.check.SetState(0);
			m_SelectItem = m_list.SelectedItem;

			ClientLoginCharData charData;
			info.GetCharData(data.m_cIdx, out charData);

			m_SelectedCharName.Text = charData.nick;

			int width = (int)m_SelectedCharName.spriteText.PixelSize.x;
			m_SelectedCharName.spriteText.ReduceText(width, 12f);
			LoadCharacterModel(charData);
		}
	}

	void SetListItemData(UIListItemContainer lc, RecvLoginData data)
	{
		SetListItemData(lc, data.level, data.job);
	}

	void SetListItemData(UIListItemContainer lc, ClientLoginCharData data)
	{
		SetListItemData(lc, data.level, data.job);
	}

	/// <summary>
	/// A list item without a CharSelectListItem is logged and left unfilled.
	/// </summary>
	void SetListItemData(UIListItemContainer lc, int level, PC_JOB job)
	{
		CharSelectListItem cslItem = lc.GetComponent<CharSelectListItem>();

		if (cslItem == null)
		{
			DebugUtil.Log("CharSelectPanel:SetListItemData charSelectInfo can't find");
			return;
		}

		cslItem.LvText.Text = "LV." + level;
		cslItem.JobMark.SetToggleState((int)job);
	}

	/// <summary>
	/// The click is ignored unless the login is a guest login or the SNS friend update is ready,
	/// because non-guest joins send that update.
	/// </summary>
	public void OnSelectBtn()
	{
		
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		SocialNetworkSystem socialNetworkSystem = SystemManager.Instance.socialNetworkSystem;
		bool isGuestLogin = (userInfo.userLoginType == UserLoginType.Guest);
		bool SNSFrndListReady = socialNetworkSystem.updateSNSFrndIsReady;
		if (isGuestLogin || SNSFrndListReady)
		{
			DebugUtil.Log("OnSelectBtn");
			SelectCharFromList();
		}
		

	}

	public void SelectCharFromList(bool forceTutorial = false)
	{
		// The join button stays disabled until OnReceiveTownJoin turns it back on.
		m_joinBtn.controlIsEnabled = false;
		CharSelectItemData data = ((UIListItemContainer)m_list.SelectedItem).Data as CharSelectItemData;
		m_forceTutorial = forceTutorial;
		SelectChar(data.m_cIdx);
	}

	/// <summary>
	/// Fills the user info for the chosen character, then sends the join. The sent index is read
	/// again from the selected list item.
	/// </summary>
	public void SelectChar(int cIdx)
	{
		UserInfoSystem info = SystemManager.Instance.userInfo;
		ClientLoginCharData selectedChar;
		info.GetCharData(cIdx, out selectedChar);

		// Set game specific userInfo
		info.cIdx = cIdx;
		info.m_seletedJob = selectedChar.job;
		info.needToCheckFriendExp = true;
		info.showArenaListOnStartup = true;

		DoRequestTownJoin();
	}

	void DoRequestTownJoin()
	{
		SystemManager sm = SystemManager.Instance;
		PacketDef pd;
		bool ready = sm.networkSRMgr.GetPacket(Packet_id.TownJoin, out pd);
		if (ready)
		{
			StartSpinner();
			UserInfoSystem uInfo = sm.userInfo;
			// Uses the selected list item rather than the SelectChar argument, and saves its list
			// position for the next PickLastPlayedChar.
			CharSelectItemData inCharData = ((UIListItemContainer)m_list.SelectedItem).Data as CharSelectItemData;
			uInfo.cIdx = inCharData.m_cIdx;
			PlistReadWriter.SetEncodeInt("recentchar", inCharData.m_listIndex);

			ReqTownJoinInfoData reqData;
			// Only Kakao logins send the friend update list as JSON. Other login types send an
			// empty string.
			if (uInfo.userLoginType == UserLoginType.Kakao)
			{
				reqData.updateFrnd =
				pd.MappingToJson(sm.socialNetworkSystem.updateSNSFrnd);
			}
			else
			{
				reqData.updateFrnd = string.Empty;
			}

			TownJoinSR tjSR = (TownJoinSR)pd;
			tjSR.RequestTownJoin(OnReceiveTownJoin, uInfo.cIdx, reqData);
		}
	}

	//접속정보 리턴 받았다.
	public void OnReceiveTownJoin(object recvData, int resultCode)
	{
		// Re-enables the join button whatever the result. On success it caches the joined
		// character's items, equipment slots, skills and tutorial status from the nested JSON
		// fields.
		StopSpinner();
		MessageController ctrler = GlobalUIManager.instance.MessageBox;
		m_joinBtn.controlIsEnabled = true;

		RecvTownJoinInfoData[] rjInfo = (RecvTownJoinInfoData[])recvData;
		RecvTownJoinInfoData data = rjInfo[0];

		if (resultCode != 0)
		{
			DebugUtil.Warning("CharSelectPanel:OnReceiveTownJoin error code : " + resultCode);
			ctrler.PopupGlobalError(resultCode);
		}
		else
		{
			SystemManager sm = SystemManager.Instance;
			UserInfoSystem uis = SystemManager.Instance.userInfo;
			
			uis.selectedChar = data;
			// The items field is parsed as an array and only its first inventory list is used.
			ReceiveInvenList invenList = midetorJSON.MapToObject<ReceiveInvenList[]>(data.items)[0];
			ServerItemData[] equipItems = midetorJSON.MapToObject<ServerItemData[]>(invenList.slots);
			uis.selected_equipItems = equipItems;
			
			RecvSkillInfoData[] skillInfoData = midetorJSON.MapToObject<RecvSkillInfoData[]>(data.skills);
			
			CharInfoSystem charInfoSystem = uis.charInfoSystem;
			charInfoSystem.skillInfoSystem.OnSkillDataReceive(skillInfoData);

            // The tutorial manager is reset before the server tutorial state is applied.
            SystemManager.Instance.tutorialManager.Reset();
			ReqTutorialStatus tutorialData = midetorJSON.MapToObject<ReqTutorialStatus>(uis.selectedChar.status);
			uis.tutorialStateFromServer = tutorialData.tut;
			uis.tutorialDiedOnce_Raw = tutorialData.die;

			// A forced tutorial goes straight on. A first-time state (tut 0) with the skip check
			// enabled asks with message 6004. Any other state except 1006 asks with message 8006
			// and shows a close button. A state of 1006 goes straight on.
			bool moveToNextScene = false;
			if (m_forceTutorial)
			{
				moveToNextScene = true;
			}
			else if (uis.needToCheckTutorialSkip && tutorialData.tut == 0)
			{
				ctrler.Popup(6004, MSG_BTN_STYLE.Start_Skip,
				             new MsgBtnCB(CancelTutorialSkip), new MsgBtnCB(ConfirmTutorialSkip));
			}
			else if (tutorialData.tut != 1006)
			{
				ctrler.Popup(8006, MSG_BTN_STYLE.Start_Skip,
				             new MsgBtnCB(CancelTutorialSkip), new MsgBtnCB(ConfirmTutorialSkip));
				ctrler.EnableCloseBtn(true);
			}
			else
			{
				moveToNextScene = true;
			}

			if (moveToNextScene)
			{
				GotoNextScene();
			}
		}
	}

	/// <summary>
	/// Sets the skip flag before sending, then writes tut 1006 and die 1 to the server. The scene
	/// changes only after the reply.
	/// </summary>
	void ConfirmTutorialSkip()
	{
		m_skipTutorial = true;

		PacketDef pd;
		bool ready = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.TutorialStatus, out pd);
		if (ready)
		{
			StartSpinner();

			ReqTutorialStatus reqData;
			reqData.die = 1;
			reqData.tut = 1006;
			
			TutorialStatusSR tutSR = (TutorialStatusSR)pd;
			tutSR.RequestTutorialStatus(ReceiveTutorialSkip, reqData);
		}
	}

	/// <summary>
	/// On success the local state is set to 1006, so GotoNextScene picks the loading scene. On
	/// failure the error popup is shown and the scene does not change.
	/// </summary>
	void ReceiveTutorialSkip(object recvData, int resultCode)
	{
		StopSpinner();
		if (resultCode == 0)
		{
			SystemManager.Instance.userInfo.tutorialStateFromServer = 1006;
			GotoNextScene();
		}
		else
		{
			DebugUtil.Warning("Tutorial skip failed - resultCode : " + resultCode);
			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
		}
	}

	/// <summary>
	/// Declining the skip keeps the server state. A state of 0 then leads to the tutorial scene,
	/// and any other state leads to loading.
	/// </summary>
	void CancelTutorialSkip()
	{
		m_skipTutorial = false;
		GotoNextScene();
	}

	void GotoNextScene()
	{
		SystemUtil.SendFunnelCode(4);
		
		SystemUtil.CloseBanner();
		SystemManager sm = SystemManager.Instance;
		UserInfoSystem uInfo = sm.userInfo;
		GlobalUIManager globalUIManager = GlobalUIManager.instance;
		SceneController spinInst = SceneController.Instance;

		const string TutorialSceneName = "Jalvizo_chapter4_tutorial";
		SCENE_ID nextSceneID;
		// Example: tut 0 with no skip sets the tutorial scene name, clears the chosen friend, and
		// enters through the Mission scene. A skipped or nonzero state goes to Loading.
		if (uInfo.tutorialStateFromServer == 0 && !m_skipTutorial)
		{
			uInfo.charInfoSystem.friendsManager.ClearSelectedFriend();

			spinInst.nextSceneName = TutorialSceneName;
			spinInst.m_select_mCode = 0;

			sm.localUserInfo.SetTutorialChapter();

			nextSceneID = SCENE_ID.Mission;
		}
		else
		{
			nextSceneID = SCENE_ID.Loading;
		}

		// The spinner runs without a timeout because the scene change replaces this screen.
		globalUIManager.SpinnerPanel.StartSpinner(useTimeout: false);
		spinInst.GotoScene(nextSceneID);
	}

	/// <summary>
	/// With an SNS token, the logout completion callback leads to OnLogOutCompleat. Without one,
	/// that method runs directly.
	/// </summary>
	public void OnBackBtn()
	{
		SocialNetworkSystem sns = SystemManager.Instance.socialNetworkSystem;
		var method = sns.snsManager;
		if (method.hasToken)
		{
			sns.m_CompleatLogOutCB = OnLogOutCompleat;
			method.LogOut();
		}
		else
		{
			OnLogOutCompleat();
		}
	}

	/// <summary>
	/// Clears agreement acceptance and all cached character and equipment data before returning to
	/// the logo and login scene.
	/// </summary>
	public void OnLogOutCompleat()
	{
		AgreementPanelController.Accepted = false;
		SystemManager sm = SystemManager.Instance;
		UserInfoSystem uiSys = sm.userInfo;
		uiSys.ClearEquipDataAll();
		uiSys.ClearCharData();


		var globalUIManager = GlobalUIManager.instance;
		globalUIManager.SpinnerPanel.StartSpinner(useTimeout: false);
		{
			// In package mode the bundle system is also moved back to login before the scene
			// change.
			if (sm.bundleLoadSystem.packageMode)
			{
				sm.bundleLoadSystem.MoveToLogin();
			}

			SceneController.Instance.GotoScene(SCENE_ID.LogoAndLogin);
		}
	}

	/// <summary>
	/// The delete button stays disabled through two confirmations. A cancel at either step
	/// re-enables it.
	/// </summary>
	public void OnDeleteBtn()
	{
		m_deleteBtn.controlIsEnabled = false;
		GlobalUIManager.instance.MessageBox.Popup(
			6003, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB(confirmCharDel), new MsgBtnCB(cancelCharDel));
	}

	void confirmCharDel()
	{
		m_deleteConfirmCtrler.Popup(requestCharDel, cancelCharDel);
	}

	void cancelCharDel()
	{
		m_deleteBtn.controlIsEnabled = true;
	}

	/// <summary>
	/// Deletes the character of the currently selected list item. If the packet is not ready,
	/// nothing is sent.
	/// </summary>
	void requestCharDel()
	{
		PacketDef pd = null;
		bool ready = SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.CharDelete, out pd);
		if (ready)
		{
			StartSpinner();
			int cIdx = ((CharSelectItemData)((UIListItemContainer)m_list.SelectedItem).Data).m_cIdx;

			CharDeleteSR sr = pd as CharDeleteSR;
			sr.RequestCharDelete(OnReceiveCharDelete, cIdx);
		}
	}

	/// <summary>
	/// Result 0 requests a fresh list and resets "recentchar" to -1, so the rebuilt list falls back
	/// to the first item. Result -1 shows message 6005, and other codes show the global error.
	/// </summary>
	void OnReceiveCharDelete(object recvData, int resultCode)
	{
		StopSpinner();
		GlobalUIManager gm = GlobalUIManager.instance;
		m_deleteBtn.controlIsEnabled = true;
		switch (resultCode)
		{
		case 0:
			DoRequestCharList();
			PlistReadWriter.SetEncodeInt("recentchar", -1);
			OnSelectList();
			break;
		case -1:
			gm.MessageBox.Popup(6005, MSG_BTN_STYLE.OK);
			break;
		default:
			gm.MessageBox.PopupGlobalError(resultCode);
			break;
		}
		if (resultCode != 0)
		{
			DebugUtil.Warning("OnReceiveCharDelete error with code : " + resultCode);
		}
	}

	/// <summary>
	/// Network requests use the spinner with a timeout, unlike the scene change and logout
	/// spinners.
	/// </summary>
	static void StartSpinner()
	{
		GlobalUIManager.instance.SpinnerPanel.StartSpinner(useTimeout: true);
	}

	static void StopSpinner()
	{
		GlobalUIManager.instance.SpinnerPanel.StopSpinner();
	}
	
	public bool CharAlreadyCreated(PC_JOB job)
	{
		return m_jobAlreadyHave.Contains(job);
	}
	
	/// <summary>
	/// DestroyImmediate removes the model at once, before a new one is created in the same place.
	/// </summary>
	void ClearCharacterModel()
	{
		if(m_loadedChar != null)
		{
			Object.DestroyImmediate(m_loadedChar);
			m_loadedChar = null;
		}
		
	}
	
	/// <summary>
	/// Replaces the shown model with the one for the character's job, placed at the select
	/// position. It applies each equipped item as a costume and sets the animation to loop.
	/// </summary>
	void LoadCharacterModel(ClientLoginCharData charData)
	{
		ClearCharacterModel();

		// Job values start at 1. For example, job 1 uses m_charModel_Paths[0].
		int jobIndex = (int)charData.job - 1;

		Object charModel = null;

		string selChar = m_charModel_Paths[jobIndex];

		charModel = FileSystemUtil.Load(selChar);

		m_loadedChar = Object.Instantiate(charModel, m_selectPos.position, m_selectPos.rotation) as GameObject;
		
		CostumeChanger costumeChanger = m_loadedChar.GetComponent<CostumeChanger>();
		foreach (var equip in charData.m_equip)
		{
			costumeChanger.ChangeCostume((uint)equip.code, equip.lv);
		}
		
		Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;
	}
	
	/// <summary>
	/// Sets up a model object passed in from outside, the same way LoadCharacterModel does, using
	/// the data of the selected list item.
	/// </summary>
	public void OnModelLoaded(Object obj)
	{
		m_loadedChar = Object.Instantiate(obj, m_selectPos.position, m_selectPos.rotation) as GameObject;
		
		UIListItemContainer uiItem = m_list.SelectedItem as UIListItemContainer;
		UserInfoSystem info = SystemManager.Instance.userInfo;

		ClientLoginCharData charData;
		CharSelectItemData data = uiItem.Data as CharSelectItemData;
		info.GetCharData(data.m_cIdx, out charData);

		CostumeChanger costumeChanger = m_loadedChar.GetComponent<CostumeChanger>();
		foreach (var equip in charData.m_equip)
		{
			costumeChanger.ChangeCostume((uint)equip.code, equip.lv);
		}

		Animation anim = m_loadedChar.GetComponentInChildren<Animation>();
		anim.wrapMode = WrapMode.Loop;
	}
	
	public void SetCameraToCharSelect()
	{
		Transform mCamera = Camera.main.transform;
		mCamera.position = m_selectCamPos.position;
		mCamera.rotation = m_selectCamPos.rotation;
	}

	/// <summary>
	/// The create item is always last, so index Count - 2 is the last character. It needs at least
	/// one character item besides the create item.
	/// </summary>
	public void PickLastCharacter()
	{
		int charListCount = m_list.Count;
		
		if(charListCount > 1)
		{
			m_list.SetSelectedItem(charListCount - 2);
			OnSelectList();
		}
	}
	/// <summary>
	/// Registers compareDBnFaceBookFriends as the callback for the friend request. Only Android and
	/// iPhone players make the request.
	/// </summary>
	void callFaceBookFriends(){
		if(Application.platform == RuntimePlatform.Android
		   || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			SystemManager.Instance.socialNetworkSystem.m_GetFriendsCB = compareDBnFaceBookFriends;
			SystemManager.Instance.socialNetworkSystem.snsManager.RequestFriends();
		}
	}
	
	/// <summary>
	/// Compares the comma-separated friend IDs stored in user info with the IDs of the SNS app
	/// friends. IDs found in only one of the two lists are passed on, and the stored string is then
	/// cleared.
	/// </summary>
	void compareDBnFaceBookFriends ()
	{
		SystemManager sm = SystemManager.Instance;
		UserInfoSystem userInfo = sm.userInfo;
		SocialNetworkSystem socialNetworkSystem = sm.socialNetworkSystem;
		string tmp_sns_datas = userInfo.tempSNSFriendData;
		List<string> tmp_fb_sns_data_list = new List<string>(tmp_sns_datas.Split(','));
		List<string> fb_sns_data_list = new List<string>();
		SNSFriendList appFriends = socialNetworkSystem.snsManager.appFriends;
		SNSFriend fSNSFrnd = null;
		appFriends.LoopReady();
		while(appFriends.Next())
		{
			fSNSFrnd = appFriends.CurrentValue();
			fb_sns_data_list.Add(fSNSFrnd.user_id.ToString());
		}
		
		// Matches are removed from these copies rather than from the lists being looped over.
		// Remove drops only one occurrence per match.
		List<string> fb_sns_data_list_dump = new List<string>(tmp_fb_sns_data_list.Take(tmp_fb_sns_data_list.Count));
		List<string> fb_sns_data_list_dump2 = new List<string>(fb_sns_data_list.Take(fb_sns_data_list.Count));
		
		foreach(string tmp_sns_id in tmp_fb_sns_data_list )
		{
			foreach(string sns_id in fb_sns_data_list)
			{
				if (tmp_sns_id == sns_id )
				{
					fb_sns_data_list_dump.Remove(tmp_sns_id);
					fb_sns_data_list_dump2.Remove(sns_id);
				}
			}
		}
		
		// Example: stored "a,b" and app friends b and c give [c] as the first argument and [a] as
		// the second.
		socialNetworkSystem.SetFriendsUpdateList(fb_sns_data_list_dump2.ToArray(), fb_sns_data_list_dump.ToArray());
		userInfo.tempSNSFriendData = string.Empty;
	}

	void OnNoticeBtn()
	{
		SystemUtil.OpenURL ("http://m.game-notice.example/game/notice_from_game/" + 18);
	}
}
