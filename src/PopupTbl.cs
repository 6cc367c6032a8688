/*
 * Provides popup text and title by id. A direct select passes each row's text to m_selectCB with
 * the query type, then clears the callback. Preloading keeps text and title per row and runs only
 * the text through ConvertJalvizoUIString, on both the reader path and the GetStringFromBigMouth
 * path.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class PopupTblRow : dbTblRow
{
	public string text;
	public string title;
}

public class PopupTbl : dbTbl<PopupTblRow>
{
	public const string c_tableName = "popup";

	public SelectStringCB m_selectCB;

	public override string TableName { get { return c_tableName; } }
	public override string IDField { get { return "id"; } }
	public override int StringFieldStartInCSV { get { return 1; } }
	public override int StringFieldCount { get { return 2; } }
	

	public override void ParseSelect( SqliteDataReader reader, int nType)
	{	
		while( reader.Read() )
		{
			string szpopup;
			if(usingBigMouth)
				szpopup = this.GetStringFromBigMouth((int)reader.GetInt32(0), 1);
			else
				szpopup = reader.GetString(0);

			m_selectCB( szpopup, nType );    
		}
		// Cleared after each parse, so it must be set again before the next query.
		m_selectCB = null;
	}

	public override void ParseSelectRows( SqliteDataReader reader )
	{
		while( reader.Read() )
		{
			var r = new PopupTblRow();
			r.key = (int)reader.GetInt32(0);
			
			// Only the text is converted; the title is stored as read.
			r.text = SystemUtil.ConvertJalvizoUIString((string)reader["text"]);
			r.title = (string)reader["title"];
			
			this.AddPreloadedRow( r );
		}
	}

	protected override PopupTblRow GetBigMouthTextForPreload(int key)
	{
		return new PopupTblRow()
		{
			key = key,
			text = SystemUtil.ConvertJalvizoUIString(this.GetStringFromBigMouth(key, 1)),
			title = this.GetStringFromBigMouth(key, 2),
		};
	}
}
