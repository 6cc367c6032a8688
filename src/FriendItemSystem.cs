/*
 * Lazily creates a FriendItemManager on first access, connects it once, and returns it.
 */
using UnityEngine;

public class FriendItemSystem : ItemSystem
{
	public override ItemManager itemMgr
	{
		get
		{
			if(m_itemMgr == null)
			{
				m_itemMgr = new FriendItemManager();
				m_itemMgr.Connect(this, m_ownerChar);
			}
			
			return m_itemMgr;
		}
	}
}
