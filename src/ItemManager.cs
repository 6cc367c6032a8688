/*
 * Holds one character's items in two keyed containers, inventory and equipped, and keeps them
 * disjoint because every push rejects a key already present in either one. Connect stores the
 * owner, and InitializeFromUserInfo then loads the item table and fills both containers; the equip
 * checks read the owner's job and level, so Connect must run first. Equipping and unequipping move
 * an item between the containers, change the costume graphics and rebuild equipAdded from every
 * equipped item. Iorder is the slot index (0–9) for equipped items and an ordering value for
 * inventory items, and m_MaxIorder tracks the highest value seen. Each container has one shared
 * enumerator, driven by a Ready/GetNext pair.
 */
using System.Collections.Generic;
public class ItemManager
{
	/// <summary>
	/// TryItemLvup refuses an item already at level 7, TryItemLvUpTo refuses any target above 7,
	/// and IsBelowLevelMax compares levelup_count, not level, against this cap.
	/// </summary>
	static public	int		m_itemLvMax				= 7;		// 아이템 흔련 횟수 제한	
	static public	int		m_enchantEffectLimitLv	= 5;		// 인첸트 이펙트 최대 단계
	static	public	int		m_enchantWingShowLevel	= 5;		// 인첸트 날개 제한				

	/// <summary>
	/// Set by Connect; CanEquip reads its Job and Level, and TryItemUse sends the HP/MP refills to
	/// it.
	/// </summary>
	protected		BaseCharInfo			m_owner;
		
	private			bool					m_connect	= false;
	public	bool							connect { get { return m_connect; } }
	protected		bool					m_ready		= false;
	public	bool							ready { get { return m_ready; } }
			
	/// <summary>
	/// isQuickSlotFull reports full once this many equipped items have the quickslot style;
	/// FindEquipPos also gives that style exactly three positions, 6 to 8.
	/// </summary>
	private			 int 			m_quickSlotMax	= 3;		
	private			ItemContainer  	m_inventory		= new ItemContainer();
	private			ItemContainer	m_equip			= new ItemContainer();
	/// <summary>
	/// The values run 0 to 9 and line up with FindEquipPos: arm 0, body 1, others 2–5, quick slots
	/// 6–8, wing 9.
	/// </summary>
	public enum EquipPosType { Weapon, Armor, Earring, Necklace, Bracelet, Ring, QuickSlotA, QuickSlotB, QuickSlotC, Wing }
	public enum SlotType { HERO_ITEM_SLOT = 0 }

	/// <summary>
	/// Shared cursors: a Ready call replaces the current one, so starting a second walk of the same
	/// container (GetInvenFromItemCode and isQuickSlotFull do this) abandons any walk already in
	/// progress.
	/// </summary>
	private			IEnumerator<ClientItemData>		m_invenEnum;	// 보유리스트
	private			IEnumerator<ClientItemData>		m_equipEnum;	// 장착리스트

	protected		ItemTableXmlLoader				m_itemTbl;
	public	ItemTableXmlLoader itemTbl		{ get { return m_itemTbl; }}	

	protected		ActorCostumeChanger				m_costumeChanger;
	public	ActorCostumeChanger costumeChanger	{ get { return m_costumeChanger; }}

	private			EquipAddedParam					m_equipAdded = new EquipAddedParam();
	public	EquipAddedParam	equipAdded			{ get { return m_equipAdded; }}

	// 최대 아이오더값을 구한다. 소트 및 스왑을 할때를 대비해서.
	private			int								m_MaxIorder = -1;
	/// <summary>
	/// m_MaxIorder starts at -1, so on an empty manager the first newMaxIorder returns 0. Example:
	/// after pushes with Iorder 3 and 12, newMaxIorder returns 13 and the next call returns 14.
	/// </summary>
	public	void	checkMaxIorder(int iOrder)		{ if(m_MaxIorder < iOrder)	m_MaxIorder = iOrder; }
	public	int		newMaxIorder()					{ m_MaxIorder++; return m_MaxIorder; }

