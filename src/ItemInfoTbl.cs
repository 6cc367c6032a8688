/*
 * Looks up an item's name and description by item code. Query stores the callback and runs the
 * select through DefaultDBAccessor with this table and the mode. ParseSelect branches on nType: 0
 * delivers the name with a converted description, and any other value delivers the name with an
 * empty description.
 */
using Mono.Data.Sqlite;

using UnityEngine;

public class ItemInfoTbl : dbTbl<dbTblRow>
{
	public const string c_tableName = "item_info";
	
	public SelectItemTextCB m_selectCB;
	
	public override string TableName { get { return c_tableName; } }
    public override string IDField { get { return "code"; } }
    public override int StringFieldStartInCSV { get { return 1; } } // name
    public override int StringFieldCount { get { return 2; } } // name, desc
    

	public override void ParseSelect( SqliteDataReader reader, int nType)
	{
		// With no rows, the code only logs a warning. The callback is then never called, but it is
		// still cleared at the end.
		if( !reader.HasRows )
			Debug.LogWarning("ItemInfoTbl : query has no records. This can be occurred when the given item code is not valid");
		
		ItemTextInfo info;
		if (nType == 0)
		{
			while( reader.Read() )
			{
				if(usingBigMouth)
				{
					// The code column is unboxed as a long, then narrowed to int, and used as the
					// key for string fields 1 and 2.
					var itemCode = (int)(long)reader["code"];
					info.name = GetStringFromBigMouth(itemCode,1);
					info.description = GetStringFromBigMouth(itemCode,2);
				}
				else
				{
					info.name = (string)reader["name"];
					info.description = (string)reader["desc"];
				}
                info.description = SystemUtil.ConvertJalvizoUIString(info.description);
                m_selectCB( info );
			}
		}
		else
		{
			while( reader.Read() )
			{
				if(usingBigMouth)
				{
					var itemCode = (int)(long)reader["code"];
					info.name = GetStringFromBigMouth(itemCode,1);
					// Non-zero modes always send an empty description, so callers using them get
					// only the name.
					info.description = string.Empty;
				}
				else
				{
					info.name = (string)reader["name"];
					info.description = string.Empty;
				}
				
				m_selectCB( info );
			}
		}
        
        // Cleared after every parse, so each Query call supplies its own callback.
        m_selectCB = null;
	}
	
	public void Query(int itemCode, SelectItemTextCB ItemTextCB, int mode = 0)
	{
		string sql = "SELECT * FROM item_info where code = " + itemCode;

        m_selectCB = ItemTextCB;
                
        DefaultDBAccessor.Instance.BasicQuery(sql, this, mode);
	}
}
