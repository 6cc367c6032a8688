// One step of the arena's vision trap spawning: after m_interval seconds, m_count traps.
[System.Serializable]
public class ArenaTrapData
{
	public float m_interval;
	public int m_count;
}
