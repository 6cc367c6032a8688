// What a skill callback event on an animation refers to.
public class AniEventParam
{
	public int m_subID;
}
