/*
 * Loads reward definitions from XML into two stores: rewards per login day and shared rewards per
 * code. The first attribute of each Reward element decides which store it goes to. Its Icon and
 * Item children are collected in lists and copied into arrays when the element closes.
 * ReplaceDailyRewardData lets other code overwrite a day's reward and marks the data as
 * overridden.
 */
using System.Collections.Generic;
using Mono.Xml;

public class DailyRewardData
{
    /// <summary>
    /// One item reward: item code and how many are given.
    /// </summary>
    public struct ItemQtyPair
    {
        public int itemCode;
        public int quantity;
    }

    public int caramel;
    public int leaf;
    public int stamina;
    public int ticket;
    public int arenaKey;

    public ItemQtyPair[] items;
    public string[] iconNames;
}

public class DailyRewardXmlLoader : BaseXmlLoader<DailyRewardXmlLoaderHandler>
{
    /// <summary>
    /// Day rewards keyed by day number, as given in the Reward day attribute.
    /// </summary>
    private Dictionary<int, DailyRewardData> m_dailyRewardList = new Dictionary<int, DailyRewardData>();

    // 공통으로 사용하는 RewardData List.
    private Dictionary<int, DailyRewardData> m_codeRewardList = new Dictionary<int, DailyRewardData>();

    private bool m_dataOverriden = false;
    public bool dailyRewardOverriden
    {
        get { return m_dataOverriden; }
    }

    public void AddDailyRewardData(int day, DailyRewardData data)
    {
        if (m_dailyRewardList.ContainsKey(day))
        {
            DebugUtil.Warning("AddDailyRewardData error : already have a data for day " + day);
            return;
        }

        // The key is known to be absent here, so the indexer just adds.
        m_dailyRewardList[day] = data;
    }

    public void ReplaceDailyRewardData(int day, DailyRewardData data)
    {
        m_dailyRewardList[day] = data;
        // Unlike the add path, this overwrites any existing day and raises the overridden flag,
        // which stays set.
        m_dataOverriden = true;
    }

    public DailyRewardData GetDailyRewardData(int day)
    {
        if (!m_dailyRewardList.ContainsKey(day))
        {
            DebugUtil.Error("GetDailyRewardData error : no data for day " + day);
            return null;
        }

        return m_dailyRewardList[day];
    }

    // Add To Common
    public void AddCommonRewardData(int code, DailyRewardData data)
    {
        if (m_codeRewardList.ContainsKey(code))
        {
            DebugUtil.Error("AddDailyRewardData error : already have a data for code " + code);
            return;
        }

        m_codeRewardList[code] = data;
    }

    public DailyRewardData GetCommonRewardData(int code)
    {
        if (!m_codeRewardList.ContainsKey(code))
        {
            DebugUtil.Error("GetDailyRewardData error : no data for code " + code);
            return null;
        }

        return m_codeRewardList[code];
    }

    public override void ClearAllData()
    {
        // Only the shared code rewards are emptied; day rewards stay, so re-parsed day entries
        // after a reload hit the duplicate check and are skipped with a warning.
        m_codeRewardList.Clear();
    }
}

namespace Mono.Xml
{
    public class DailyRewardXmlLoaderHandler : BaseXmlHandler
    {
        /// <summary>
        /// -1 means no Reward element is open.
        /// </summary>
        private int m_key = -1;
        /// <summary>
        /// These lists are reused for every Reward: cleared at its start, then copied into new
        /// arrays at its end, so stored entries never share them.
        /// </summary>
        private LinkedList<string> m_iconNameList = new LinkedList<string>();
        private LinkedList<DailyRewardData.ItemQtyPair> m_itemList = new LinkedList<DailyRewardData.ItemQtyPair>();

        private DailyRewardData m_parsedData = null;

		private bool m_common = false;

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            switch (name)
            {
                case "Reward":
                    m_parsedData = new DailyRewardData();
                    m_iconNameList.Clear();
                    m_itemList.Clear();

					// Only the first attribute's name decides the store: <Reward day="3"> files
					// under day 3, while any other first attribute makes it a shared reward read
					// from code.
					if(attrs.Names[0] == "day")
					{
                       	m_key = int.Parse(attrs.GetValue("day"));
						m_common = false;
					}
					else
					{
						m_key = int.Parse(attrs.GetValue("code"));
						m_common = true;
					}
                    break;

                case "Icon":
                    m_iconNameList.AddLast(attrs.GetValue("name"));
                    break;

                case "Item":
                    DailyRewardData.ItemQtyPair item;
                    item.itemCode = int.Parse(attrs.GetValue("code"));
                    item.quantity = int.Parse(attrs.GetValue("quantity"));
                    m_itemList.AddLast(item);
                    break;

                case "Coin":
                    // Coin's amount goes into the leaf field.
                    m_parsedData.leaf = int.Parse(attrs.GetValue("amount"));
                    break;

                case "Caramel":
                    m_parsedData.caramel = int.Parse(attrs.GetValue("amount"));
                    break;

                case "Stamina":
                    m_parsedData.stamina = int.Parse(attrs.GetValue("amount"));
                    break;

                case "Ticket":
                    m_parsedData.ticket = int.Parse(attrs.GetValue("amount"));
                    break;

                // The root element needs no action; any other unlisted tag is logged as an error.
                case "DailyRewardList":     // root
                    break;

                default:
                    DebugUtil.Error("Unknown tag found : " + name);
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            DailyRewardXmlLoader loader = (DailyRewardXmlLoader)m_Owner;
            switch (name)
            {
                case "Reward":
                    DailyRewardData.ItemQtyPair[] itemArray = new DailyRewardData.ItemQtyPair[m_itemList.Count];
                    m_itemList.CopyTo(itemArray, 0);
                    m_parsedData.items = itemArray;

                    string[] iconNameArray = new string[m_iconNameList.Count];
                    m_iconNameList.CopyTo(iconNameArray, 0);
                    m_parsedData.iconNames = iconNameArray;

					// Duplicates are refused by both add methods, so the first Reward with a given
					// day or code wins.
					if(m_common == false)
                    	loader.AddDailyRewardData(m_key, m_parsedData);
					else
						loader.AddCommonRewardData(m_key,m_parsedData);

                    m_key = -1;
                    m_parsedData = null;
                    break;
            }
        }

    }
}
