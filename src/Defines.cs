// Result codes of the shop purchase answer under the names the shop tooltip uses.
public static class Defines
{
	public enum CashErrorCode
	{
		ERR_InvenFull = ResultCode.INVENTORY_SPACE_FULL,
		ERR_CanNotBuyCash = ResultCode.NOT_ENOUGH_CASH,
	}
}
