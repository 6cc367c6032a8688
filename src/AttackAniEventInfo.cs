// Attack events of one animation, with their times once registered.
[System.Serializable]
public class AttackAniEventInfo : DefaultAniEventInfo
{
	public float[] m_aniFrameTimes;
}
