using System.Collections.Generic;

// One arena opponent as the server sends it: who it is, its skills and its equipment.
public class ArenaEnemyPcInfo
{
	public int m_uIdx;
	public PC_JOB m_job;
	public int m_level;
	public string m_name;
	public string m_imageURL;
	public List<RecvSkillInfoData> m_skills = new List<RecvSkillInfoData>();
	public List<FriendItemData> m_items = new List<FriendItemData>();
}
