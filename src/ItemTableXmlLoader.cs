/*
 * Holds item table rows keyed by item code, one ItemTableData per item element, added through
 * AddItem by ItemTableXmlLoaderHandler. When parsing finishes, AffterProcXML builds a reverse map
 * from each evolution result code back to the item that evolves into it. GetBaseItemFromCode reads
 * that reverse map.
 */
using System;
using System.Collections.Generic;
using Mono.Xml;
using UnityEngine;

public class ItemTableData {
    public cItemClass.ItemClass m_class;
    public string m_iconDataPath;
    public string m_graphicDataPath;
    public cItemEquipStyle.ItemEquipStyle m_equip_slot;
    public cItemGrade.ItemGrade m_grade;
    public PC_JOB m_job_limit;
    public byte m_level_limit;
    public UInt32 m_buy_caramel;
    public UInt32 m_buy_leaf;
    public UInt32 m_sell_leaf;
    public UInt16 m_MaxQuantity;
    public TimeSpan m_cooltime;
    /// <summary>
    /// These two defaults remain when an item has no wea_range or attackspeed tag: range 0 and
    /// attack speed 1.
    /// </summary>
    public float m_wea_range = 0f;
    public float m_attackspeed = 1f;
    public float m_attack;
    public float m_defense;
    public float m_health;
    public float m_mana;
    public Int32 m_max_hp;
    public Int32 m_max_mp;
    public float m_cri_rate;
    public float m_cre_dam;
    public UInt32 m_fill_hp;
    public UInt32 m_fill_mp;

    /// <summary>
    /// Filled from the evolSpendItem text. It stays null for items without that tag.
    /// </summary>
    public Ingredient[] m_ingredients;
    public UInt32 m_evolResultItem;
    public UInt32 m_evolRate;
    public float m_evolRateBonusPerFriend;
    public UInt32 m_evolCooltime;

	 /// <summary>
	 /// c holds the first number of each code/count pair and n holds the second, or 0 when the pair
	 /// has no second number.
	 /// </summary>
	 public struct Ingredient
	{
		public uint c;
		public uint n;
	};

	/// <summary>
	/// Only the potion class counts as consumable; every other class returns false.
	/// </summary>
	public bool isConsume()
	{
		switch(m_class)
		{
			case cItemClass.ItemClass.potion :
				return true;
		}
		return false;
	}
}


public class ItemTableXmlLoader : BaseXmlLoader<ItemTableXmlLoaderHandler>
{

    private Dictionary<uint, ItemTableData> m_itemDict = new Dictionary<uint, ItemTableData>();
	private Dictionary<uint, uint> m_evolResultInverseTable = new Dictionary<uint, uint>();

    public bool AddItem(uint keyCode, ItemTableData data)
    {
        // A duplicate code is logged and returns false, and the first row stays in the table.
        if (m_itemDict.ContainsKey(keyCode))
        {
            DebugUtil.Error("ItemTableXmlLoader:AddItem is error! code = " + keyCode);
            return false;
        }
        m_itemDict.Add(keyCode, data);
        return true;
    }
    public bool GetItem(uint keyCode, out ItemTableData data)
    {
        // An unknown code is logged and yields null data and false.
        if (!m_itemDict.ContainsKey(keyCode))
        {
            DebugUtil.Error("ItemTableXmlLoader:GetItem1 is error! code = " + keyCode);
            data = null;
            return false;
        }
        return m_itemDict.TryGetValue(keyCode, out data);
    }
    public ItemTableData GetItem(uint keyCode)
    {
        if (!m_itemDict.ContainsKey(keyCode))
        {
            DebugUtil.Error("ItemTableXmlLoader:GetItem2 is error! code = " + keyCode);
            return null;
        }
        return m_itemDict[keyCode];
    }

    /// <summary>
    /// Unlike the GetItem overloads, this check logs nothing, so it can probe a code quietly.
    /// </summary>
    public bool isValidItemCode(uint code)
    {
        return m_itemDict.ContainsKey(code);
    }
	
	protected override void AffterProcXML()
	{
		// The reverse table is built after parsing so that it sees every item, including items
		// whose evolution result appears earlier in the file.
		GenerateInverseEvolTable();
		base.AffterProcXML();
	}
	
	public void GenerateInverseEvolTable()
	{
		// The table is rebuilt from scratch, so calling this again after items change gives a
		// fresh mapping.
		m_evolResultInverseTable.Clear();
		uint[] itemCodes = new uint[m_itemDict.Keys.Count];
		m_itemDict.Keys.CopyTo(itemCodes, 0);
		for (int i=0; i<itemCodes.Length; ++i)
		{
			uint key = itemCodes[i];
			ItemTableData data = m_itemDict[key];
			// A result code of 0 means the item has no evolution and adds no entry.
			if (data.m_evolResultItem != 0)
			{
				// This uses indexer assignment, so if two items evolve into the same code, the one
				// visited last overwrites the earlier one instead of throwing.
				m_evolResultInverseTable[data.m_evolResultItem] = key;
			}
		}
	}
	
	
	/// <summary>
	/// For example, if item 100 has m_evolResultItem 101, then GetBaseItemFromCode(101) returns
	/// 100. Any code that no item evolves into returns 0.
	/// </summary>
	public uint GetBaseItemFromCode(uint itemCode)
	{
		uint rt;
		if (!m_evolResultInverseTable.TryGetValue(itemCode, out rt))
		{
			rt = 0;
		}
		
		return rt;
	}

    public override void ClearAllData()
    {
        // Only the item rows are cleared; the reverse table keeps its contents until
        // GenerateInverseEvolTable runs again.
        m_itemDict.Clear();
    }
}
