/*
 * Accumulates equipment stat bonuses. Reset zeroes every total, then AddItemStat is called per
 * equipped item to add its table stats, scaling attack and defence by enhancement level for
 * certain slots.
 */
using UnityEngine;

    /// 장비 파라미터.
    [System.Serializable]
    public class EquipAddedParam
    {
        public DESFloat m_attackPoint;
        public DESFloat m_defencePoint;
        public DESFloat m_health;
        public DESFloat m_mana;
        public DESInteger m_MaxHP;
        public DESInteger m_MaxMP;
        public DESFloat m_cri_rate;
        public DESFloat m_cre_dam;
        public DESFloat m_attackSpeed;
        public DESFloat m_attackRange;
		
		public void Reset()
		{
			m_attackPoint.value = 0.0f;
			m_defencePoint.value = 0.0f;
			m_health.value = 0.0f;
			m_mana.value = 0.0f;
			m_MaxHP.value = 0;
			m_MaxMP.value = 0;
			m_cri_rate.value = 0.0f;
			m_cre_dam.value = 0.0f;
			m_attackSpeed.value = 0.0f;
			m_attackRange.value = 0.0f;
		}
        /// <summary>
        /// Attack is scaled by level for arm and wing slots, and defence for body and wing slots;
        /// every other stat is added unscaled. itemData.level indexes the enchant tables, so it
        /// must lie within their range. For example, attack 10 at level 3 on an arm adds 10 *
        /// attackEffect[3].
        /// </summary>
        public void AddItemStat(ClientItemData itemData, ItemTableData itemTblData)
        {
            if (itemTblData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.arm)
            {
                m_attackPoint.value += itemTblData.m_attack * Item_Enchant_EffectTable.attackEffect[itemData.level];
            }
            else if (itemTblData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.wing)
            {
                m_attackPoint.value += itemTblData.m_attack * Item_Enchant_EffectTable.wingAttackEffect[itemData.level];
            }
            else
            {
                m_attackPoint.value += itemTblData.m_attack;
            }


            if (itemTblData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.body)
            {
                // Body defence uses the same attackEffect table as arm attack, not a separate
                // defence table.
                m_defencePoint.value += itemTblData.m_defense * Item_Enchant_EffectTable.attackEffect[itemData.level];
            }
            else if (itemTblData.m_equip_slot == cItemEquipStyle.ItemEquipStyle.wing)
            {
                m_defencePoint.value += itemTblData.m_defense * Item_Enchant_EffectTable.wingDeffenceEffect[itemData.level];
            }
            else
            {
                m_defencePoint.value += itemTblData.m_defense;
            }


            // Totals only grow; call Reset before summing a fresh set of items, or earlier items
            // count twice.
            m_health.value += itemTblData.m_health;

            m_mana.value += itemTblData.m_mana;

            m_MaxHP.value += itemTblData.m_max_hp;

            m_MaxMP.value += itemTblData.m_max_mp;

            m_cri_rate.value += itemTblData.m_cri_rate;

            m_cre_dam.value += itemTblData.m_cre_dam;

            m_attackRange.value += itemTblData.m_wea_range;

            m_attackSpeed.value += itemTblData.m_attackspeed;

        }
    }
