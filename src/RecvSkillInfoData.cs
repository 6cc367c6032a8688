// One learned skill in a character's or friend's skill list as the server sends it.
public struct RecvSkillInfoData
{
	public int			code;
	public int			level;
	public Skill_Type	sType;
}
