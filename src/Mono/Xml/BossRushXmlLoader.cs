/*
 * Parses boss-rush dungeon entries from XML and keeps them by dungeon code. The handler builds one
 * BossRushData per Dungeon element and gathers its Boss and Item children into temporary lists. It
 * takes name, difficulty, level and item count from child text. On the Dungeon end tag it turns
 * the lists into arrays and files the entry through AddBossRushData.
 */
using System.Collections.Generic;
using Mono.Xml;

public class BossRushXmlLoader : BaseXmlLoader<BossRushXmlHandler>
{
    private Dictionary<int, BossRushData> m_bossRushDataDict = new Dictionary<int, BossRushData>();

    //----------------------------------------------------------------------------------------------------------------
    #region public functions

    /// <summary>
    /// 레이드 던전 추가
    /// </summary>
    public bool AddBossRushData(int dungeonID, BossRushData data)
    {
        // The first entry for a code wins; a later duplicate is logged and dropped.
        if (m_bossRushDataDict.ContainsKey(dungeonID))
        {
            DebugUtil.Error("BossRushXmlLoader:AddBossRushData is error! key = " + dungeonID.ToString());
            return false;
        }

        m_bossRushDataDict.Add(dungeonID, data);

        return true;
    }


    /// <summary>
    /// 레이드 던전을 참조하는 함수, 잘못 참조하는 경우 null을 반환한다.
    /// </summary>
    public BossRushData GetBossRushData(int dungeonID)
    {
        if (false == m_bossRushDataDict.ContainsKey(dungeonID))
        {
            DebugUtil.Log("BossRushXmlLoader:GetBossRushData is error! key = " + dungeonID.ToString());
            return null;
        }
        return m_bossRushDataDict[dungeonID];
    }

    /// <summary>
    /// 레이드 던전 코드 참조하는 함수.
    /// available == false인 경우 리스트의 마지막으로
    /// available == true인 경우 리스트의 처음으로
    /// </summary>
    public int[] dungeonCodeList
    {
        // Builds a new array each time: available dungeons first, then the rest, each group in
        // dictionary enumeration order. With entries enumerated as 1 available, 2 not, 3
        // available, the result is [1, 3, 2].
        get
        {
            List<int> available = new List<int>();
            List<int> disable = new List<int>();

            foreach (BossRushData data in m_bossRushDataDict.Values)
            {
                (data.m_available ? available : disable).Add(data.m_code);
            }

            available.AddRange(disable);
            return available.ToArray();
        }
    }

    public override void ClearAllData()
    {
        m_bossRushDataDict.Clear();
    }

    #endregion public functions
}


namespace Mono.Xml
{
    public class BossRushXmlHandler : BaseXmlHandler
    {
        private BossRushData m_parsedData;
        private int m_key;      ///< 코드.

        // Parsing Temporaries
        private List<BossRushData.MobData> m_bossDataList;
        private List<int> m_itemCodeList;

        public override void OnStartElement(string name, SmallXmlParser.IAttrList attrs)
        {
            base.OnStartElement(name, attrs);

            // Attributes are copied into a dictionary for every element; a missing required key
            // such as id makes the indexer throw KeyNotFoundException.
            var attrPair = GetDictFromAttrs(attrs);
            switch (name)
            {
                case "Dungeon":
                    m_parsedData = new BossRushData();
                    m_key = int.Parse(attrPair["id"]);
                    m_parsedData.m_code = m_key;
                    m_bossDataList = new List<BossRushData.MobData>();
                    m_itemCodeList = new List<int>();
                    // bool.Parse accepts true or false in any letter case and throws on other
                    // text.
                    m_parsedData.m_available = bool.Parse(attrPair["available"]);
                    break;

                case "Boss":
                    // Both struct fields are assigned before the value is added, which C# requires
                    // for a local struct used this way.
                    BossRushData.MobData bossData;
                    bossData.id = int.Parse(attrPair["id"]);
                    bossData.paramCode = int.Parse(attrPair["paramcode"]);
                    m_bossDataList.Add(bossData);
                    break;

                case "Item":
                    int itemCode = int.Parse(attrPair["id"]);
                    m_itemCodeList.Add(itemCode);
                    break;

                // Only one subordinate is kept per dungeon; a second Subordinate element replaces
                // the first.
                case "Subordinate":
                    BossRushData.MobData subordinateData;

                    subordinateData.id = int.Parse(attrPair["id"]);
                    subordinateData.paramCode = int.Parse(attrPair["paramcode"]);
                    m_parsedData.subordinate = subordinateData;
                    break;

                // Known tags that carry no attributes to read; their text, if any, is handled in
                // OnChars.
                case "BossRush":
                case "Name":
                case "Difficulty":
                case "LevelRequired":
                case "ItemCount":
                    break;

                // Any other tag is logged and otherwise ignored.
                default:
                    DebugUtil.Error("Unknown tag found : " + name);
                    break;
            }
        }

        public override void OnEndElement(string name)
        {
            base.OnEndElement(name);

            var loader = (BossRushXmlLoader)m_Owner;

            switch (name)
            {
                // Temporaries are set to null after filing, so each Dungeon start must create
                // fresh ones before any Boss or Item child.
                case "Dungeon":
                    m_parsedData.SetBossData(m_bossDataList);
                    m_parsedData.SetItemCodes(m_itemCodeList);
                    loader.AddBossRushData(m_key, m_parsedData);
                    m_key = 0;
                    m_parsedData = null;
                    m_bossDataList = null;
                    m_itemCodeList = null;
                    break;
            }
        }

        public override void OnChars(string s)
        {
            if (s.Length == 0)
            {
                DebugUtil.Log("OnChars : empty data occured! tag = " + m_szReadingTag + " , s = " + s);
            }

            switch (m_szReadingTag)
            {
                case "Name":
                    // Name text is either a "#" text-table code resolved to its row's text, or
                    // used as written.
                    m_parsedData.m_name = GetStringFromTable(s);
                    break;

                case "Difficulty":
                    m_parsedData.m_difficulty = int.Parse(s);
                    break;

                case "LevelRequired":
                    m_parsedData.m_levelReq = int.Parse(s);
                    break;

                case "ItemCount":
                    m_parsedData.m_itemCount = int.Parse(s);
                    break;
            }
        }
    }
}
