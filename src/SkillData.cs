// A skill a character starts with: its id and level.
[System.Serializable]
public struct SkillData
{
	public int m_skill_ID;
	public int m_skill_lv;
}
