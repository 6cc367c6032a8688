// What an animation event tells its observers: the kind of event and its action value.
public class AniEventInfo
{
	public AniEventType Type;
	public int nActionType;
}
