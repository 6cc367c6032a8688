/*
 * Base for town item grids laid out as m_rowCount by m_colCount slots, with paging, an
 * enchant-level badge per slot and routing of grid clicks. ScanSlot builds the badge array that
 * OnAfterClearIconObj and UpdateEnchantLevelIcon rely on. A click is turned into a slot index and
 * passed to ProcessClick or ProcessNullClick, which subclasses override. Resort closes the gap
 * left by a detached icon and can place another icon in the freed slot.
 */
using UnityEngine;

public class TownItemIconManager : ItemIconManager
{
	#region Fields
	[SerializeField]protected int m_rowCount;
	[SerializeField]protected int m_colCount;

	protected ItemEnchantLevelIcon[] m_enchantLevelIcons;
	private int		m_pageID;
	#endregion

	#region Properties
	public virtual int slot_count
	{
		get
		{
			return m_rowCount *m_colCount;
		}
	}

	public int  pageID
	{
		get
		{
			return m_pageID;
		}
		set
		{
			m_pageID = value;
		}
	}
	
	public int startIndex
	{
		get
		{
			// On a 4-by-5 grid, page 2 starts at index 40. The page methods below move m_pageID by
			// one with no bounds.
			return m_pageID * slot_count;
		}
	}
	#endregion

	public override void ScanSlot()
	{
		base.ScanSlot();

		int slotCount = slot_count;

		m_enchantLevelIcons = new ItemEnchantLevelIcon[slotCount];
		
		for(int i=0; i<slotCount; ++i)
		{
			UIIconSlot slot = GetSlot(i);
			if(slot!=null)
			{
				// Slots missing from the scan get a null badge, which the loops below skip.
				m_enchantLevelIcons[i] = slot.GetComponentInChildren<ItemEnchantLevelIcon>();
			}
			else
			{
				m_enchantLevelIcons[i] = null;
			}
		}
	}

	protected override void OnAfterClearIconObj()
	{
		base.OnAfterClearIconObj();

		// 강화 아이콘 비활성화
		foreach(ItemEnchantLevelIcon icon in m_enchantLevelIcons)
		{
			if(icon!=null)
			{
				icon.EnchantLevel = 0;
			}
		}
	}
	#region Core Logic
	public void UpdateEnchantLevelIcon()
	{
		int slotCount = m_enchantLevelIcons.Length;

		for(int i=0; i<slotCount; ++i)
		{
			ItemIcon icon =  (ItemIcon)GetIcon(i);

			// An empty slot, item code 0 or missing item data gives level 0, which hides the
			// badge.
			int level = 0;
			if (icon!=null && icon.item_code != 0 && icon.item_data != null)
			{			
				level = icon.item_data.level;
			}			
			ItemEnchantLevelIcon levelIcon = m_enchantLevelIcons[i];

			if(levelIcon!=null)
			{
				levelIcon.EnchantLevel = level;
			}
		}
	}
	#endregion

	protected void OnItemIconClick(int i, int j)
	{
		// Row and column are 1-based; a row holds m_colCount slots, so row 2 column 3 with 5
		// columns gives index 7.
		int index = (i-1) * m_colCount + (j-1);
		UIIconSlot slot = GetSlot(index);
		
		// A slot counts as empty only when it has neither an icon component nor an icon object.
		if (slot.icon == null && slot.iconObject == null)
		{
			 ProcessNullClick(index);
		}
		else
		{
			ProcessClick(index);
		}
		
	}
	
	/// <summary>
	/// UI슬롯에서 아이템 아이콘을 분리시킴
	/// </summary>
	public UIIcon DettachIcon(int index)
	{
		UIIcon icon = GetSlot(index).DetachIcon();
		return icon;
	}
	
	protected virtual void ProcessClick(int oldIndex)
	{
		DebugUtil.Log("TownItemIconManager:ProcessClick is called oldIndex = "+oldIndex);
	}

	protected virtual void ProcessNullClick(int oldIndex)
	{
		DebugUtil.Log("TownItemIconManager:ProcessNullClick is called oldIndex = "+oldIndex);
	}

	protected void Resort(UIIcon lastIcon, int oldIndex)
	{
		UIIcon shiftingIcon = null;	//자리를 옮겨야 하는 아이콘
		int emptySlot = SlotCount - 1;	// freed by the shift when no slot after oldIndex is empty

		int maxIndex = SlotCount;

		// Take slots holding A, B, C, empty, E, with A already detached at oldIndex 0. B moves to
		// 0 and C moves to 1. Slot 3 is empty, so emptySlot becomes 2 and lastIcon goes there.
		for(int i =oldIndex;i<maxIndex;i++)
		{
			if(i+1<maxIndex)
			{
			UIIconSlot nextSlot = GetSlot(i+1);
				if (nextSlot.icon != null)
				{
					shiftingIcon = nextSlot.DetachIcon();
					AttachIconSimple(i, shiftingIcon.gameObject);
				}
				else
				{
					emptySlot = i;
					break;
				}
			}
		}
		//장비창에서 기존에 착용하고 있던 아이콘
		if (lastIcon != null && emptySlot<maxIndex)
		{
			AttachIconSimple(emptySlot, lastIcon.gameObject);
		}	
	}


	public void Go2NextPage()
	{
		m_pageID++;
	}

	public void Go2PrevPage()
	{
		m_pageID--;
	}

	public void ResetPage()
	{
		m_pageID = 0;
	}

	public int GetItemGUID(int index)
	{
		// Expects an icon in the slot; on an empty slot, reading item_gu_id throws.
		return ((ItemIcon)GetIcon(index)).item_gu_id;
	}
} 