	// 0. 초기화 & 커넥트
	public void Connect(ItemSystem itemSys, BaseCharInfo owner)
	{
		// itemSys is not used here; only the owner is kept.
		m_owner	= owner;
		m_connect	= true;
	}
	/// <summary>
	/// The item table must be assigned before the equip load, because each equip push runs CanEquip
	/// and FindEquipPos, which look items up in it; ready is set only after both loads.
	/// </summary>
	public virtual void InitializeFromUserInfo(BaseCharInfo charInfo)
	{
		m_costumeChanger	= charInfo.GetComponent<ActorCostumeChanger>();
		// Runs before any equipment is loaded; each accepted equip push then calls ChangeCostume
		// for its own item.
		costumeChanger.ChagneBaseArm();

		m_itemTbl			= SystemManager.Instance.itemTbl;
		UserInfoSystem userInfoSys	= SystemManager.Instance.userInfo;

		InitializeInvenFromUserInfo(userInfoSys);
		InitializeEquipFromUserInfo(userInfoSys);

		m_ready	= true;
	}

	public void InitializeInvenFromUserInfo(UserInfoSystem userInfoSys)
	{
		// When invenItems is null, the current inventory is left as it is, but it is still sorted
		// below.
		if(userInfoSys.invenItems != null)
		{
			m_inventory.Clear();
			foreach(ServerItemData svrData in userInfoSys.invenItems)
			{
				// A rejected item is logged and skipped. Once the inventory reaches invenMax,
				// every remaining item is dropped with the full code.
				TryPushInvenFromServer(svrData);
			}
		}
		InvenSort();
	}

	/// <summary>
	/// Positions 6–8 are the quick-slot positions that FindEquipPos gives to quickslot items.
	/// </summary>
	private static bool itemInPotionSlot(int iorder)
	{
		return (iorder >= 6 && iorder <= 8);
	}

	/// <summary>
	/// With minimumUpdate false, all equipment is replaced from the server list. With it true, only
	/// the items in positions 6–8 are removed and re-added, and every other equipped item stays.
	/// </summary>
	public void InitializeEquipFromUserInfo(UserInfoSystem userInfoSys, bool minimumUpdate = false)
	{
		if(userInfoSys.selected_equipItems != null)
		{
			if (!minimumUpdate)
			{
				m_equip.Clear();
			}
			else
			{
				// Matches are gathered first and removed afterwards, so m_equip is not modified
				// while it is being enumerated.
				List<ClientItemData> remove = new List<ClientItemData>();
				foreach (ClientItemData item in m_equip)
				{
					if (itemInPotionSlot(item.Iorder))
					{
						//potion, add to remove
						remove.Add(item);
					}
				}
				foreach (ClientItemData item in remove)
				{
					m_equip.Remove(item);
				}
			}

			for (int i = 0; i < userInfoSys.selected_equipItems.Length; ++i)
			{
				bool shouldAdd = true;
				if (minimumUpdate)
				{
					// A ClientItemData is built only to read the server's Iorder;
					// TryPushEquipFromServer builds its own copy.
					int iorder = new ClientItemData(userInfoSys.selected_equipItems[i]).Iorder;
					shouldAdd = itemInPotionSlot(iorder);
				}

				if (shouldAdd)
					TryPushEquipFromServer(userInfoSys.selected_equipItems[i]);
			}
		}
	}

	/// <summary>
	/// Unlike InitializeInvenFromUserInfo, this does not sort the inventory afterwards.
	/// </summary>
	public void InitializeInvenFromEvolutionData(EvolutionListData evData)
	{
		m_inventory.Clear();
		for(int i=0, end=evData.inven.Length;i<end;++i)
		{
			ClientItemData itemData		= new ClientItemData(evData.inven[i]);
			TryPushInven(itemData.iid, itemData);
		}		
	}

