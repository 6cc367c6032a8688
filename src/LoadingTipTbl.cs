/*
 * Serves loading tips in two steps: GetCodeList fetches every positive tip code in mode 1, and
 * GetTipText fetches one code's text in mode 0. Each request parks its callback in a field.
 * ParseSelect calls the callback that matches the mode, then clears both, so only one request
 * should be outstanding at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class LoadingTipTbl : dbTbl<dbTblRow> {
	public const string c_tableName = "jalvizo_tip";

	public override string TableName {
		get { return c_tableName; }
	}
	public override string IDField {
		get { return "code"; }
	}
	public override int StringFieldStartInCSV { get { return 1; } }
	public override int StringFieldCount { get { return 1; } }

	LoadingTipCB m_callback;
	LoadingTipIDListCB m_listCallback;

	void ResetCallback() {
		m_callback = null;
		m_listCallback = null;
	}

	public override void ParseSelect( SqliteDataReader reader, int nType)
	{
		// Mode 0 calls m_callback once per matching row. Mode 1 gathers every code first and calls
		// m_listCallback once, passing an empty array when nothing matches.
		if (nType == 0) {
			while (reader.Read ()) {
				if (usingBigMouth) {
					var stringIndex = reader.GetInt32 (0);
					m_callback(this.GetStringFromBigMouth(stringIndex, 1));
				} else {
					m_callback ((string)reader ["tip"]);
				}
			}
		} else if (nType == 1) {
			List<int> tmpList = new List<int> ();
			while (reader.Read ())
			{
				tmpList.Add (reader.GetInt32 (0));
			}
			m_listCallback (tmpList.ToArray());
		}
		
		// Runs for every mode, unknown ones included, so no callback survives past one parse.
		ResetCallback();
	}


	public void GetCodeList(LoadingTipIDListCB callback) {
		// Codes of 0 or below are left out of the list.
		string sql = string.Format ("SELECT code FROM {0} WHERE code > 0", TableName);

		m_listCallback = callback;
		DefaultDBAccessor.Instance.BasicQuery (sql, this, 1);
	}

	/// <summary>
	/// Gets the tip text.
	/// </summary>
	/// <param name="code">Code.</param>
	/// <param name="callback">Callback.</param>
	public void GetTipText(int code, LoadingTipCB callback) {
		string sql = string.Format ("SELECT * FROM {0} WHERE code={1}", TableName, code);
		
		m_callback = callback;
		DefaultDBAccessor.Instance.BasicQuery (sql, this, 0);
	}
}
