/*
 * Holds job names and descriptions keyed by id, plus a plain pair type for a job name and its
 * explanation. Rows are filled either from the reader's name and description columns or from
 * GetStringFromBigMouth fields 1 and 2.
 */
using UnityEngine;
using Mono.Data.Sqlite;

public class CreateJobInfo
{
    public string szJobName;
    public string szExplain;
}
public class JobInfoTblRow : dbTblRow
{
	public string name;
	public string description;
}

public class JobInfoTbl : dbTbl<JobInfoTblRow> {
	public const string c_tableName = "JobInfoTBL";

	public override string TableName { get { return c_tableName; } }
	public override string IDField { get { return "id"; } }
	public override int StringFieldStartInCSV { get { return 1; } }
	public override int StringFieldCount { get { return 2; } }

	public override void ParseSelectRows( SqliteDataReader reader ) {
		while( reader.Read() )
		{
			var r = new JobInfoTblRow();
			// The reader returns id as a boxed long, so it must be unboxed as long before
			// narrowing to int; a direct int cast would throw.
			r.key = (int)(long)reader["id"];
			r.name = (string)reader["name"];
			r.description = (string)reader["description"];

			this.AddPreloadedRow(r);
		}
	}

	protected override JobInfoTblRow GetBigMouthTextForPreload(int key)
	{
		return new JobInfoTblRow()
		{
			key = key,
			name = this.GetStringFromBigMouth(key, 1),
			description = this.GetStringFromBigMouth(key, 2),
		};
	}
}