	// 1. push
	public static ClientItemData MakeItemData(ServerItemData data)
	{
		ClientItemData clientItem	= new ClientItemData(data);
		return clientItem;
	}
	public bool TryPushInvenFromServer(ServerItemData data)
	{
		ClientItemData clientItem	= MakeItemData(data);

		return TryPushInven(clientItem.iid, clientItem); 
	}
	public bool TryPushEquipFromServer(ServerItemData data)
	{
		ClientItemData clientItem	= MakeItemData(data);

		// findEmptyPos is false, so the slot stored in the server's Iorder is kept as it is.
		return TryPushEquip(clientItem.iid, clientItem, false);
	}	

	/// <summary>
	/// Callers pass data.iid as the key. The duplicate checks use the key, while the container
	/// receives only data.
	/// </summary>
	public	bool TryPushInven(int key, ClientItemData data)
	{
		InvenAddResultCode rst = PushInven(key, data);
		if(rst != InvenAddResultCode.success)
		{
			DebugUtil.Error("ItemManager:TryPushInven is error code = " + rst);
			return false;
		}
		return true;
	}
	public	bool TryPushEquip(int key, ClientItemData data, bool findEmptyPos)
	{
		EquipResultCode rst = PushEquip(key, data, findEmptyPos);
		if(rst != EquipResultCode.success)
		{
			DebugUtil.Warning("ItemManager:TryPushEquip is error key\t = " + key + ", code = " + data.code + ", reson = " + rst);
			return false;
		}
		return true;
	}
	
	//private functions
	private InvenAddResultCode	PushInven(int key, ClientItemData data)
	{
		// The checks run in this order, so a full inventory reports full even when the key is also
		// a duplicate.
		if(isInvenFull()) 			return InvenAddResultCode.full;	// 인벤에 자리가 없으면 full
		if(m_inventory.Contains(key))	return InvenAddResultCode.overlaped_inven_Key;
		if(m_equip.Contains(key))		return InvenAddResultCode.overlaped_equip_key;

		// Raising the maximum here means a later DoUnEquip gives the returning item an Iorder
		// above every loaded one.
		checkMaxIorder(data.Iorder);

		m_inventory.AddData(data);

		return InvenAddResultCode.success;
	}
	/// <summary>
	/// There is no capacity check for equipment; an item is refused only for a duplicate key, a
	/// failed CanEquip or no free position.
	/// </summary>
	private EquipResultCode		PushEquip(int key, ClientItemData data, bool findEmptyPos)
	{
		if(m_inventory.Contains(key))	return EquipResultCode.overlaped_inven_Key;
		if(m_equip.Contains(key))		return EquipResultCode.overlaped_equip_key;
		
		EquipResultCode rst = CanEquip(data);
		if(rst != EquipResultCode.success)
			return rst;

		// When true, FindEquipPos picks the slot and overwrites Iorder. Any negative position,
		// such as full, rejects the item with full.
		if(findEmptyPos)
		{
			ItemEquipPos pos = FindEquipPos(data.code);
			if(pos < 0)		return EquipResultCode.full;
			data.Iorder	= (int)pos;
		}

		// The costume changes before the item is stored, and equipAdded is then rebuilt from all
		// equipped items, including this one.
		ProcessEquipGraphic(data);

		m_equip.AddData(data);	
		CalcEquipAdded();

		return EquipResultCode.success;
	}

