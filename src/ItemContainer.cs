/*
 * Keeps item data keyed by iid in insertion order. Sort reorders the items by Iorder through
 * ItemComparer, and levelAmount tracks the level total of items added through AddData.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using UnityEngine;

public class ItemComparer : IComparer<ClientItemData>
{
    public int Compare(ClientItemData a, ClientItemData b)
    {
        if (a.Iorder > b.Iorder)
        {
            return 1;
        }
        if (a.Iorder < b.Iorder)
        {
            return -1;
        }
        return 0;
    }
}


public class ItemContainer : KeyedCollection<int, ClientItemData>
{
    protected override int GetKeyForItem(ClientItemData item)
    {
        return item.iid;
    }
    
    /// <summary>
    /// Collection's Items wraps a List by default, so the cast succeeds and the list is sorted in
    /// place by ascending Iorder; keyed lookup by iid is unaffected.
    /// </summary>
    public void Sort()
    {
        List<ClientItemData> list = Items as List<ClientItemData>;
        if (list != null)
        {
            ItemComparer ic = new ItemComparer();
            list.Sort(ic);
        }
    }

	public int GetItemCount()
	{
		return Items.Count;
	}

	public ClientItemData GetItem(int index)
	{
		// Out-of-range indexes return null instead of throwing.
		if(index < 0 || index >= Items.Count)
			return null;

		return Items[index];
	}

	int m_levelAmount = 0;
	public int levelAmount
	{
		get
		{
			return m_levelAmount;
		}
	}
	public void AddData(ClientItemData itemData)
	{
		m_levelAmount += itemData.level;
		Add(itemData);
	}
}
