// ErrorNumber of the box open answer: 0 opened, 1 opened by luck, -300 inventory full (item sent by mail), others refused.
public enum TreasureOpenError
{
	NONE = 0,
	OPEN_SUCCESS_BY_LUCKY = 1,
	NOT_ENOUGH_KEY = -1,
}
