/// <summary>
/// Select modes passed to DefaultDBAccessor.BasicQuery by table.
/// </summary>
public static class TableCode
{
	// item_info: name only
	public const int ITEM_INFO = 1;
}