	// 2. 정보추출
	public static bool		IsValidEquipPos(int pos)		
	{ 
		// Exactly ten positions are valid, 0 through 9.
		if(pos < 0 || pos >= 10)	return false;
		return true;
	}
	/// <summary>
	/// Arm, body and wing items always get the fixed positions 0, 1 and 9, even if those are
	/// occupied. Others and quickslot items get the first free position in their range. Example:
	/// with quick slots 6 and 7 taken it returns 8; with 6, 7 and 8 taken the scan reaches 9, which
	/// is past pos_8, so it returns full.
	/// </summary>
	public	ItemEquipPos	FindEquipPos(int itemCode)
	{
		ItemTableData itemTD	= m_itemTbl.GetItem((uint)itemCode);
		ItemEquipPos pos		= ItemEquipPos.pos_0;

		switch(itemTD.m_equip_slot)
		{
			case cItemEquipStyle.ItemEquipStyle.arm:
				pos	= ItemEquipPos.pos_0;;
				break;
			case cItemEquipStyle.ItemEquipStyle.body:
				pos	= ItemEquipPos.pos_1;
				break;
			case cItemEquipStyle.ItemEquipStyle.others:
				// The loop body is empty; it only advances pos until no equipped item has that
				// Iorder.
				for(pos=ItemEquipPos.pos_2; isSamePosInEquip(pos); pos++);
				if(pos > ItemEquipPos.pos_5)	return ItemEquipPos.full;
				break;
			case cItemEquipStyle.ItemEquipStyle.quickslot:
				for(pos=ItemEquipPos.pos_6; isSamePosInEquip(pos); pos++);
				if(pos > ItemEquipPos.pos_8)	return ItemEquipPos.full;
				break;
			case cItemEquipStyle.ItemEquipStyle.wing:
				pos	= ItemEquipPos.pos_9;
				break;
			default:
				pos	= ItemEquipPos.invalid;
				break;
		}
		return pos;
	}
	
	// 3. 카운팅
	private bool	isSamePosInEquip(ItemEquipPos findPos)
	{
		// A linear scan that compares each equipped item's Iorder with the position.
		foreach(ClientItemData data in m_equip)
		{
			if(data.Iorder == (int)findPos)
				return true;
		}
		return false;
	}
	public	int		GetInvenCount()	{ return m_inventory.Count; }
	public	int		GetEquipCount()	{ return m_equip.Count; }

	/// <summary>
	/// Example: code 1203 at level 4 gets Iorder 12034. The inventory is not re-sorted here.
	/// </summary>
	public void InvenReordering()
	{
		foreach(ClientItemData data in m_inventory)
		{
			data.Iorder	= data.code * 10 + data.level;
			checkMaxIorder(data.Iorder);
		}
	}

	public void InvenSort()
	{
		m_inventory.Sort();
	}

	public void EquipSort()
	{
		m_equip.Sort();
	}

	// 4. 리스트 Enum
	public void ReadyInvenEnum(int startID)
	{		
		// MoveNext is called startID times with its results ignored, so the first GetNextInven
		// then returns the element at index startID.
		m_invenEnum		= m_inventory.GetEnumerator();
		
		while( startID-- > 0)	m_invenEnum.MoveNext();
	}

	/// <summary>
	/// Must follow ReadyInvenEnum. When the walk ends, it sets data to null and disposes the
	/// enumerator.
	/// </summary>
	public bool GetNextInven(ref ClientItemData data)			
	{ 
		bool rst		= m_invenEnum.MoveNext(); 
		if(rst)
		{
			data	= m_invenEnum.Current;
		}
		else
		{
			data	= null;
			m_invenEnum.Dispose();
		}
		return rst;
	}

	public void ReadyEquipEnum(int startID)
	{		
		m_equipEnum		= m_equip.GetEnumerator();
		while( startID-- > 0)	m_equipEnum.MoveNext();
	}

	/// <summary>
	/// Same as GetNextInven, but for the equip cursor, with an out parameter.
	/// </summary>
	public bool GetNextEquip(out ClientItemData data)				
	{ 
		bool rst		= m_equipEnum.MoveNext(); 
		if(rst)
		{
			data		= m_equipEnum.Current;
		}
		else
		{
			data		= null;
			m_equipEnum.Dispose();
		}
		return rst;
	}
		
	// 5. 정보 반환
	public	ClientItemData GetItemFromGUID(int item_gu_id)
	{
		ClientItemData data = GetInvenFromGUID(item_gu_id);
		if(data == null)
		{
			data	= GetEquipFromGUID(item_gu_id);
		}
		return data;
	}

	public	ClientItemData GetInvenFromGUID(int item_gu_id)
	{
		if(!m_inventory.Contains(item_gu_id))
		{
			return null;
		}
		return m_inventory[item_gu_id];
	}

