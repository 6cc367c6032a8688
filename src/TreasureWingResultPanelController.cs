/*
 * Shows the wing result popup using placeholder item data with only code and level set. Once item
 * text has loaded, it fills the success line from one of three string rows, chosen by which
 * character has the wing equipped. Share buttons are always set with true, and the share message
 * includes the item name and level.
 */
using System.Collections;
using UnityEngine;

public class TreasureWingResultPanelController : BaseTreasureResultController
{
	[SerializeField] private SpriteText m_successText;
	private int m_itemLevel;
	
	private UserInfoSystem m_userInfo;
	
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		
		m_userInfo = SystemManager.Instance.userInfo;
	}
		
	public void Popup(int itemCode, int level, int equipCIdx)
	{
		m_itemLevel = level;
		
		// Only code and level are set; every other field keeps its default.
		ClientItemData fakeData = new ClientItemData();
		fakeData.code = itemCode;
		fakeData.level = level;
		
		SetDataAndShowPopup(fakeData);
		
		StartCoroutine( SetLevelupText(equipCIdx) );
		
		StartCoroutine( AlignTitleP() );
	}
	
	IEnumerator AlignTitleP()
	{
		yield return null;
		transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}
	
	/// <summary>
	/// Polls each frame until TextLoaded. An equip index equal to the user's cIdx gives row 4605, a
	/// positive index for another character gives 4604, and anything else gives 4603. For example,
	/// user 7 with equip 12 gives 4604.
	/// </summary>
	private IEnumerator SetLevelupText(int equipCIdx)
	{
		bool done = false;
		while (!done)
		{
			if ( TextLoaded )
			{
				int userCIdx = m_userInfo.cIdx;
				bool 	isEquippedOnOtherChar	= ( equipCIdx > 0 && userCIdx != equipCIdx ? true : false );
				bool	isEquippedOnThisChar 	= ( equipCIdx == userCIdx ? true : false );
				DebugUtil.Warning(string.Format("userCIdx : {0}, equipCIdx : {1}", userCIdx, equipCIdx));
				
				ui_stringTbl strTbl = DefaultDBAccessor.Instance.UIStringTable;
				
				int strCode = 0;
				if ( isEquippedOnThisChar ) strCode = 4605;
				else if ( isEquippedOnOtherChar ) strCode = 4604;
				else strCode = 4603;
				
				string fmtStr = strTbl.GetPreloadedRow(strCode).text;
				
				string processedStr = string.Format(fmtStr, LoadedItemName, m_itemLevel);
				// The formatted text is adjusted in place before display.
				PostpositionProcesser.ConvertString(ref processedStr);
				
				m_successText.Text = processedStr;
				
				done = true;
			}
			
			yield return null;
		}
	}
	
	protected override void OnSettingButtons()
	{
		base.OnSettingButtons();
		
		SetButtonStatus(true);
	}
	
	protected override void OnCloseBtn ()
	{
		base.OnCloseBtn ();
		
	}
	
	protected override void OnSendMsgBtn ()
	{
		base.OnSendMsgBtn ();
	
		ui_stringTbl uiStringTbIL = DefaultDBAccessor.Instance.UIStringTable;
		string msgTitle = uiStringTbIL.GetPreloadedRow(10007).text; //IDS_MESSAGE_10007
		
		string itemName = m_resultItem.LoadedItemName;
		int level = m_itemLevel;
		// The content format receives the item name and the wing level.
		string msgContent_Fmt = uiStringTbIL.GetPreloadedRow(10006).text;
		string msgContent = string.Format(msgContent_Fmt, itemName, level);
	
		GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(msgTitle, msgContent, SNSMessageType.TreasureBox);
	}
}
