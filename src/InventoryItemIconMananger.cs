/*
 * Drives a 4-by-5 inventory grid of item icons. It sets the grid size, keeps one stat-comparison
 * arrow per slot, and handles slot clicks, equipping and removal. ScanSlot fills the arrow array,
 * so it must run before OnAfterClearIconObj or UpdateCompareIcon read it. A click on an occupied
 * slot opens the hero equip panel unless the inventory controller is locked. Equipping and removal
 * both detach the slot's icon first and then ask itemMgr. Both end with
 * invenCtrler.UpdateInventory to refresh the view.
 */
using UnityEngine;

public class InventoryItemIconMananger : HeroItemIconManager
{
	/// <summary>
	/// One arrow per slot, in the order GetComponentsInChildren returns them. UpdateCompareIcon
	/// reads it by slot index, so it needs at least SlotCount entries.
	/// </summary>
	protected ItemStatCompIcon[] m_compIcons;

	protected override void Initialize()
	{
		base.Initialize();
		// Four rows times five columns gives 20 slots.
		m_rowCount = 4;
		m_colCount = 5;
	}
	public override void ScanSlot()
	{
		base.ScanSlot();
		m_compIcons = GetComponentsInChildren<ItemStatCompIcon>();
	}
	protected override void OnAfterClearIconObj()
	{
		base.OnAfterClearIconObj();
		foreach(ItemStatCompIcon icon in m_compIcons)
		{
			icon.Reset();
		}
	}
	protected override void ProcessClick(int oldIndex)
	{
		// While locked, a click does nothing. Otherwise the panel receives the controller, the
		// clicked item's GUID and its slot index.
		if (!invenCtrler.Locked)
		{
			DynamicUISystem dynamicUISystem = UIPanelManager.instance.GetComponent<DynamicUISystem>();
			dynamicUISystem.DoLoadUI(UIPanelType.UIInvenHeroEquip, invenCtrler, false, GetIcon(oldIndex).item_gu_id,// item
								oldIndex);	// oldIndex
		}		
	}

	public void UpdateCompareIcon()
	{
		int maxCount = SlotCount;
		for (int i = 0; i < maxCount; i++)
		{ 
			ItemIcon icon = (ItemIcon)GetIcon(i);

			// Empty slots and item code 0 hide the arrow. Other slots are compared against what is
			// equipped, using the item's enchant level.
			if( icon != null && icon.item_code != 0 )
			{
				m_compIcons[i].CompareAndShow(icon.item_code,icon.item_data.level);
			}
			else
			{
				m_compIcons[i].Reset();			
			}
		}
	}

	public bool ProcessEquip(int oldIndex)
	{		
		// If the check fails, an error is shown and the icon stays in its slot, so nothing else
		// changes.
		EquipResultCode result = itemMgr.CanEquip(GetIcon(oldIndex).item_gu_id);
		// 동급 이상의 장비를 착용할 수 있습니다.
		if (result != EquipResultCode.success)
		{
			DisplayEquipErrorMessage(result);
			return false;
		}

		// Detaching before Resort leaves oldIndex empty, which Resort fills by shifting the
		// following icons left.
		UIIcon icon = GetSlot(oldIndex).DetachIcon(); //방금 떨어져 나온 아이콘
		ItemIcon item_icon = (ItemIcon)icon;
		ClientItemData data = itemMgr.GetInvenFromGUID(item_icon.item_gu_id);
		
		EquipSlot slot = itemMgr.FindEquipPos(data.code);

		// The equip slot, cast to int, indexes the equip window. Whatever was there is unequipped
		// in itemMgr before the new item is equipped.
		UIIcon lastIcon = invenCtrler.equip.DettachIcon((int)slot);	//장비창에서 기존에 착용하고 있던 아이콘
		if (lastIcon)
		{
			ItemIcon last_item_icon = (ItemIcon)lastIcon;
			itemMgr.DoUnEquip(last_item_icon.item_gu_id);
		}

		// After the shift, the previously equipped icon, if any, goes into the first gap in the
		// inventory.
		Resort(lastIcon, oldIndex);

		invenCtrler.equip.AttachIconSimple((int)slot, icon.gameObject);

		itemMgr.DoEquip(item_icon.item_gu_id);

		invenCtrler.UpdateInventory();
		
		return true;
	}

