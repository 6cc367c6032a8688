/*
 * Shows the player's skill list, lets them learn or level up a skill, and refreshes the list from
 * the server afterwards. Opening goes through DoRequestSkillPanelOpen, which clears m_data so that
 * the skill-list reply builds the rows and brings the panel in; later replies only refresh the
 * existing rows. A buy button stores the skill code and payment type in m_skillUpReqData, which is
 * checked locally, confirmed in a popup for caramel, and sent to the server. On success a result
 * popup appears, and confirming it requests the list again. Tutorial chunk IDs drive input
 * blocking and advance tutorial steps at several points.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SkillPanelController : BaseNetworkPanel
{
	const float c_requestEndCheckInterval = 0.2f;

	[SerializeField] UIScrollList m_skillList;
	[SerializeField] UIButton 	  m_closeButton;
	[SerializeField] string 	  m_listItemPath;

	SkillListXmlLoader m_skilldata;
	Skill_IconTableXmlLoader m_iconpathdata;
	RecvSkillListData[] m_data;
	/// <summary>
	/// Maps a skill code to its row index in both m_data and the scroll list. Only ResetList fills
	/// it, after reordering, so the two share one order.
	/// </summary>
	Dictionary<int, int> m_skillCodeToIndexMap;
	/// <summary>
	/// Pending skill-up request. OnBuyButton sets its cash type and skill code before each check
	/// and send.
	/// </summary>
	ReqSkillUpData m_skillUpReqData;
	/// <summary>
	/// OnEndTransition deactivates the panel only when this is false. Opening sets it, and
	/// OnCloseButton clears it just before registering that handler.
	/// </summary>
	bool m_doNotDeactive;

	/// <summary>
	/// True while the item tooltip panel is active; OnCloseButton does nothing then.
	/// </summary>
	bool UILocked
	{
		get
		{
			GlobalUIManager ui = GlobalUIManager.instance;
			return ui.ItemToolTipPanel.PanelActivated;
		}
	}

	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();

		m_skilldata = SystemManager.Instance.SkillList;
		m_iconpathdata = SystemManager.Instance.Skill_IconList;

		m_skillCodeToIndexMap = new Dictionary<int, int>();

		m_closeButton.scriptWithMethodToInvoke = this;
		m_closeButton.methodToInvoke = "OnCloseButton";
	}

	public void DoRequestSkillPanelOpen()
	{
		// A null m_data tells OnSkillListReceived that this reply is the first one, so it must
		// build the rows and show the panel rather than only update them.
		m_data = null;
		m_doNotDeactive = true;
		DoRequestSkillList();
	}

	public void DoRequestSkillList()
	{
		if (IsOkToRequest)
		{
			PacketDef skillListPacket;
			if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.SkillList, out skillListPacket))
			{
				BeginQueryState(true);
				((SkillListSR)skillListPacket).RequestSkillList(OnSkillListReceived);
			}
		}
	}

	void OnSkillListReceived(object recvdata, int resultcode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();

			if (resultcode != (int)CrossServerResultCode_Common.SUCCESS)
			{
				GlobalUIManager.instance.MessageBox.PopupGlobalError(resultcode);
				return;
			}

			bool doOnEnter = (m_data == null ? true : false);

			m_data = (RecvSkillListData[])recvdata;
			// Reordering runs before rows are built or updated, so row i always shows the
			// reordered m_data[i].
			RearrangeSkillListOrder();

			if (doOnEnter)
			{
				ResetList();

				Activate();
				DisableMainCameraAfterTransition();
				// The tutorial's access step advances only once the bring-in transition has
				// finished.
				m_mainPanel.AddTempTransitionDelegate(OnPopupTransitionEnd);
				UIPanelManager.instance.BringIn(m_mainPanel);
				gameUIManager.activePanel = this;
				gameUIManager.SetInvisiblePanelForMenu(false);

				UISoundManager.instance.PlayUIAdditionalSound((int)TownUISound.MouseClickDeep);
			}
			else
			{
				UpdateList();
			}
	
			// Every successful reply, first or refresh, clears the skill notice icon and passes
			// the new data to the skill info system and the passive skill manager.
			TownSceneMain hubSceneMain = SystemManager.Instance.sceneMain as TownSceneMain;
			hubSceneMain.NoticeIconCtrl.DeleteIcon(TownNoticeIcon.Skill);

			CharInfoSystem charInfo = SystemManager.Instance.userInfo.charInfoSystem;
			charInfo.skillInfoSystem.OnSkillDataReceive(m_data);
			SystemManager.Instance.userInfo.user.reactor.passiveSkilManager.Initialize();
		}
	}

	void OnPopupTransitionEnd(UIPanelBase panel, EZTransition transition)
	{
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if (tutorialManager.InTutorialMode)
		{
			switch (tutorialManager.UserDefinedChunkID)
			{
				case "5-Access":
					tutorialManager.NextState();
					break;
			}
		}
	}

	public override void OnTutorialNotify(TutorialNotifyInfo info)
	{
		TutorialInputBlockController inputBlocker = GlobalUIManager.instance.TutorialInputBlocker;
		
		switch (info.Type)
		{
			case TUTORIAL_NOTIFY_TYPE.NEW_CHUNK:
				switch (info.UserDefinedChunkID)
				{
					case "5-SkillLearn":
						// The tutorial points at the buy button in row 0, which after reordering
						// is the first active skill if there is one. Scrolling stays locked until
						// OnResultPopupConfirmed unlocks it.
						GameObject buyButtonOfFirstRow = m_skillList.GetItem(0).transform.Find("BuyButtonC").gameObject;
						inputBlocker.BlockAllOtherArea(buyButtonOfFirstRow, InputBlockerArrowDirection.UpLeft, true);

						m_skillList.ScrollToItem(0, 0.4f);
						m_skillList.scrollLock = true;
						break;
				}
				break;
		}
	}

	void ClearList()
	{
		m_skillList.ClearList(true);
		m_skillCodeToIndexMap.Clear();
	}

	void ResetList()
	{
		// The prefab is loaded once per rebuild and instantiated once per m_data entry inside a
		// single batch.
		GameObject itemPrefab = (GameObject)FileSystemUtil.Load(m_listItemPath);

		ClearList();

		int itemCount = m_data.Length;
		UIScrollList skillList = m_skillList;
		skillList.BeginBatch();
		for (int i = 0; i < itemCount; ++i)
		{
			skillList.CreateItem(itemPrefab);
			// If two entries share a code, the map keeps the later row's index.
			m_skillCodeToIndexMap[m_data[i].code] = i;
		}
		skillList.EndBatch();
		itemPrefab = null;

		UpdateList();
	}

	void UpdateList()
	{
		int itemCount = m_data.Length;
		for (int i = 0; i < itemCount; ++i)
		{
			// Each row looks up its skill by code, then its icon path through the skill's icon id.
			// The scroll list must have as many items as m_data has entries, which ResetList sets
			// up.
			Skill_Info skillinfo = m_skilldata.GetSkillDataInfo(m_data[i].code);
			Skill_IconPathData path = m_iconpathdata.GetIconPathData(skillinfo.m_icon);

			UIScrollList skillList = m_skillList;
			SkillListItem item = skillList.GetItem(i).gameObject.GetComponent<SkillListItem>();

			item.SetupData(m_data[i], skillinfo, path, OnBuyButton);
		}
	}

	void RearrangeSkillListOrder()
	{
		// Stable split into active skills first and passive skills after, each keeping server
		// order: [P1, A1, P2, A2] becomes [A1, A2, P1, P2]. Any type other than active counts as
		// passive.
		List<RecvSkillListData> activeSkill = new List<RecvSkillListData>();
		List<RecvSkillListData> passiveSkill = new List<RecvSkillListData>();

		int count = m_data.Length;
		for (int i = 0; i < count; ++i)
		{
			Skill_Info skillInfo = m_skilldata.GetSkillDataInfo(m_data[i].code);
			var list = (skillInfo.m_type == Skill_Type.active) ? activeSkill : passiveSkill;
			list.Add(m_data[i]);
		}

		// The two lists together hold exactly m_data.Length entries, so copying back refills the
		// same array in place.
		activeSkill.CopyTo(m_data, 0);
		passiveSkill.CopyTo(m_data, activeSkill.Count);
	}

	void DoRequestSkillUp()
	{
		if (IsOkToRequest)
		{
			int resultcode = CheckValidSkillUpRequest();

			if (resultcode == (int)CrossServerResultCode_Common.SUCCESS)
			{
				// Leaf and tutorial-free (-1) requests are sent at once. Only caramel asks for
				// confirmation first, showing that row's caramel cost in message 1301.
				if (m_skillUpReqData.cashType != (int)CASH_TYPE.CASH_TYPE_CARAMEL)
				{
					PaymentConfirmed();
				}
				else
				{
					MessageController.BuiltText builtMessage;
					int needCaramel = m_data[m_skillCodeToIndexMap[m_skillUpReqData.skillCode]].caramel;
					builtMessage = MessageController.BuildFormatMessage(1301, needCaramel);
					MessageController messagebox = GlobalUIManager.instance.MessageBox;
					messagebox.Popup(builtMessage, MSG_BTN_STYLE.OK_Cancel, PaymentConfirmed, null);
				}
			}
			else
			{
				ShowErrorPopup(resultcode);
			}
		}	
	}

	void PaymentConfirmed()
	{
		PacketDef skillUpPacket;
		if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.SkillUp, out skillUpPacket))
		{
			BeginQueryState(true);
			((SkillUpSR)skillUpPacket).RequestSkillUp(OnSkillUpReceived, m_skillUpReqData);
		}
	}

	void OnSkillUpReceived(object recvdata, int rescode)
	{
		if (IsOkToReceiveData)
		{
			EndQueryState();
			if (rescode == 0)
			{
				ApplySkillUpResult((RecvSkillUpData[])recvdata);
			}
			else
			{
				ShowErrorPopup(rescode);
			}
		}
	}

	void ApplySkillUpResult(RecvSkillUpData[] data)
	{
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		// Only the first element is read. Its dbCash replaces the balance of the currency that was
		// paid, and a tutorial-free request (-1) changes neither balance.
		int recvCash = data[0].dbCash;

		switch (m_skillUpReqData.cashType)
		{
			case (int)CASH_TYPE.CASH_TYPE_LEAF: userInfo.leaf = recvCash; break;
			case (int)CASH_TYPE.CASH_TYPE_CARAMEL: userInfo.caramel = recvCash; break;
			case -1 /* TUTORIAL FREE */: break;
		}

		ShowResultPopup();
	}

	int CheckValidSkillUpRequest()
	{
		int result = (int)CrossServerResultCode_Common.SUCCESS;

		int skillCode = m_skillUpReqData.skillCode;
		Skill_Info skillInfo = m_skilldata.GetSkillDataInfo(skillCode);
		RecvSkillListData skillListData = m_data[m_skillCodeToIndexMap[skillCode]];

		UserInfoSystem userInfo = SystemManager.Instance.userInfo;

		int needValue, haveValue;
		// Any cash type other than leaf, including the tutorial value -1, is compared against
		// caramel; the cash check below then skips -1.
		if (m_skillUpReqData.cashType == (int)CASH_TYPE.CASH_TYPE_LEAF)
		{
			needValue = skillListData.leaf;
			haveValue = userInfo.leaf;
		}
		else
		{
			needValue = skillListData.caramel;
			haveValue = userInfo.caramel;
		}
		
		// The checks run in order, and each later failure overwrites the earlier code. A level
		// shortfall therefore beats max level, which beats missing cash: a maxed skill the player
		// cannot afford reports MAX_LEVEL.
		if (needValue > haveValue && m_skillUpReqData.cashType != -1)
		{
			// Need More Cash!
			result = (int)SkillLevelUpSRResult.NEED_CASH;
		}

		if (skillListData.level == skillInfo.m_levelLimit)
		{
			// Reached MaxLevel. Nothing to do
			result = (int)SkillLevelUpSRResult.MAX_LEVEL;
		}

		if (skillListData.reqLevel > userInfo.user.Level)
		{
			// User level is not enough
			result = (int)SkillLevelUpSRResult.NEED_LEVEL_UP;
		}

		return result;
	}

	void ShowErrorPopup(int rescode)
	{
		PopupTbl popupMsgTbl = DefaultDBAccessor.Instance.PopupTable;
		ui_stringTbl uiStringTable = DefaultDBAccessor.Instance.UIStringTable;
		MessageController messagebox = GlobalUIManager.instance.MessageBox;

		switch (rescode)
		{
			case (int)SkillLevelUpSRResult.NEED_CASH:
			{
				// Not enough Leaf or Caramel
				
				bool isLeafCashType = (m_skillUpReqData.cashType == (int)CASH_TYPE.CASH_TYPE_LEAF);

				// UI string 3002 names leaf and 3001 names caramel. The chosen name fills the
				// placeholder in popup 1302, and OK opens the matching charge panel.
				int popupMsg1302_cashNameIndex = (isLeafCashType) ? 3002 : 3001;
				string popupMsg1302_cashName = uiStringTable.GetPreloadedRow(popupMsg1302_cashNameIndex).text;

				PopupTblRow chargePopup = popupMsgTbl.GetPreloadedRow(1302);
				string title = chargePopup.title;
				string content = string.Format(chargePopup.text, popupMsg1302_cashName);

				MsgBtnCB notEnoughCashCB = (isLeafCashType) ? OnChargeLeaf : (MsgBtnCB)OnChargeCaramel;

				messagebox.Popup(title, content, MSG_BTN_STYLE.OK_Cancel, notEnoughCashCB, null);
			}
				break;
			case (int)SkillLevelUpSRResult.MAX_LEVEL:
				messagebox.Popup(1303, MSG_BTN_STYLE.OK);
				break;
			case (int)SkillLevelUpSRResult.NEED_LEVEL_UP:
				messagebox.Popup(1304, MSG_BTN_STYLE.OK);
				break;
			// Any other code, including server errors passed on by OnSkillUpReceived, shows the
			// global error popup and logs the code.
			default:
				GlobalUIManager.instance.MessageBox.PopupGlobalError(rescode);
				DebugUtil.Error("SkillPanelController : Error occurred " + rescode);
				break;
		}
	}

	void ShowResultPopup()
	{
		MessageController messagebox = GlobalUIManager.instance.MessageBox;

		int index = m_skillCodeToIndexMap[m_skillUpReqData.skillCode];
		// m_data still holds the list from before the upgrade, because the list is requested again
		// only after this popup is confirmed. For example, prevLevel 2 shows level 3 in popup
		// 1307.
		int prevLevel = m_data[index].level;
		if (prevLevel == 0) // 처음으로 획득한 경우
		{
			messagebox.Popup(1306, MSG_BTN_STYLE.OK, OnResultPopupConfirmed);
		}
		else // 강화 경우
		{
			PopupTblRow popupinfo = messagebox.popupMsgTbl.GetPreloadedRow(1307);
			string message = string.Format(popupinfo.text, prevLevel + 1);
			messagebox.Popup(popupinfo.title, message, MSG_BTN_STYLE.OK, OnResultPopupConfirmed);
		}
		UISoundManager.instance.PlayUIAdditionalSound((int)TownUISound.ConfirmPopup);
	}

	void OnResultPopupConfirmed()
	{
		// m_data is non-null here, so the reply updates the rows in place instead of rebuilding
		// and re-showing the panel.
		DoRequestSkillList();

		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if (tutorialManager.InTutorialMode)
		{
			switch (tutorialManager.UserDefinedChunkID)
			{
				case "5-SkillLearn":
				{
					m_skillList.scrollLock = false;
					SystemUtil.SendFunnelCode((int)FunnelCodeTutorial.SkillUpgrade);
					tutorialManager.NextState();
				}
				break;
			}
		}
	}

	void OnBuyButton(object sender, BuyButton.EventArgs args)
	{
		int cashType;
		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		// During the skill-learn tutorial the cash type becomes -1, which skips the cash check and
		// leaves balances unchanged on success.
		if (tutorialManager.InTutorialMode && tutorialManager.UserDefinedChunkID == "5-SkillLearn")
		{ // 튜토리얼 예외처리
			cashType = -1;
		}
		else
		{
			cashType = (args.purchasetype == BuyButton.PurchaseType.Leaf) ? (int)CASH_TYPE.CASH_TYPE_LEAF : (int)CASH_TYPE.CASH_TYPE_CARAMEL;
		}
		m_skillUpReqData.cashType = cashType;
		m_skillUpReqData.skillCode = args.skillcode;

		DoRequestSkillUp();
	}

	void OnCloseButton()
	{
		if (UILocked) return;

		EnableMainCamera();
		UIPanelManager.instance.MoveBack();
		gameUIManager.activePanel = null;
		gameUIManager.SetInvisiblePanelForMenu(true);
		// Cleared so that the handler registered next deactivates the panel once the back
		// transition ends.
		m_doNotDeactive = false;
		m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
	}

	void OnEndTransition(UIPanelBase panel, EZTransition transition)
	{
		if (!m_doNotDeactive)
		{
			Deactivate();
		}

		TutorialManager tutorialManager = SystemManager.Instance.tutorialManager;
		if (tutorialManager.InTutorialMode)
		{
			switch (tutorialManager.UserDefinedChunkID)
			{
				// Closing the panel advances the tutorial only during its close step.
				case "5-Close":
				{
					tutorialManager.NextState();
				}
				break;
			}
		}
	}

	void OnChargeLeaf()
	{
		GlobalUIManager.instance.ChargePanel.PopupLeaf();
	}

	void OnChargeCaramel()
	{
		GlobalUIManager.instance.ChargePanel.PopupCaramel();
	}
}
