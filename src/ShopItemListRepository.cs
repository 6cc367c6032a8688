/*
 * Caches the server's shop list and answers shop-tab and recommendation queries from it.
 * DoRequestShopList sends the request. The response builds ShopItemData entries from server fields
 * plus item-table level and job limits, groups them by item class sorted by equip level, and sets
 * isReady. SetListToBeReloaded only clears the ready flag, so callers check isReady to decide
 * whether to request again. Recommendation lookups rely on the grouped map, which exists only
 * after a successful response.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using RecvPacketType;

using ShopItemFilter = ItemShopController.Tap_Index;

public class ShopItemListRepository : MonoBehaviour 
{
	#region delegates
	public delegate void LoadCB(int resultCode); 
	#endregion
	
	#region private values
	ItemTableXmlLoader 	 		m_itemTbl = null;
	List<ShopItemData> 	 		m_itemList = new List<ShopItemData>();
	
	bool 					 	m_ready = false;
	/// <summary>
	/// Holds one pending caller. It is taken and cleared in ResponseShopList.
	/// </summary>
	LoadCB 						m_callback = null;
	
	/// <summary>
	/// Groups every shop item by class, not just recommended ones, each list in ascending equip
	/// level.
	/// </summary>
	Dictionary<cItemClass.ItemClass, List<ShopItemData>> m_sortedRcmdItemMap; 
	#endregion
	
	#region properties
	public bool isReady { get { return m_ready; } }
	#endregion
	
	#region public methods
	public void SetListToBeReloaded()
	{
		m_ready = false;
	}
	
	/// <summary>
	/// If GetPacket fails, the callback is not stored and is never called.
	/// </summary>
	public void DoRequestShopList(LoadCB callback)
	{
		PacketDef packet = null;
		
		if( SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.ShopList, out packet) )
		{
			m_callback = callback;
			
			((ShopListSR)packet).RequestShopList(new RecvCallBack(ResponseShopList));
		}
	}
	
	//RecvCallBack
	void ResponseShopList(System.Object recvData, int resultCode)
	{
		if(resultCode == RECEIVE_RESULT.RESULT_SUCCESS)
		{
			RecvShopListData[] temp = (RecvShopListData[])recvData;
			
			InitShopList(temp);
			
			SetupRecommendItemList();
			
			m_ready = true;
		}
		else
		{
			GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode);
		}
		
		// The callback is copied and the field cleared before the call, so the callback can start
		// a new request.
		LoadCB callback = m_callback;
		m_callback = null;
		
		callback.Invoke(resultCode);
		
	}
	
	/// <summary>
	/// Rebuilds the list from scratch. Level and job limits come from the local item table by item
	/// code; the other fields come from the server record.
	/// </summary>
	private void InitShopList(RecvShopListData[] lists)
	{
		m_itemTbl = SystemManager.Instance.itemTbl;
		ShopItemData shopData = null;
		
		m_itemList.Clear();
		
		foreach(RecvShopListData item in lists)
		{
			shopData = new ShopItemData();
			
			shopData.m_shopIdx		= item.shopIdx;
			shopData.m_item_code	= (uint)item.itemCode;
			shopData.m_pcs			= item.pcs;
			shopData.m_enchantLevel	= item.ectLevel;
			shopData.m_isRcmd		= item.rcmd;
			shopData.m_category		= item.category;
			
			ItemTableData tblData = m_itemTbl.GetItem(shopData.m_item_code);
			shopData.m_equipLevel	= tblData.m_level_limit;
			shopData.m_job			= tblData.m_job_limit;
			
			shopData.m_cashType		= (int)item.cashType;
			shopData.m_price		= item.price;
			shopData.m_town            = item.loc;
			
			m_itemList.Add(shopData);
		}
	}
	
	private void SetupRecommendItemList()
	{
		m_sortedRcmdItemMap = new Dictionary<cItemClass.ItemClass, List<ShopItemData>>();
		
		for(int i=0, cnt = m_itemList.Count; i < cnt; i++)
		{
			ShopItemData data = m_itemList[i];
			ItemTableData tableData = m_itemTbl.GetItem(data.m_item_code);
			cItemClass.ItemClass itemClass = tableData.m_class;
			
			if( m_sortedRcmdItemMap.ContainsKey(itemClass) == false )
			{
				m_sortedRcmdItemMap[itemClass] = new List<ShopItemData>();
			}
			
			m_sortedRcmdItemMap[itemClass].Add(data);
		}
		
		// Ascending level order is what GetRecommendedShopItem depends on to keep the highest
		// level last.
		foreach( var itemList in m_sortedRcmdItemMap.Values )
		{
			itemList.Sort(itemLevelCompare);
		}
	}
	
	int itemLevelCompare(ShopItemData a, ShopItemData b)
	{
		return a.m_equipLevel.CompareTo(b.m_equipLevel);
	}
	
	/// <summary>
	/// Selects items for a tab. Armor covers armor and accessory, and etc covers every class
	/// outside weapon, armor, accessory and potion; an unknown tab logs an error and yields an
	/// empty list. Then, with noRcmdItems true, only non-recommended items whose town is at most
	/// the player's town code are kept; with it false, every tab item passes. For example, with
	/// town code 1, a non-recommended item for town 2 is dropped.
	/// </summary>
	public List<ShopItemData> GetCategorizedList(ShopItemFilter style, bool noRcmdItems= true)
	{
		ItemTableXmlLoader itemTable = SystemManager.Instance.itemTbl;
		
        List<ShopItemData> sortedItemList = new List<ShopItemData>();
		
		sortedItemList.Clear();
		
        switch (style)
        {
            case ItemShopController.Tap_Index.all:
                foreach (ShopItemData data in m_itemList)
                {
                    sortedItemList.Add(data);
                }
				break;
            case ItemShopController.Tap_Index.weapon:
            
                foreach (ShopItemData data in m_itemList)
                {
					cItemClass.ItemClass tempItemClass = itemTable.GetItem(data.m_item_code).m_class;
					
					if(tempItemClass != cItemClass.ItemClass.weapon)
						continue;
                    sortedItemList.Add(data);
                }
                break;
            case ItemShopController.Tap_Index.armor:
            
                foreach (ShopItemData data in m_itemList)
                {
					cItemClass.ItemClass tempItemClass = itemTable.GetItem(data.m_item_code).m_class;
					
					switch(tempItemClass)
						{
						case cItemClass.ItemClass.armor:
						case cItemClass.ItemClass.accessory:
							sortedItemList.Add(data);
							break;
						}
                    
                }
                break;
            case ItemShopController.Tap_Index.potion:
			
                 
                foreach (ShopItemData data in m_itemList)
                {
					cItemClass.ItemClass tempItemClass = itemTable.GetItem(data.m_item_code).m_class;
					
					if(tempItemClass != cItemClass.ItemClass.potion)
						continue;
					
                    sortedItemList.Add(data);
                }
                break;
            case ItemShopController.Tap_Index.etc:
			
                foreach (ShopItemData data in m_itemList)
                {
					cItemClass.ItemClass tempItemClass = itemTable.GetItem(data.m_item_code).m_class;
					
					switch(tempItemClass)
					{
					case cItemClass.ItemClass.weapon:
					case cItemClass.ItemClass.armor:
					case cItemClass.ItemClass.accessory:
					case cItemClass.ItemClass.potion:
						break;
					default:
						sortedItemList.Add(data);
						break;
					}
                }
                break;
            default:
                DebugUtil.Error("ResetViewList undefined style = " + style);
                break;
        }

		int currentTownCode = SystemManager.Instance.userInfo.townCode;
		
		List<ShopItemData> filteredList = new List<ShopItemData>();
		
		for(int i=0, cnt=sortedItemList.Count; i < cnt; i++)
		{
			ShopItemData item = sortedItemList[i];
			
			bool exceptionAllIncludingPotionTabIf = !noRcmdItems; //add exception for "All" including Potion tab
			
			bool showItemInCurrentTown =  noRcmdItems && !item.m_isRcmd && currentTownCode >= item.m_town;
			
			if(exceptionAllIncludingPotionTabIf || showItemInCurrentTown)
			{
				filteredList.Add(item);
			}
		}

		return filteredList;
    }
	
	/// <summary>
	/// Returns the recommended items for one class at the highest equip level the character
	/// qualifies for. Items must be at or below charLevel and must match the job or be PC_JOB.NONE.
	/// Because the list is ascending, each higher level clears earlier results. For example, with
	/// items at levels 5, 10 and 10 and charLevel 12, both level-10 items are returned.
	/// </summary>
	public ShopItemData[] GetRecommendedShopItem(int charLevel, PC_JOB charJob, cItemClass.ItemClass itemClass)
	{
		List<ShopItemData> result = new List<ShopItemData>();

		int levelForResult = 0;

		if( m_sortedRcmdItemMap.ContainsKey(itemClass) )
		{
			List<ShopItemData> items = m_sortedRcmdItemMap[itemClass];

			for( int i=0, cnt=items.Count; i < cnt; i++ )
			{
				var data = items[i];
				int equipLevel = data.m_equipLevel;

				if(equipLevel > charLevel)
					continue;

				bool isMatchJob = data.m_job == charJob;
				bool isAnyJob = data.m_job == PC_JOB.NONE;
				bool isRecommend = data.m_isRcmd;

				if(!isMatchJob && !isAnyJob)
					continue;

				if(!isRecommend)
					continue;

				if( levelForResult < equipLevel ) 
				{
					result.Clear();
					levelForResult = equipLevel;
				}
				result.Add(data);
			}
		}
		else
		{
			DebugUtil.Warning("No recommended item list found!");
		}

		return result.ToArray();
	}
	#endregion
}
