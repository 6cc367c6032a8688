/// <summary>
/// Plain data for one boss-rush dungeon entry, filled by the XML handler. Boss and item lists
/// arrive as List objects and are stored as arrays through SetBossData and SetItemCodes. The array
/// properties return those stored arrays, which stay null until the matching setter runs.
/// </summary>
public class BossRushData
{
    // Nested Types
    public struct MobData
    {
        // Fields
        public int id;
        public int paramCode;
    }

    // Fields
    private BossRushData.MobData[] m_boss;
    private int[] m_itemCode;
    private BossRushData.MobData m_subordinate;
    public string m_name;
    public int m_code;
    public int m_difficulty;
    public string m_rcmdLevelText;
    public int m_levelReq;
    public int m_itemCount;
    public int m_remainEnterCount;
    public bool m_available;


    // Properties
    public BossRushData.MobData[] bossList
    {
        get
        {
            return this.m_boss;
        }
    }

    public int[] itemList
    {
        get
        {
            return this.m_itemCode;
        }
    }

    public BossRushData.MobData subordinate
    {
        get
        {
            return this.m_subordinate;
        }
        set
        {
            this.m_subordinate = value;
        }
    }


    // Constructors
    public BossRushData()
    {
        this.m_name = string.Empty;
        this.m_rcmdLevelText = string.Empty;
    }


    public void SetBossData(System.Collections.Generic.List<BossRushData.MobData> bossDataList)
    {
        // ToArray makes a new array, so later changes to the caller's list do not reach this
        // entry.
        this.m_boss = bossDataList.ToArray();
    }

    public void SetItemCodes(System.Collections.Generic.List<int> itemCodeList)
    {
        this.m_itemCode = itemCodeList.ToArray();
    }

}
