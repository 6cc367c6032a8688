/// <summary>
/// Base row for the tables above. Subclasses copy the table's ID column value into key, such as the
/// id, code or Chapter column.
/// </summary>
public class dbTblRow
{
	public int key;
}
