/*
 * Shows the result of a standard box and decides the share button state from login type, item
 * grade and equip slot. Closing it for a wing item with a level above 0 chains into the wing
 * result panel, passing the stored code, level and equip index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureResultPanelController : BaseTreasureResultController
{
	[SerializeField] private TreasureWingResultPanelController m_wingPanel;
	
	private int m_itemCode;
	private int m_itemLevel;
	private int m_equipCIdx;
	
	public void Popup(ClientItemData item, int equipCIdx=-1)
	{
		// With a null item nothing is stored or shown, but title alignment still runs.
		if ( item != null )
		{
			m_itemCode = item.code;
			m_itemLevel = item.level;
			m_equipCIdx = equipCIdx;
			
			SetDataAndShowPopup(item);
		}
		
		StartCoroutine( AlignTitleP() );
	}
	
	IEnumerator AlignTitleP()
	{
		// Alignment waits one frame so the layout reflects the data just set.
		yield return null;
		transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
	}
	
	protected override void OnSettingButtons()
	{
		base.OnSettingButtons();
		
		bool isKakao = SystemManager.Instance.userInfo.userLoginType == (byte)UserLoginType.Kakao;
		
		bool gradeMatches = false;
		switch ( m_itemGrade )
		{
			case cItemGrade.ItemGrade.rare:
			case cItemGrade.ItemGrade.legend:
			case cItemGrade.ItemGrade.epic:
				gradeMatches = true;
				break;
		}
		
		bool equipSlotMatches = false;
		switch ( m_equipSlot )
		{
			case cItemEquipStyle.ItemEquipStyle.arm:
			case cItemEquipStyle.ItemEquipStyle.body:
			case cItemEquipStyle.ItemEquipStyle.others:
			case cItemEquipStyle.ItemEquipStyle.wing:
				equipSlotMatches = true;
				break;
		}
		
		// The argument is true for that login type, or when the item is not both rare, legend or
		// epic grade and arm, body, others or wing slot. For example, an epic arm item with
		// another login type gives false.
		SetButtonStatus( isKakao || !( gradeMatches && equipSlotMatches ) );
	}
	
	protected override void OnCloseBtn ()
	{
		base.OnCloseBtn ();
		
		// wing открыт
		if(m_equipSlot == cItemEquipStyle.ItemEquipStyle.wing && m_itemLevel > 0)
		{
			m_wingPanel.Popup(m_itemCode, m_itemLevel, m_equipCIdx);
		}
	}
	
	protected override void OnSendMsgBtn ()
	{
		base.OnSendMsgBtn ();
		
		ui_stringTbl uiStringTbIL = DefaultDBAccessor.Instance.UIStringTable;
		// The share message is built from string rows 10005 and 10004, with the item name filled
		// into the content.
		string msgTitle 		  = uiStringTbIL.GetPreloadedRow(10005).text;
		
		string itemName = m_resultItem.LoadedItemName;
		
		string msgContent_Fmt    = uiStringTbIL.GetPreloadedRow(10004).text;
		string msgContent		 = string.Format(msgContent_Fmt, itemName);
	
		GlobalUIManager.instance.FriendMessageCtrl.PopupToSelect(msgTitle, msgContent, SNSMessageType.TreasureBox);
	}
}
