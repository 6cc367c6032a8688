/*
 * Holds one item's client data and fills it from friend, server or equip-info records. nps, level,
 * levelup_count and code sit in DESInteger wrappers behind int properties, while iid, vested and
 * Iorder are plain ints.
 */
using UnityEngine;

[System.Serializable]
public class ClientItemData
{
    public int    iid;    ///< 장착 아이템의 아이템 인덱스.
    public int    vested; ///< 봉인되어 있는지 상태를 받아오는 인증.
    public int    Iorder; ///< 인벤토리 정렬을 할 때 사용하는 기준값.
    
    /// <summary>
    /// nps defaults to 1 and the others to 0 for any constructor that leaves them unset.
    /// </summary>
    private DESInteger m_nps    = new DESInteger(1);
    private DESInteger m_levelup_count = new DESInteger(0);//강화횟수
    private DESInteger m_level  = new DESInteger(0);
    private DESInteger m_code    = new DESInteger(0);

    public ClientItemData()
    {
    }

    public ClientItemData(FriendItemData data)
    {
        iid = data.d1;
        m_code.value = data.d2;
        Iorder = data.d3;
        // d4 packs four bytes, high to low: nps, level, levelup_count, vested. For example,
        // 0x01050300 gives 1, 5, 3 and 0, and masking after each shift also drops any sign bits.
        int pack = data.d4;
        m_nps.value = (pack >> 24) & 0xFF;
        m_level.value = (pack >> 16) & 0xFF;
        m_levelup_count.value = (pack >> 8) & 0xFF;
        pack = pack & 0xFF;
        vested = pack;
    }

    public ClientItemData(ServerItemData data)
    {
        iid = data.d1;
        m_code.value = data.d2;
        Iorder = data.d3;
        int pack = data.d4;
        m_nps.value = (pack >> 24) & 0xFF;
        m_level.value = (pack >> 16) & 0xFF;
        m_levelup_count.value = (pack >> 8) & 0xFF;
        pack = pack & 0xFF;
        vested = pack;
    }
	
	/// <summary>
	/// This record carries no enhancement count, so levelup_count stays 0.
	/// </summary>
	public ClientItemData(RecvEquipInfoData data)
	{
		iid	= data.idx;
		m_code.value	= data.code;
		m_level.value = data.lv;
		m_nps.value = data.pcs;
		vested = data.vested;
		Iorder = data.IOrder;
	}	
	
    public int nps
    {
        get { return m_nps.value; }
        set { m_nps.value = value; }
    }

    public int levelup_count
    {
        get { return m_levelup_count.value; }
        set { m_levelup_count.value = value; }
    }

    public int level
    {
        get { return m_level.value; }
        set { m_level.value = value; }
    }

    public int code
    {
        get { return m_code.value; }
        set { m_code.value = value; }
    }
    
    public bool IsEvolLocked
    {
        get
        {
            // vested 0 and 1 both read as unlocked; only higher values lock.
            return vested > 1;
        }
    }
}
