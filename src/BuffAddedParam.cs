// The rates buffs put on a character's attack and defence points (1 = unchanged).
public class BuffAddedParam
{
	public float m_attackPointRate = 1.0f;
	public float m_defencePointRate = 1.0f;
}
