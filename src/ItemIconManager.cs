/*
 * Adds item lookup to IconManager. itemMgr fetches the current user's item manager once and caches
 * it. GetSlotByItemID scans the slots in order and returns the first slot whose icon has the GUID,
 * or null.
 */
using UnityEngine;

public class ItemIconManager : IconManager
{
	private ItemManager m_itemMgr = null;

	public ItemManager itemMgr
	{
		get
		{
			if(m_itemMgr==null)
			{
				m_itemMgr = SystemManager.Instance.userInfo.user.reactor.itemMgr;
			}

			return m_itemMgr;
		}
	}

	/// <summary>
	/// iid 에 해당하는 아이콘을 찾아. 그 아이콘의 슬롯을 반환합니다.
	/// </summary>
	public UIIconSlot GetSlotByItemID(int item_gu_id)
	{
		int maxCount = SlotCount;
		for (int i = 0; i < maxCount; i++)
		{
			if(GetIcon(i)==null)
			{continue;}

			if(((ItemIcon)GetIcon(i)).item_gu_id==item_gu_id)
			{return GetSlot(i);}
		}

		return null;
	}
}
