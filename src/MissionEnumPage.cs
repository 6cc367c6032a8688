// The pages of the mission list's background: the normal missions and the expedition one.
public enum MissionEnumPage
{
	NORMAL = 0,
	EQUIPMENT = 1,
}
