/*
 * Maps the chapter name table. A single select writes the chapter name straight into a title
 * label. Preloading instead builds rows of chapter name and background image path, keyed by the
 * Chapter column.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class ChapterNameTblRow : dbTblRow
{
	public string chapterName;
	public string bgImagePath;
}

public class ChapterNameTbl : dbTbl<ChapterNameTblRow>
{
	[SerializeField]
	SpriteText m_chapterTitleText;

	public override string TableName { get { return "ChapterNameTBL"; } }
	public override string IDField { get { return "Chapter"; } }
	public override int StringFieldStartInCSV { get { return 1; } }
	public override int StringFieldCount { get { return 2; } }

	public override void ParseSelect( SqliteDataReader reader, int nType )
	{
		// Each row read overwrites the label, so when several rows match, the last one decides the
		// title.
		while( reader.Read() )
		{
			if(usingBigMouth)
				m_chapterTitleText.Text = this.GetStringFromBigMouth((int)reader.GetInt32(0), 1);
			else
				m_chapterTitleText.Text = (string)reader["Name"];
		}
	}

	public override void ParseSelectRows( SqliteDataReader reader )
	{
		while( reader.Read() )
		{
			var r = new ChapterNameTblRow();
			r.key = (int)reader.GetInt32(0);
			r.chapterName = (string)reader["Name"];

			r.bgImagePath = (string)reader["ExImagePath"];

			this.AddPreloadedRow(r);
		}
	}

	protected override ChapterNameTblRow GetBigMouthTextForPreload(int key)
	{
		// Only the name comes from GetStringFromBigMouth. The image path is copied from the row
		// already held in m_dbRowDict under the same key, so that row must exist first.
		return new ChapterNameTblRow()
		{
			key = key,
			chapterName = this.GetStringFromBigMouth(key, 1),
			bgImagePath = ((ChapterNameTblRow)m_dbRowDict[key]).bgImagePath,
		};
	}
}