	public	ClientItemData GetEquipFromGUID(int item_gu_id)
	{
		if(!m_equip.Contains(item_gu_id))
		{
			return null;
		}
		return m_equip[item_gu_id];
	}

	/// <summary>
	/// Returns the first match in enumeration order, looking in the inventory before the equipment.
	/// </summary>
	public ClientItemData GetItemFromItemCode(int item_code)
	{
		ClientItemData data = GetInvenFromItemCode(item_code);
		if(data == null)
		{
			data	= GetEquipFromItemCode(item_code);
		}
		return data;
	}

	/// <summary>
	/// Resets the shared inventory cursor and returns as soon as it finds a match.
	/// </summary>
	public ClientItemData GetInvenFromItemCode(int item_code)
	{
		ClientItemData enumData	= null;
		ReadyInvenEnum(0);
		int i=0;
		while(GetNextInven(ref enumData))
		{
			if(enumData.code == item_code)	return enumData;
			i++;
		}
		return null;
	}

	public ClientItemData GetEquipFromItemCode(int item_code)
	{
		ClientItemData enumData	= null;
		ReadyEquipEnum(0);
		int i=0;
		while(GetNextEquip(out enumData))
		{
			if(enumData.code == item_code)	return enumData;
			i++;
		}
		return null;
	}

	public ItemTableData GetTabledataInvenFromGUID(int item_gu_id)
	{
		if(!m_inventory.Contains(item_gu_id))
		{
			DebugUtil.Error("ItemManager:GetTabledataInvenFromGUID error id = " + item_gu_id);
			return null;
		}
		return m_itemTbl.GetItem((uint)m_inventory[item_gu_id].code);
	}

	public ItemTableData GetTabledataEquipFromGUID(int item_gu_id)
	{
		if(!m_equip.Contains(item_gu_id))
		{
			DebugUtil.Error("ItemManager:GetTabledataEquipFromGUID error id = " + item_gu_id);
			return null;
		}
		return m_itemTbl.GetItem((uint)m_equip[item_gu_id].code);
	}

	public cItemEquipStyle.ItemEquipStyle		GetInvenItemEquipPos(int item_gu_id)
	{
		if(!m_inventory.Contains(item_gu_id))
		{
			DebugUtil.Error("ItemManager:GetInvenItemEquipPos error id = " + item_gu_id);
			return cItemEquipStyle.ItemEquipStyle.none;
		}
		return m_itemTbl.GetItem((uint)m_inventory[item_gu_id].code).m_equip_slot;
	}

	/// <summary>
	/// This overload looks in both containers, so it also accepts an item that is already equipped.
	/// </summary>
	public EquipResultCode		CanEquip(int item_gu_id)
	{
		ClientItemData data		= GetItemFromGUID(item_gu_id);
		if(data == null)		return EquipResultCode.cannot_find;		
		return CanEquip(data);
	}	
	/// <summary>
	/// The checks run in order: table entry, job (NONE allows any job), owner level, class junk or
	/// none, slot style none, then a free position for quickslot and others items. Only the first
	/// failure is reported; for example, an owner at level 9 with a limit of 10 gets lv_limit even
	/// if the item is junk.
	/// </summary>
	private EquipResultCode		CanEquip(ClientItemData item)
	{
		EquipResultCode rst		= EquipResultCode.success;

		ItemTableData itemTD	= m_itemTbl.GetItem((uint)item.code);
		if(itemTD == null)
		{
			DebugUtil.Error("ItemManager:CanEquip is error! code = " + item.code);
			rst	= EquipResultCode.cannot_find;
			return rst;
		}

		if(itemTD.m_job_limit != PC_JOB.NONE && m_owner.Job != itemTD.m_job_limit)
		{
			rst	= EquipResultCode.job_limit;
		}
		else
		if(m_owner.Level < itemTD.m_level_limit)
		{
			rst	= EquipResultCode.lv_limit;
		}
		else
		if(itemTD.m_class == cItemClass.ItemClass.junk || itemTD.m_class == cItemClass.ItemClass.none)
		{
			rst	= EquipResultCode.cannot_equip;
		}
		else
		{
			if(itemTD.m_equip_slot == cItemEquipStyle.ItemEquipStyle.none)
			{
				return EquipResultCode.cannot_equip;
			}

			// Arm, body and wing items are not checked for occupancy, because FindEquipPos always
			// gives them a fixed position.
			if(itemTD.m_equip_slot == cItemEquipStyle.ItemEquipStyle.quickslot || itemTD.m_equip_slot == cItemEquipStyle.ItemEquipStyle.others)
			{
				ItemEquipPos pos = FindEquipPos(item.code);
				if(pos < 0)
				{
					rst	= EquipResultCode.slot_full;
				}
			}
		}
		return rst;
	}

