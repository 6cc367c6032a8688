/*
 * Declares the contracts for XML data loaders, SQLite-backed tables, item tooltip callers, mission
 * clear panels, tutorial observers and Tapjoy event results. Implementers supply all the
 * behaviour.
 */
using UnityEngine;
using System.Collections;
using Mono.Data.Sqlite;

public interface IBaseXmlLoader {
	void Load();
	void LoadForLanguageChange();
	void ClearAllData();
	/// <summary>
	/// Returns an IEnumerator so the load can advance step by step over several frames, for example
	/// when run as a Unity coroutine.
	/// </summary>
	IEnumerator GetXML(string szPath);
}

public interface IItemToolTipCaller {
	void UpdateInventory();
	void UpdateEquip();
	void UpdateFromServer();
}

public interface IMissionClearPanel {
	void ZoomIn();
	void ShowClearPanel();
	void RefreshList();
}

public interface ITapjoyEvent {
	void SendEventSucceeded(TapjoyEvent tapjoyEvent, bool contentIsAvailable);
	void SendEventFailed(TapjoyEvent tapjoyEvent, string error);
}

public interface ITutorialObserve {
	void OnTutorialNotify(TutorialNotifyInfo info);
}

/// <summary>
/// The parse methods read rows from a SqliteDataReader that the caller supplies. TableName and
/// IDField name the table and its key column.
/// </summary>
public interface IdbTbl {
	string TableName { get; }
	string IDField { get; }
	void ParseSelect(SqliteDataReader reader, int nType);
	void ParseSelectSingle(SqliteDataReader reader, int nType);
	void ParseSelectRows(SqliteDataReader reader);
	void ParseSelectIDs(SqliteDataReader reader);
	void RePreload();
}
