/*
 * Preloads id-keyed text rows, running every text through ConvertJalvizoUIString, whether it comes
 * from the reader's text column or from GetStringFromBigMouth field 1.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class XmlTextTblRow : dbTblRow
{
	public string text;
}

public class XmlTextTbl : dbTbl<XmlTextTblRow>
{
	public const string c_tableName = "xmltext";

	public override string TableName { get { return c_tableName; } }
    public override string IDField { get { return "id"; } }
    public override int StringFieldStartInCSV { get { return 1; } }
    public override int StringFieldCount { get { return 1; } }

	public override void ParseSelectRows(SqliteDataReader reader)
	{
		while( reader.Read() )
		{
			var r = new XmlTextTblRow();
			// The reader returns id as a boxed long, so it is unboxed as long before narrowing to
			// int.
			r.key = (int)(long)reader["id"];
			r.text = SystemUtil.ConvertJalvizoUIString((string)reader["text"]);

			this.AddPreloadedRow(r);
		}
	}

	protected override XmlTextTblRow GetBigMouthTextForPreload(int key)
	{
		return new XmlTextTblRow()
		{
			key = key,
			text = SystemUtil.ConvertJalvizoUIString(this.GetStringFromBigMouth(key, 1)),
		};
	}
}
