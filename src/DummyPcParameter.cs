/*
 * A PcParameter built from a Friend record instead of a character. InitWithoutCharInfo copies the
 * friend's job and level and recomputes equipment bonuses from the friend's equipped items. It
 * also builds a passive skill manager from the given profile skills. The character-based Init only
 * logs an error.
 */
using UnityEngine;

public class DummyPcParameter : PcParameter
{
	protected	ItemTableXmlLoader	m_itemTbl;
	
	private		PC_JOB				m_job;
	private		int					m_level;

	private		EquipAddedParam		m_equipAdded	=	new EquipAddedParam();

	public	override	EquipAddedParam		equipAdded			{	get {	return m_equipAdded;	}	}
	protected	ItemTableXmlLoader	itemTbl				{	get {	return m_itemTbl;		}	}
	protected	override	PC_JOB	Job					{	get {	return m_job;			}	}
	protected	override	int		Level				{	get {	return m_level;			}	}
	
	public override void Init (BaseCharInfo ownChar)
	{
		DebugUtil.Error("Do not use this initializer method");
	}
	
	public virtual void InitWithoutCharInfo(Friend friend, FriendProfileSkill[] skills)
	{
		m_itemTbl = SystemManager.Instance.itemTbl;
		
		m_job = friend.job;
		m_level = friend.level;

		ApplyItemStats(friend.m_equipItems);

		m_passiveSkilManager = new PassiveSkillManager();
		m_passiveSkilManager.InitFromFriendProfileSkill(skills);
	}
	
	public void ApplyItemStats (ItemContainer items)
	{
		// Bonuses are reset first so repeated calls do not stack. Each item's stats are then added
		// using its table entry, looked up by item code.
		m_equipAdded.Reset();
		
		int itemCount = items.GetItemCount();
		
		for (int i = 0; i < itemCount; ++i)
		{
			ClientItemData itemData = items.GetItem(i);
			
			ItemTableData itemTableData;
			itemTbl.GetItem((uint)itemData.code, out itemTableData);
					
			m_equipAdded.AddItemStat(itemData, itemTableData);
		}
	}
}