	// 6. 인벤 이큅 아웃
	public void DoEquip(int item_gu_id)				
	{
		// The item must leave the inventory before the push, because PushEquip rejects a key that
		// is still in the inventory. PushEquip itself calls ProcessEquipGraphic and
		// CalcEquipAdded, so both run a second time on success. If the push is refused, the item
		// has already been removed from the inventory and is not put back.
		ClientItemData data = GetInvenFromGUID(item_gu_id);

		ProcessEquipGraphic(data);

		m_inventory.Remove(item_gu_id);
		TryPushEquip(item_gu_id, data, true);

		CalcEquipAdded();
	}	
				
	/// <summary>
	/// The inventory is checked first. Removing an equipped item here does not reset graphics or
	/// recompute equipAdded.
	/// </summary>
	public bool RemoveItem(int item_gu_id)
	{
		if(!m_inventory.Contains(item_gu_id))
		{
			if(!m_equip.Contains(item_gu_id))
			{
				DebugUtil.Error("RemoveItem: error! id = " + item_gu_id);
				return false;
			}
			m_equip.Remove(item_gu_id);
			return true;
		}

		m_inventory.Remove(item_gu_id);
		return true;
	}

	public bool RemoveItemInven(int item_gu_id)
	{
		if(!m_inventory.Contains(item_gu_id))
		{
			DebugUtil.Error("RemoveItem: error! id = " + item_gu_id);
			return false;
		}

		m_inventory.Remove(item_gu_id);
		return true;
	}

	/// <summary>
	/// Example: nps 3 with rmvCount 5 leaves -2, so the item is removed. nps 3 with rmvCount 1
	/// leaves 2, and the item stays.
	/// </summary>
	public	bool RemoveItemInvenCount(int itemGUID, int rmvCount)
	{
		if(!m_inventory.Contains(itemGUID))
		{
			DebugUtil.Error("RemoveItemInvenCount: error! id = " + itemGUID);
			return false;
		}

		m_inventory[itemGUID].nps	-= rmvCount;
		if(m_inventory[itemGUID].nps <= 0)
		{
			return RemoveItemInven(itemGUID);
		}
		return true;
	}

	public bool RemoveItemEquip(int item_gu_id)
	{
		if(!m_equip.Contains(item_gu_id))
		{
			DebugUtil.Error("RemoveItemEquip: error! id = " + item_gu_id);
			return false;
		}
		m_equip.Remove(item_gu_id);

		return true;
	}

	private void	ProcessEquipGraphic(ClientItemData item)
	{
		m_costumeChanger.ChangeCostume((uint)item.code, item.level);
	}

	// 7. 이큅 아웃
	public void DoUnEquip(int item_gu_id)
	{
		// The item leaves the equipment before it enters the inventory, and AddData is called
		// directly, so isInvenFull is not checked. The new Iorder from newMaxIorder places it
		// after every known order.
		ClientItemData data		= GetEquipFromGUID(item_gu_id);
		ItemTableData  itemTD	= m_itemTbl.GetItem((uint)data.code);

		m_equip.Remove(item_gu_id);

		data.Iorder				= newMaxIorder();
		m_inventory.AddData(data);

		cItemEquipStyle.ItemEquipStyle equipStyle	= itemTD.m_equip_slot;

		// Only arm, body and wing items reset a costume part; others and quickslot items change no
		// graphics.
		switch(equipStyle)
		{
			case cItemEquipStyle.ItemEquipStyle.arm:
				m_costumeChanger.ChagneBaseArm();
			break;

			case cItemEquipStyle.ItemEquipStyle.body:
				m_costumeChanger.ChangeBaseBody();
				break;

			case cItemEquipStyle.ItemEquipStyle.wing:
				m_costumeChanger.UnEquipWing();
				break;
		}
		CalcEquipAdded();
	}
	