	public bool ProcessRemove(int oldIndex)
	{
		//착용중인 장비가 아님
		ItemIcon icon = (ItemIcon)GetSlot(oldIndex).DetachIcon();

		// If the manager refuses removal the icon is not destroyed and the inventory is refreshed.
		if (!itemMgr.RemoveItemInven(icon.item_gu_id))
		{
			invenCtrler.UpdateInventory();
			return false;
		}

		Object.Destroy(icon.gameObject);

		//아이콘 정렬
		invenCtrler.UpdateInventory();
		return true;
	}

	public bool ProcessRemoveByIID(int item_gu_id)
	{
		UIIconSlot slot = GetSlotByItemID(item_gu_id);
		UIIcon icon = null;

		// 슬롯이 있다면(슬롯은 비동기 로딩에의해 만들어지기 때문에 혹시나 아직 만들어지지 않을수도 있음) 삭제.
		if( slot != null )
		{
			icon = slot.DetachIcon(); 
		}
		
		// Removal is requested even when no slot was found, so the item data is removed even if
		// its icon was never built.
		if (!itemMgr.RemoveItemInven(item_gu_id))
		{
			invenCtrler.UpdateInventory();
			return false;
		}

		// 슬롯이 있다면(슬롯은 비동기 로딩에의해 만들어지기 때문에 혹시나 아직 만들어지지 않을수도 있음) 삭제.
		if( icon != null )
		{
			Object.Destroy(icon.gameObject);
		}
		
		invenCtrler.UpdateInventory();
		
		return true;
	}

	#region UI EventHandle
	/// <summary>
	/// Each handler passes a 1-based row and column: the first digit of the name is the row, the
	/// second the column.
	/// </summary>
	public virtual void OnInvenIconClick_11 ()
	{
		OnItemIconClick(1, 1);
	}
	
	public virtual void OnInvenIconClick_12 ()
	{
		OnItemIconClick(1, 2);
	}

	public virtual void OnInvenIconClick_13 ()
	{
		OnItemIconClick(1, 3);
	}

	public virtual void OnInvenIconClick_14 ()
	{
		OnItemIconClick(1, 4);
	}

	public virtual void OnInvenIconClick_15 ()
	{
		OnItemIconClick(1, 5);
	}
	public virtual void OnInvenIconClick_21 ()
	{
		OnItemIconClick(2, 1);
	}

	public virtual void OnInvenIconClick_22 ()
	{
		OnItemIconClick(2, 2);
	}

	public virtual void OnInvenIconClick_23 ()
	{
		OnItemIconClick(2, 3);
	}

	public virtual void OnInvenIconClick_24 ()
	{
		OnItemIconClick(2, 4);
	}

	public virtual void OnInvenIconClick_25 ()
	{
		OnItemIconClick(2, 5);
	}
	public virtual void OnInvenIconClick_31 ()
	{
		OnItemIconClick(3, 1);
	}
	
	public virtual void OnInvenIconClick_32 ()
	{
		OnItemIconClick(3, 2);
	}

	public virtual void OnInvenIconClick_33 ()
	{
		OnItemIconClick(3, 3);
	}
	
	public virtual void OnInvenIconClick_34 ()
	{
		OnItemIconClick(3, 4);
	}

	public virtual void OnInvenIconClick_35 ()
	{
		OnItemIconClick(3, 5);
	}

	public virtual void OnInvenIconClick_41 ()
	{
		OnItemIconClick(4, 1);
	}
	
	public virtual void OnInvenIconClick_42 ()
	{
		OnItemIconClick(4, 2);
	}

	public virtual void OnInvenIconClick_43 ()
	{
		OnItemIconClick(4, 3);
	}
	
	public virtual void OnInvenIconClick_44 ()
	{
		OnItemIconClick(4, 4);
	}

	public virtual void OnInvenIconClick_45 ()
	{
		OnItemIconClick(4, 5);
	}

	public virtual void OnInvenIconClick_51 ()
	{
		OnItemIconClick(5, 1);
	}
	
	public virtual void OnInvenIconClick_52 ()
	{
		OnItemIconClick(5, 2);
	}

	public virtual void OnInvenIconClick_53 ()
	{
		OnItemIconClick(5, 3);
	}

	public virtual void OnInvenIconClick_54 ()
	{
		OnItemIconClick(5, 4);
	}
	
	public virtual void OnInvenIconClick_55 ()
	{
		OnItemIconClick(5, 5);
	}
	#endregion

}
