/*
 * Creates its ItemManager on first access and connects it to m_ownerChar, so that field must be
 * set before itemMgr is first read.
 */
using UnityEngine;

public class ItemSystem
{
	public BaseCharInfo m_ownerChar;

	protected ItemManager m_itemMgr;
	public virtual ItemManager	itemMgr 
	{ 
		get 
		{ 
			if(m_itemMgr == null)
			{
				m_itemMgr	= new ItemManager();
				m_itemMgr.Connect(this, m_ownerChar);
			}
			return m_itemMgr; 
		}
	}	
}