	private void	CalcEquipAdded()
	{
		// Reset first, then add the stats of every equipped item, so the totals never count an
		// item twice.
		m_equipAdded.Reset();

		IEnumerator<ClientItemData> enumEquip = m_equip.GetEnumerator();
		ClientItemData data = null;
		ItemTableData  tblData = null;
		while(enumEquip.MoveNext())
		{
			data	= enumEquip.Current;
			tblData	= m_itemTbl.GetItem((uint)data.code);

			m_equipAdded.AddItemStat(data, tblData);
		}
	}

	/// <summary>
	/// outList is cleared first. Items are matched by the slot style in the item table, not by
	/// their Iorder position.
	/// </summary>
	public void GetEquipListBySlotType(cItemEquipStyle.ItemEquipStyle equipPos, ref List<ClientItemData> outList)
	{
		outList.Clear();

		IEnumerator<ClientItemData> enumEquip = m_equip.GetEnumerator();
		ClientItemData data = null;
		ItemTableData  tblData = null;
		while(enumEquip.MoveNext())
		{
			data	= enumEquip.Current;
			tblData	= m_itemTbl.GetItem((uint)data.code);

			if(tblData.m_equip_slot == equipPos)
				outList.Add(data);
		}
	}

	/// <summary>
	/// Example: level 6 becomes 7 and levelup_count goes up by 1 through IncLevelup_count; an item
	/// at level 7 is refused. Each success sets vested to 1 and rebuilds the equip stats.
	/// </summary>
	public	bool	TryItemLvup(int item_gu_id)	// 낮은 단계 업그레이드는 관련템 하나하나 사용하자
	{
		ClientItemData data	= GetItemFromGUID(item_gu_id);
		if(data == null)
		{
			DebugUtil.Error("TryItemLvup: error Can't find id = " + item_gu_id);
			return false;
		}

		if(data.level >= m_itemLvMax)
		{
			DebugUtil.Error("TryItemLvup: error lv max");
			return false;
		}
		data.level++;
		
		IncLevelup_count(item_gu_id);

		data.vested	 = 1;

		CalcEquipAdded();

		return true;
	}

	public	bool	TryItemLvUpTo(int itemGUID, int toLevel)	// 낮은 단계 업그레이드는 관련템 하나하나 사용하자
	{
		ClientItemData data	= GetItemFromGUID(itemGUID);
		if(data == null)
		{
			DebugUtil.Error("TryItemLvUpTo: error Can't find id = " + itemGUID);
			return false;
		}

		// A target at or below the current level gives lvDiff 0, which still succeeds, sets vested
		// and recalculates. Example: level 3 to 6 adds 3 to both level and levelup_count, while 3
		// to 8 is refused because 8 is above 7.
		int lvDiff	= UnityEngine.Mathf.Max(toLevel - data.level, 0);

		if(data.level + lvDiff > m_itemLvMax)
		{
			DebugUtil.Error("TryItemLvUpTo: error lv max");
			return false;
		}
		data.level			+= lvDiff;
		data.levelup_count	+= lvDiff;
		data.vested			 = 1;

		CalcEquipAdded();

		return true;
	}

	public	bool	CanLevelUp(int item_gu_id)
	{
		ClientItemData data	= GetItemFromGUID(item_gu_id);
		if(data == null)
		{
			return false;
		}
		return CanLevelUp(data);
	}

