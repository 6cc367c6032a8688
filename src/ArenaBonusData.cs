/// <summary>
/// Stores an arena bonus's maximum level and rate in DES wrappers; m_level returns that stored
/// maximum.
/// </summary>
public class ArenaBonusData
{
    public DESInteger   m_maxLevel  = new DESInteger();
    public DESFloat     m_rate      = new DESFloat();
    public int          m_level     { get { return m_maxLevel.value; } }


    public ArenaBonusData( int maxLevel, float rate )
    {
        m_maxLevel.value = maxLevel;
        m_rate.value = rate;
    }
}
