/*
 * Shows a short message naming a dropped item for a few seconds. ReqDisplayString queries the item
 * info table by item code, with ShowMsg as the callback. ShowMsg formats the name into a cached
 * popup string and places the text and icon. If the user is alive, it restarts the panel and a
 * timer that dismisses it after m_showInterval seconds. The singleton is found under the
 * UIPanelManager's DropItemMsgPanel child, either on first access or in Start.
 */
using UnityEngine;
using System;
using System.Collections;


[System.Serializable]
public class DropItemMsgController : MonoBehaviour
{
	//
	// Inspector Exposed Fields
	//
	[SerializeField] float m_msgIconXOffset = -5.0f;
	[SerializeField] SpriteText m_msgText;
	[SerializeField] UIStateToggleBtn m_msgIcon;
	[SerializeField] float m_showInterval = 3.0f;
	
	//
	// Member variables
	// 

	static UIPanelBase s_panel = null;
	
	ItemInfoTbl m_infoTbl;
	ItemInfoTbl infoTbl {
		get {
			if (m_infoTbl == null) {
				m_infoTbl = DefaultDBAccessor.Instance.ItemInfoTable;
			}
			return m_infoTbl;
		}
	}

	string m_strMessage;

	
	//
	// Singleton
	// 
	static DropItemMsgController s_instance;
	public static DropItemMsgController Instance {
		get {
			if (s_instance == null) {
				StaticInit();
			}
			return s_instance;
		}
	}
	
	static void StaticInit()
	{
		s_panel = UIPanelManager.instance.transform.Find("DropItemMsgPanel").GetComponent<UIPanel>();
		s_instance = s_panel.GetComponentInChildren<DropItemMsgController>();
	}

	
	void Start()
	{
		StaticInit();
	}
	
	public static void ReqDisplayString(RecvDropItemOpenData itemOpenData)
	{
		string sql = "SELECT * FROM item_info where code = " + itemOpenData.code.ToString();

		Instance.infoTbl.m_selectCB = new SelectItemTextCB(Instance.ShowMsg);
		DefaultDBAccessor.Instance.BasicQuery(sql, Instance.infoTbl, TableCode.ITEM_INFO);
	}
	
	void ShowMsg(ItemTextInfo info)
	{
		// The popup string is fetched only once, and its "%s" wildcard is turned into "{0}" for
		// string.Format.
		if (m_strMessage == null) {
			PopupTbl popupTable = DefaultDBAccessor.Instance.PopupTable;
			string TableStr = popupTable.GetPreloadedRow(1017).text; 
			m_strMessage = SystemUtil.ConvertIntWildcardCpp2Csharp(TableStr, "%s", "{0}");
		}
		
		SetMsg(string.Format(m_strMessage, info.name));

		if (SystemManager.Instance.userInfo.user.alive)	
		{
			// Stopping the coroutines cancels the previous hide timer, so a new message gets its
			// full interval.
			StopAllCoroutines();
			s_panel.Dismiss();	// For fast switching panel.

			s_panel.BringIn();
			
			StartCoroutine(DelayAndTerminate());
		}
	}
	
	IEnumerator DelayAndTerminate()
	{
		yield return new WaitForSeconds(m_showInterval);
		TerminateShow();
	}
	
	
	// tool methods
	void SetMsg(string messageText)
	{
		m_msgText.Text = messageText;
		
		Transform icon = m_msgIcon.transform;
		Vector3 iconPos = icon.position;
		// The icon sits left of the text: text centred at x 0 with width 100 and the default
		// offset of -5 gives an icon x of -45.
		iconPos.x = m_msgText.transform.position.x - m_msgText.TotalWidth/2 - m_msgIconXOffset;
		icon.position = iconPos;
	}

	void TerminateShow()
	{
		// The hide is skipped while another panel is current, so it does not dismiss a panel shown
		// over the message.
		if (UIPanelManager.instance.CurrentPanel != null &&
			UIPanelManager.instance.CurrentPanel != s_panel) {
			return;
		}
		
		if (SystemManager.Instance.userInfo.user.alive)
		{
			s_panel.Dismiss();
		}
	}
}
