/*
 * Shows an up or down arrow by comparing an item's power with the item equipped in the same slot.
 * Only arm and body items whose job limit equals the player's job are compared; for any other item
 * the arrow is hidden.
 */
using UnityEngine;

/// <summary>
/// Arrow icon that compares an item's power with the currently equipped item.
/// </summary>
public class ItemStatCompIcon : MonoBehaviour
{
	[SerializeField]UIStateToggleBtn m_arrow;

	public enum CompareType
	{
		Weapon = 0,
		Armor = 1,
	}
	
	public void CompareAndShow(int newItemCode, int newItemLevel, ItemManager itemMgr = null, ItemTableXmlLoader itemTbl = null)
	{
		UserInfoSystem userInfo = SystemManager.Instance.userInfo;
		PcInfo player = userInfo.user;
		// When not passed in, itemMgr and itemTbl default to the current user's item manager and
		// its table.
		if(itemMgr == null)
		{
			itemMgr = userInfo.user.reactor.itemMgr;
		}

		if(itemTbl == null)
		{
			itemTbl = itemMgr.itemTbl;
		}

		ItemTableData newItem = itemTbl.GetItem((uint)newItemCode);

		cItemEquipStyle.ItemEquipStyle slotType = newItem.m_equip_slot;

		bool onlyWeaponOrArmor = 
			slotType == cItemEquipStyle.ItemEquipStyle.arm ||
			slotType == cItemEquipStyle.ItemEquipStyle.body;

		bool jobMatched = newItem.m_job_limit == player.Job;

		bool canCompare = onlyWeaponOrArmor &&  jobMatched;

		if(canCompare)
		{
			int oldItemLevel = 0;
			ItemTableData oldItem;
			System.Collections.Generic.List<ClientItemData> oldItemList = new System.Collections.Generic.List<ClientItemData>();
			itemMgr.GetEquipListBySlotType(newItem.m_equip_slot, ref oldItemList);
			// The first equipped item in that slot is the comparison target. With none equipped, a
			// new ItemTableData at level 0 is used instead.
			if(oldItemList.Count>0)
			{
				oldItem = itemTbl.GetItem((uint)oldItemList[0].code);
				oldItemLevel = oldItemList[0].level;
			}
			else
			{
				oldItem = new ItemTableData();
				oldItemLevel = 0;
			}

			float newEquipPower = 0f;
			float oldEquipPower = 0f;

			// Power is the base stat times the enchant effect for the item's level, so each level
			// must be a valid index into the effect table. For example, attack 10 at effect 1.2
			// gives 12; against an equipped power of 11 the difference is 1 and the state is Up.
			switch(slotType)
			{
				case cItemEquipStyle.ItemEquipStyle.arm :
                    newEquipPower = (newItem.m_attack  * Item_Enchant_EffectTable.attackEffect[newItemLevel]);
					oldEquipPower = (oldItem.m_attack * Item_Enchant_EffectTable.attackEffect[oldItemLevel]);
					canCompare = true;
					break;
				case cItemEquipStyle.ItemEquipStyle.body :
					newEquipPower = (newItem.m_defense*Item_Enchant_EffectTable.deffenceEffect[newItemLevel]);
					oldEquipPower = (oldItem.m_defense*Item_Enchant_EffectTable.deffenceEffect[oldItemLevel]);
					canCompare = true;
					break;
			}

			//현재 장착한 장비와 공격력 또는 방어력을 비교
			float powerDiff = newEquipPower - oldEquipPower;
						
			string state;

			if(powerDiff>0f)
			{
				state = "Up";
			}
			else if(powerDiff<0f)
			{
				state = "Down";
			}
			else
			{
				// An equal result hides the arrow rather than showing it in an Equal state.
				state = "Equal";
				canCompare = false;
			}

			m_arrow.SetToggleState(state);
		}
		
		// Both the control and its renderer follow canCompare, the same pair that Reset turns off.
		m_arrow.controlIsEnabled = canCompare;
		m_arrow.renderer.enabled = canCompare;
	}
	
	public void Reset()
	{
		m_arrow.controlIsEnabled = false;
		m_arrow.renderer.enabled = false;
	}
}
