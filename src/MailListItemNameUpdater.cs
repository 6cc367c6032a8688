/*
 * Queues mail list items and, on DoIt, looks up their names one at a time. Each item-table query's
 * callback sets the name and advances a shared static enumerator to the next item, and Reset
 * clears the queue after the last one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MailListItemNameUpdater
{
	private static LinkedList<MailListItem> itemList = new LinkedList<MailListItem>();
	private static ItemInfoTbl  m_infoTbl = null;
	private static MailListItem	m_curitemCtrl = null;

	static LinkedList<MailListItem>.Enumerator m_enumerator;

	public static void AddItemToUpdate(MailListItem item)
	{
		itemList.AddLast(item);
	}

	public static void DoIt()
	{
		m_infoTbl = DefaultDBAccessor.Instance.ItemInfoTable;

		if (itemList.Count > 0)
		{
			m_enumerator = itemList.GetEnumerator();
			NameSettingChain();	
		}
	}

	public static void NameSettingChain()
	{
		if (m_enumerator.MoveNext())
		{
			m_curitemCtrl = m_enumerator.Current;
			if (m_curitemCtrl.ItemCode != -1)
			{
				m_infoTbl.Query(m_curitemCtrl.ItemCode, ItemTextCB, 1);
			}
			else			
			{
				// Items with code -1 are skipped by recursing straight to the next one.
				NameSettingChain();
			}
		}
		else 
		{
			Reset();
		}
	}

	public static void Reset()
	{
		m_infoTbl = null;
		try
		{
			m_enumerator.Dispose();
		}
		catch
		{
		}

		itemList.Clear();
	}

	private static void ItemTextCB(ItemTextInfo info)
	{
		m_curitemCtrl.SetItemText(info.name);

		m_curitemCtrl = null;

		NameSettingChain();
	}
}
