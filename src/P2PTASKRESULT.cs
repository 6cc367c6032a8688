// Result codes of the evolution friend-help answers (0 is success).
public enum P2PTASKRESULT
{
	RESULT_CODE__SUCCESS = 0,
	RESULT_CODE__LACK_CARAMEL = (int)ResultCode.NOT_ENOUGH_CASH,
	RESULT_CODE__EVOLUTION_NO_NONEFRIEND = -800,
}
