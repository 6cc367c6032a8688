/*
 * Runs the popup in which a player fills an evolution's friend-help slots. Popup fills the fixed
 * slots from the server's help list, records the friends already placed and where the empty slots
 * begin. Once the open transition ends, the scroll list is rebuilt from the remaining friends.
 * Tapping a list item goes through OnSendHelp, DoRequestHelp and ReceiveRequestHelp, and may end
 * with an SNS message whose completion closes the panel. Buying a caramel friend fills the next
 * empty slot and stores a new rate, which OnCloseBtn reports through FriendUpdated before
 * dismissing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionFriendController : BaseNetworkPanel
{
	public delegate void FriendUpdateCB(int newRate);
	public event FriendUpdateCB FriendUpdated;
	
	[SerializeField] PortraitLoader[] m_friendPortraits;
	[SerializeField] string m_caramelPortraitPath = "Textures/UI/Common/icon/icon_android_96x96";
	
	[SerializeField] KakaoImgDownLoader[] m_kakaoImgDownLoader;
	[SerializeField] FbImgDownLoader[] m_fbImgDownLoader;
	
	private ImgDownLoader[] m_imgDownLoader;
	/// <summary>
	/// Picks the Kakao or the Facebook downloader array on first access, from the current snsType,
	/// and caches it, so a later snsType change is not seen by this instance. Popup indexes it by
	/// slot, so the chosen array must be at least as long as the slots it fills.
	/// </summary>
	private ImgDownLoader[] imgDownLoader {
		get
		{
			if (m_imgDownLoader == null) {
				if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk) {
					m_imgDownLoader = m_kakaoImgDownLoader;
				}
				else {
					m_imgDownLoader = m_fbImgDownLoader;
				}
			}
			
			return m_imgDownLoader;
		}
	}
	
	[SerializeField] SpriteText[] 		m_friendSlotNames;
	[SerializeField] SpriteText[] 		m_friendSNSNames;
	[SerializeField] UIScrollList		m_friendList;
	[SerializeField] string				m_listItemPath = null;
	[SerializeField] private UIStateToggleBtn	m_addCashFriendIcon;
	[SerializeField] private UIButton			m_addCashFriendBtn;
	[SerializeField] private UIButton			m_closeBtn;
	
	[SerializeField] private SpriteText m_guestNotice;
	
	/// <summary>
	/// Holds the uIdx of each real friend already placed in a slot, so ResetFriendList leaves them
	/// out of the list; Popup clears it each time.
	/// </summary>
	private HashSet<int>				m_acceptedFriends = new HashSet<int>();
	
	private int 						m_evolIdx = 0;
	/// <summary>
	/// Index of the first slot not filled by the help list; each successful caramel-friend purchase
	/// fills this slot and advances it.
	/// </summary>
	private int							m_emptySlotIndex = 0;
	/// <summary>
	/// Set only by a successful caramel-friend purchase; OnCloseBtn reports m_newRate only when
	/// this is true.
	/// </summary>
	private bool						m_needUpdateFriendState = false;
	private int							m_newRate = -1;
	private string						m_caramelFriendName;
	/// <summary>
	/// Popup sets this to true and OnCloseBtn sets it to false; OnEndTransition deactivates the
	/// panel only while it is false.
	/// </summary>
	private bool						m_doNotDeactivate = false;
	/// <summary>
	/// Set when a help request passes the local cooltime; a nonzero value makes ReceiveRequestHelp
	/// send an SNS message to this id.
	/// </summary>
	private long						m_eventFrndSNSID = 0;
	
	private const float c_messageSendDelay = 60f;		// 친구 메시지 보내기
	
	public string caramelPortraitPath {
		get {
			return m_caramelPortraitPath;
		}
	}
	
	/// <summary>
	/// True only in the "10-CaramelFriend" tutorial chunk. In that chunk the purchase skips the
	/// confirm popup and the caramel balance check, and the flag is passed to the server.
	/// </summary>
	public bool isTutorialMode {
		get {
			TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
			if (tutorialManager.InTutorialMode && tutorialManager.UserDefinedChunkID == "10-CaramelFriend") {
				return true;
			}
			
			return false;
		}
	}
	
	protected override void OnInitPanelCtrl ()
	{
		base.OnInitPanelCtrl ();
	}
	
	public void Popup(int[] frndHelpList, int evolIdx)
	{
		m_acceptedFriends.Clear();
		m_evolIdx = evolIdx;
		m_needUpdateFriendState = false;		
		
		m_addCashFriendIcon.Text = SystemConstants.ItemPrice.evolutionCaramelFriend.ToString();
		
		ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;
		m_caramelFriendName = stringTbl.GetPreloadedRow(4106).text;		// 캬라멜
		
		string impossibleText = stringTbl.GetPreloadedRow(4104).text;	// 없음
		SystemManager system = SystemManager.Instance;
		FriendsManager friendsManager = system.userInfo.charInfoSystem.friendsManager;
		
		// A null help list counts as empty, so every slot shows the empty text.
		int frndCount = frndHelpList != null ? frndHelpList.Length : 0;
		int portraitCount = m_friendPortraits.Length;
		int idx = 0;
		
		// Bounded by both counts, so help entries beyond the slot count are dropped. For example,
		// 5 helpers and 3 portraits fill all 3 slots, leave m_emptySlotIndex at 3 and leave no
		// empty slots.
		for (; idx < frndCount && idx < portraitCount; idx++) {
			
			UserFriendList friend = friendsManager.GetAccount(frndHelpList[idx]);
			// Both an id of 0 and an id with no local account are shown as the caramel friend and
			// are not added to m_acceptedFriends.
			if (frndHelpList[idx] == 0 || friend == null) {		// 캬라멜은 서버에서 0으로 보낸다. 
				m_friendSlotNames[idx].Text = m_caramelFriendName;
				m_friendSNSNames[idx].Text = string.Empty;
				m_friendPortraits[idx].LoadFromResources(m_caramelPortraitPath);
			}
			else {
				m_friendSlotNames[idx].Text = friend.UserNickname;
				
				// SNS friends show their SNS name in parentheses and get a downloaded portrait in
				// the same slot index; other accounts get the default picture.
				if(friend.accountType == AccountType.Kakao || friend.accountType == AccountType.Facebook)
				{
					BaseSNSManager snsMan = system.socialNetworkSystem.snsManager;
					string friendName = string.Empty;
					friendName = snsMan.appFriends.GetFriendName(friend.FacebookID );
					m_friendSNSNames[idx].Text = string.Format("({0})", friendName);
					
					imgDownLoader[idx].ApplyPortrait(friend.FacebookID);
				}
				else
				{
					m_friendSNSNames[idx].Text = string.Empty;
					m_friendPortraits[idx].SetDefaultPicture();
				}
				
				m_acceptedFriends.Add(friend.uIdx);
			}
		}
		
		// For example, 2 helpers with 4 slots gives 2, and the loop below resets slots 2 and 3.
		m_emptySlotIndex = idx;
		
		for (; idx < portraitCount; idx++) {
			m_friendPortraits[idx].SetDefaultPicture();
			m_friendSlotNames[idx].Text = impossibleText;
			m_friendSNSNames[idx].Text = string.Empty;
		}
		
		// The guest notice is hidden when the setting allows all friends or when the user is not a
		// guest; otherwise its layer is left as it was.
		if (system.serviceMgr.currentSetting.allFriendsAvailableInEvolution
			|| system.userInfo.userLoginType != UserLoginType.Guest) {
			SystemUtil.SetLayerRecursively(m_guestNotice, TagLayerID.Invisible);
		}

		// The list is emptied here and rebuilt in OnAfterStartTransition, once the bring-in
		// transition has ended.
		m_friendList.ClearList(true);

		m_mainPanel.AddTempTransitionDelegate(OnAfterStartTransition);
		Activate();

		m_doNotDeactivate = true;
		m_mainPanel.BringIn();
		
		// Runs the title alignment one frame later, after this frame's changes.
		StartCoroutine(AlignTitleP());
	}
	
	IEnumerator AlignTitleP()
	{
		yield return null;
		transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}
	
	void OnAfterStartTransition(UIPanelBase panel, EZTransition transition)
	{
		// Builds the list only once the panel has finished appearing, then advances the tutorial
		// if it is at the "10-Friend" chunk.
		ResetFriendList();
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if( tutorialManager.InTutorialMode ) 
		{
			switch( tutorialManager.UserDefinedChunkID )
			{
			case "10-Friend":
				tutorialManager.NextState();
				break;
			}
		}
	}

	/// <summary>
	/// Handles only Enable notifications, blocking all input except the caramel-friend button or
	/// the close button, depending on the chunk.
	/// </summary>
	public override void OnTutorialNotify( TutorialNotifyInfo info )
	{
		TutorialInputBlockController tutorialInputBlocker = GlobalUIManager.instance.TutorialInputBlocker;
		if( info.Type == TutorialNotifyType.Enable )
		{
			switch( info.UserDefinedChunkID )
			{
			case "10-CaramelFriend":
				tutorialInputBlocker.BlockAllOtherArea( m_addCashFriendBtn, InputBlockerArrowDirection.UpLeft, true );
				break;
			case "10-FriendClose":
				tutorialInputBlocker.BlockAllOtherArea( m_closeBtn, InputBlockerArrowDirection.UpLeft, true );
				break;
			}
		}
	}
	
	/// <summary>
	/// Sends the message to snsManager.userID, the current user's own SNS id, and routes its result
	/// to OnSNSMessageSendComplete.
	/// </summary>
	public void SendSnsMessage()
	{
		ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;
		string message = stringTbl.GetPreloadedRow(10013).text;	// 카라멜 이벤트 메시지 본문
		
		SocialNetworkSystem snsSystem = SystemManager.Instance.socialNetworkSystem;
		snsSystem.m_CompleteMessageSend = new CompleteMessageSend( OnSNSMessageSendComplete );
		
		BaseSNSManager snsManager = snsSystem.snsManager;
		snsManager.SendSNSMessage(snsManager.userID, message, SendMsg_type.request);
	}
	
	/// <summary>
	/// Hides missing accounts and friends already in a slot. Non-SNS friends are hidden too unless
	/// the service setting allows all friends. Every created item's SendHelpTapped goes to
	/// OnSendHelp.
	/// </summary>
	void ResetFriendList()
	{
		m_friendList.ClearList(true);
		
		FriendsManager friendsManager = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
		bool availableAll = SystemManager.Instance.serviceMgr.currentSetting.allFriendsAvailableInEvolution;
		GameObject uiObject = FileSystemUtil.Load(m_listItemPath) as GameObject;
		
		int[] userIdxList = friendsManager.UserIdxList;
		int count = userIdxList.Length;
		
		m_friendList.BeginBatch();
		
		for (int i = 0; i < count; ++i) {
			int idx = userIdxList[i];
			UserFriendList friend = friendsManager.GetAccount(idx);			
			
			if (friend == null || m_acceptedFriends.Contains(friend.uIdx)) {
				continue;
			}
			
			bool isSNSAccount = friend.accountType == AccountType.Kakao || friend.accountType == AccountType.Facebook;
			if (availableAll == false && isSNSAccount == false) {
				continue;
			}
			
			IUIListObject item = m_friendList.CreateItem(uiObject);
			
			EvolutionFriendListItem listItem = item.gameObject.GetComponent<EvolutionFriendListItem>();
			listItem.SetupData(userIdxList[i], friend.UserNickname, string.Empty);
			listItem.SendHelpTapped += OnSendHelp;
		}
		
		m_friendList.EndBatch();
		
		uiObject = null;
	}
	
	/// <summary>
	/// The snsID is stored only when the cooltime check passes; otherwise popup 7019 is shown and
	/// no request is made.
	/// </summary>
	void OnSendHelp(int friendIdx, long snsID)
	{
		if (KakaoMessageDelay.CheckFriendMsgCooltime( friendIdx, true ))			// 시스템 메시지로 하기때문에, 요청시 로컬로 쿨타임 체크하고 보냄
		{
			m_eventFrndSNSID = snsID;
			
			int[] fuIdx = new int[] {friendIdx};
			DoRequestHelp(fuIdx);
		}
		else
		{
			GlobalUIManager.instance.MessageBox.Popup(7019, MSG_BTN_STYLE.OK);
		}
	}
	
	/// <summary>
	/// Sends nothing when IsOkToReceiveData is false or no packet is available. BeginQueryState is
	/// paired with EndQueryState in ReceiveRequestHelp.
	/// </summary>
	void DoRequestHelp(int[] fuIdx)
	{
		PacketDef packet;
		if (IsOkToReceiveData && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.EvolutionHelp, out packet)) {
			BeginQueryState();
			((EvolutionReqHelpSR)packet).RequestEvolutionHelp(ReceiveRequestHelp, fuIdx, m_evolIdx);
		}
	}
	
	/// <summary>
	/// The response is ignored while IsOkToReceiveData is false. On success for an SNS friend, the
	/// success popup and closing come later from OnSNSMessageSendComplete.
	/// </summary>
	void ReceiveRequestHelp(object recvData, int resultCode)
	{
		if (IsOkToReceiveData) {
			EndQueryState();
			
			MessageController msg = GlobalUIManager.instance.MessageBox;
			if (resultCode == (int)P2PTASKRESULT.RESULT_CODE__SUCCESS) {
				
				if (m_eventFrndSNSID != 0) 		// SNS 계정이 있는 친구인 경우
				{	
					ui_stringTbl stringTbl = DefaultDBAccessor.Instance.UIStringTable;
					string message = stringTbl.GetPreloadedRow(10013).text;	// 카라멜 이벤트 메시지 본문
					
					SocialNetworkSystem snsSystem = SystemManager.Instance.socialNetworkSystem;
					BaseSNSManager snsManager = snsSystem.snsManager;
					
					snsSystem.m_CompleteMessageSend = new CompleteMessageSend( OnSNSMessageSendComplete );					
					snsManager.SendSNSMessage(m_eventFrndSNSID.ToString(), message, SendMsg_type.request);
					
				}
				else {							// SNS 계정이 없는 친구인 경우
					msg.Popup(7004, MSG_BTN_STYLE.OK);	// "정상적으로 메시지가 형성되었습니다. 잠시 후 도착할 예정입니다."					
				}
			}
			else {
				// The fallback popup is shown only when PopupGlobalError returns false.
				if (!GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, false, true)) {
					msg.Popup(7005, MSG_BTN_STYLE.OK);	// "메시지 형성에 실패하였습니다."					
				}
				DebugUtil.Warning("ReceiveRequestHelp error : " + resultCode);
			}
		}
	}
	
	/// <summary>
	/// Clears the completion callback before anything else and closes the panel whatever the
	/// result; a resultCode of 0 or more counts as success.
	/// </summary>
	void OnSNSMessageSendComplete(int resultCode, string message)
	{
		SystemManager system = SystemManager.Instance;
		
		SocialNetworkSystem snsSystem = system.socialNetworkSystem;
		MessageController msg = GlobalUIManager.instance.MessageBox;
		
		snsSystem.m_CompleteMessageSend = null;
		
		if(resultCode >= 0) {
			msg.Popup(7004, MSG_BTN_STYLE.OK);	// "정상적으로 메시지가 형성되었습니다. 잠시 후 도착할 예정입니다."			
			OnCloseBtn();
		}
		else {
			msg.Popup(7020, MSG_BTN_STYLE.OK);	// 메시지 전송에 실패했습니다. 잠시 후에 다시 시도해 주시기 바랍니다[SNS]
			OnCloseBtn();
			DebugUtil.Warning("OnSNSMessageSendComplete error code : " + resultCode + ", message : " + message);
		}
	}	
	
	/// <summary>
	/// In the tutorial it unblocks input and buys at once. Otherwise it shows an OK/Cancel popup
	/// with the price formatted into the text, where Cancel has no callback.
	/// </summary>
	void OnImmediateFriend()
	{
		MessageController msg = GlobalUIManager.instance.MessageBox;
		PopupTbl popupTbl = DefaultDBAccessor.Instance.PopupTable;

		if (isTutorialMode) {
			GlobalUIManager.instance.TutorialInputBlocker.UnBlock();
			OnImmediateFriendConfirm();
		}
		else {
			PopupTblRow tableRow = popupTbl.GetPreloadedRow(7007);					
			string text = string.Format(tableRow.text, SystemConstants.ItemPrice.evolutionCaramelFriend);

			msg.Popup(tableRow.title, text, MSG_BTN_STYLE.OK_Cancel, new MsgBtnCB[] {OnImmediateFriendConfirm, null});
		}
	}
	
	/// <summary>
	/// The balance is checked on the client, except in the tutorial; when it is short, the popup's
	/// button opens the caramel charge panel instead of sending a request.
	/// </summary>
	void OnImmediateFriendConfirm()
	{			
		int caramel = SystemManager.Instance.userInfo.caramel;
		if (caramel < SystemConstants.ItemPrice.evolutionCaramelFriend && !isTutorialMode) {
			MessageController msg = GlobalUIManager.instance.MessageBox;
			msg.Popup(7010, MSG_BTN_STYLE.OK, new MsgBtnCB[]{ GlobalUIManager.instance.ChargePanel.PopupCaramel });
		}
		else {
			DoRequestImmediateFriend();
		}
	}
	
	void DoRequestImmediateFriend()
	{		
		PacketDef packet;
		// Gated on IsOkToRequest, while the help request is gated on IsOkToReceiveData.
		if ( IsOkToRequest && SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.EvolCashFriend, out packet) ) {
			BeginQueryState();

			bool isTutorial = isTutorialMode;
			((EvolutionCashFriendSR)packet).RequestEvolutionCashFriend(ResponseImmediateFriend, m_evolIdx, isTutorial);
		}
	}
	
	void ResponseImmediateFriend(object recvData, int resultCode)
	{
		if (IsOkToReceiveData) {
			EndQueryState();
			
			if (resultCode == (int)P2PTASKRESULT.RESULT_CODE__SUCCESS) {
				RecvCashFriend dataResult = (RecvCashFriend)recvData;
				// With every slot filled, for example 4 of 4, an error is logged, but the new
				// caramel balance and rate below are still applied.
				if (m_emptySlotIndex >= m_friendPortraits.Length) {
					DebugUtil.Error("EvolutionFriendController : maximum friend number exceeded!");
				}
				else {
					m_friendSlotNames[m_emptySlotIndex].Text = m_caramelFriendName;
					m_friendPortraits[m_emptySlotIndex].LoadFromResources(m_caramelPortraitPath);
					m_friendSNSNames[m_emptySlotIndex].Text = string.Empty;
					m_emptySlotIndex++;
				}
				
				SystemManager.Instance.userInfo.caramel = dataResult.dbCash;
				m_needUpdateFriendState = true;
				m_newRate = dataResult.rate;

				// 튜토리얼
				TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
				if (tutorialManager.InTutorialMode) {
					switch (tutorialManager.UserDefinedChunkID)
					{
					case "10-CaramelFriend":
						tutorialManager.NextState();
						break;
					}
				}
			}
			else {
				MessageController msg = GlobalUIManager.instance.MessageBox;
				// Lack of caramel and no free friend slot on the server each get their own popup;
				// any other code goes to the global error popup.
				switch (resultCode) {
				case (int)P2PTASKRESULT.RESULT_CODE__LACK_CARAMEL:
					msg.Popup(7010, MSG_BTN_STYLE.OK);	// "부족한 금액"
					break;
				case (int)P2PTASKRESULT.RESULT_CODE__EVOLUTION_NO_NONEFRIEND:
					msg.Popup(7012, MSG_BTN_STYLE.OK);	// "더이상 캬라멜 친구임 부를 수 없다"
					break;
				default:
					GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
					break;
				}
				DebugUtil.Warning("EvolutionFriendController : cannot add cashfriend - code " + resultCode);
			}
		}
	}
	
	/// <summary>
	/// FriendUpdated fires only if a caramel friend was bought since the last Popup.
	/// m_doNotDeactivate is cleared before Dismiss so that OnEndTransition deactivates the panel.
	/// </summary>
	void OnCloseBtn()
	{
		if (m_needUpdateFriendState && FriendUpdated != null) {
			FriendUpdated(m_newRate);
		}
		
		m_doNotDeactivate = false;
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
		m_mainPanel.Dismiss();
	}
	
	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if (m_doNotDeactivate == false) {
			Deactivate();
		}
		
		// Closing advances the tutorial when it is at the "10-FriendClose" chunk.
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if (tutorialManager.InTutorialMode) {
			switch (tutorialManager.UserDefinedChunkID)
			{
			case "10-FriendClose":
				tutorialManager.NextState();
				break;
			}
		}
	}
}