	private	bool	CanLevelUp(ClientItemData item)
	{
		// Only weapon and armor items can level up, and only if their grade is not none, normal or
		// max.
		ItemTableData itemTD	= itemTbl.GetItem((uint)item.code);

		if(	itemTD.m_class != cItemClass.ItemClass.weapon	&& 
			itemTD.m_class != cItemClass.ItemClass.armor		)
		{
			return false;				
		}

		switch(itemTD.m_grade)
		{
			case cItemGrade.ItemGrade.none:
			case cItemGrade.ItemGrade.normal:
			case cItemGrade.ItemGrade.max:
				return false;
		}
		return true;
	}

	public	bool	IsBelowLevelMax(int item_gu_id)
	{
		ClientItemData data	= GetItemFromGUID(item_gu_id);
		if(data == null)
		{
			return false;
		}
		return IsBelowLevelMax(data);
	}

	private	bool	IsBelowLevelMax(ClientItemData item)
	{
		// Counts levelup_count, not level. TryItemLvReset clears level but leaves levelup_count,
		// so the count keeps moving toward the cap across resets.
		if(item.levelup_count >= m_itemLvMax)
		{
			return false;				
		}
		return true;
	}

	public	void	IncLevelup_count(int item_gu_id)
	{
		ClientItemData data	= GetItemFromGUID(item_gu_id);
		if(data == null)
		{
			DebugUtil.Error("IncLevelup_count: error Can't find id = " + item_gu_id);
			return ;
		}
		data.levelup_count++;
	}

	public	bool	TryItemLvReset(int item_gu_id)
	{
		ClientItemData data	= GetItemFromGUID(item_gu_id);
		if(data == null)
		{
			DebugUtil.Error("TryItemLvReset: error Can't find id = " + item_gu_id);
			return false;
		}
		// Only level is set back to 0; levelup_count and vested stay as they are.
		data.level	= 0;
		return true;
	}

	public	bool		isInvenFull()
	{
		// invenMax is read from the user info on every call; the inventory is full once Count
		// reaches it.
		if(m_inventory.Count < SystemManager.Instance.userInfo.invenMax) return false;
		return true;
	}

	public bool	isQuickSlotFull()
	{
		int count	= 0;

		ClientItemData enumData	= null;
		ReadyEquipEnum(0);
		ItemTableData itemData	= null;
		int i = 0;
		// Uses the shared equip cursor, so any equip walk already in progress is reset.
		while(GetNextEquip(out enumData))
		{
			itemData	= itemTbl.GetItem((uint)enumData.code);
			if(itemData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.quickslot)
			{
				count++;
			}
			i++;
		}
		return (count >= m_quickSlotMax);
	}

	/// <summary>
	/// Only equipped items can be used. The result is the remaining nps, or -1 on failure.
	/// </summary>
	public	int		TryItemUse(int item_gu_id)
	{
		ClientItemData data		= GetEquipFromGUID(item_gu_id);
		if(data == null)
		{
			DebugUtil.Error("TryItemUse: can't find id = " + item_gu_id);
			return -1;
		}

		ItemTableData itemTD	= itemTbl.GetItem((uint)data.code);
		
		if(itemTD.isConsume() == false)
		{
			DebugUtil.Error("TryItemUse: not consume = " + item_gu_id);
			return -1;
		}

		// With both fills positive, one combined call is made. With fill_hp 50 and fill_mp 0, only
		// HP is raised.
		if(itemTD.m_fill_hp > 0 && itemTD.m_fill_mp > 0)
		{
			m_owner.IncreaseHMP_ByItem(itemTD.m_fill_hp, itemTD.m_fill_mp);
		}
		else if(itemTD.m_fill_hp > 0)
		{
			m_owner.IncreaseHP_ByItem(itemTD.m_fill_hp);
		}
		else if(itemTD.m_fill_mp > 0)
		{
			m_owner.IncreaseMP_ByItem(itemTD.m_fill_mp);
		}

		data.nps--;
		// Example: nps 1 drops to 0, the item leaves the equipment, and 0 is returned from the
		// object that was just removed.
		if(data.nps < 1)
		{
			RemoveItemEquip(data.iid);
		}

		return data.nps;
	}
}
