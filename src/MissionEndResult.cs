// How a mission ended, sent as mResult of the missionEnd request.
public enum MissionEndResult
{
	Success = 0,
	Fail = 1,
	GiveUp = 2,
}
