// Skill events of one animation, with their times once registered.
[System.Serializable]
public class SkillAniEventInfo : DefaultAniEventInfo
{
	public float[] m_aniFrameTimes;
}
