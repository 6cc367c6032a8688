// Rows of the popup message table (popup.csv) the shop shows.
public static class MessageText
{
	public const int INVEN_FULL = 1120;
	public const int POPUP_BUY_CASRAMEL = 1121;
	public const int POPUP_BUY_LEAF = 1122;
	public const int POPUP_BUY_TICKET = 1123;
	public const int NOT_ENOUGH_AREANPOINT = 1124;
}
