/*
 * Reads dialogue lines by id and hands each line, after ConvertJalvizoUIString, to m_selectCB
 * together with the query type.
 */
using Mono.Data.Sqlite;

public class DialogTbl : dbTbl<dbTblRow>
{
	public const string c_tableName = "Dialogue";
	
	public SelectStringCB m_selectCB;
	
	public override string TableName { get { return c_tableName; } }
    public override string IDField { get { return "id"; } }
    public override int StringFieldStartInCSV { get { return 1; } }
    public override int StringFieldCount { get { return 1; } }
	
	public override void ParseSelect( SqliteDataReader reader, int nType)
	{	
		while( reader.Read() )
		{
			string szDialog;
            if (usingBigMouth)
                szDialog = this.GetStringFromBigMouth((int)reader.GetInt32(0), 1);
            else
                szDialog = reader.GetString(1);

            m_selectCB( SystemUtil.ConvertJalvizoUIString(szDialog), nType );
        }
        
        // The callback is cleared once the rows are read, so callers must set it again before
        // every query.
        m_selectCB = null;
	}
}
