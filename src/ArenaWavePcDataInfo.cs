// One opponent wave of the arena: when and where it comes, how often it uses ranged and melee skills (%), and the time a kill adds.
public class ArenaWavePcDataInfo
{
	public float m_TimeValue;
	public int m_PositionValue;
	public float m_AddTime;
	public int m_RangeSkillRateValue;
	public int m_MeleeSkillRateValue;
}
