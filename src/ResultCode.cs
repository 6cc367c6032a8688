// Result codes of the game server's answers that the callers name; 0 is success, failures are negative.
public enum ResultCode
{
	SUCCESS = 0,
	NOT_ENOUGH_CASH = -100,
	NOT_EXIST_ITEM = -200,
	ITEM_DIFF_ERROR = -201,
	IIDX_ALREADY_EXISTS = -202,
	INVENTORY_SPACE_FULL = -1100,
}
