// One monster type of the arena (type letters A, B, ... index this list in order).
public class ArenaMobTypeDataInfo
{
	public int m_mobIndex;
}
