using System.Collections.Generic;

// One monster wave of the arena: when and where it comes, the chance (%) of each type letter and that type's parameter id.
public class ArenaWaveMobDataInfo
{
	public float m_TimeValue;
	public int m_PositionValue;
	public Dictionary<char, float> m_MobTypeRates = new Dictionary<char, float>();
	public Dictionary<char, int> m_MonParams = new Dictionary<char, int>();
}
