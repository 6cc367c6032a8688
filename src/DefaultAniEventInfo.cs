// The events registered on one animation.
[System.Serializable]
public class DefaultAniEventInfo
{
	public CHAR_ANI_INDEX m_registAniID;
	public AnimationEventInfo[] m_aniEnventInfo = new AnimationEventInfo[0];
}
