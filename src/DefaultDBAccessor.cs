/*
 * Awake takes the singleton slot and keeps the object across scenes. It copies every listed CSV
 * into a fresh in-memory sqlite database, and only then attaches the table components, so a table
 * set to preload finds its data. Tables read through the Select methods, which run the query and
 * hand the open reader to the table's parse callback. ReOpenDataBase throws the database away,
 * builds it again for the current language and has every table preload again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using Mono.Data.Sqlite;

/// <summary>
/// The shared sqlite accessor: copies each table's .csv (Resources/DB/TableName[_lang].csv) into an
/// in-memory sqlite db, and answers the tables' selects through their Parse callbacks.
/// </summary>
public class DefaultDBAccessor : MonoBehaviour
{
	/// <summary>
	/// Resources path prefix: ChapterNameTBL is read from "DB/ChapterNameTBL", after that path plus
	/// the language suffix has been tried.
	/// </summary>
	const string c_csvRoot = "DB/";

	static DefaultDBAccessor s_instance;

	[SerializeField]
	ui_stringTbl m_uiStringTbl;
	[SerializeField]
	ItemInfoTbl m_itemInfoTbl;
	[SerializeField]
	JobInfoTbl m_jobInfoTbl;
	[SerializeField]
	PopupTbl m_popupTbl;
	[SerializeField]
	XmlTextTbl m_xmlTextTbl;
	[SerializeField]
	LoadingTipTbl m_loadingTipTbl;

	SqliteConnection m_connection;

	/// <summary>
	/// Only these tables are created; a name listed twice would make the second CREATE TABLE fail.
	/// </summary>
	static readonly string[] s_tableNames =
	{
		ui_stringTbl.c_tableName, ItemInfoTbl.c_tableName, JobInfoTbl.c_tableName, PopupTbl.c_tableName,
		DialogTbl.c_tableName, MissionDescTbl.c_tableName, "ChapterNameTBL", LoadingTipTbl.c_tableName, XmlTextTbl.c_tableName,
	};

	public static DefaultDBAccessor Instance
	{
		get {
			if( s_instance == null ) {
				s_instance = GameObject.FindObjectOfType( typeof(DefaultDBAccessor) ) as DefaultDBAccessor;
			}
			// AddComponent runs Awake at once, so a newly made accessor has already opened its
			// database when it is returned.
			if( s_instance == null ) {
				GameObject go = new GameObject( "DefaultDBAccessor" );
				s_instance = go.AddComponent<DefaultDBAccessor>();
			}
			return s_instance;
		}
	}

	public ui_stringTbl UIStringTable { get { return m_uiStringTbl; } }
	public ItemInfoTbl ItemInfoTable { get { return m_itemInfoTbl; } }
	public JobInfoTbl JobInfoTable { get { return m_jobInfoTbl; } }
	public PopupTbl PopupTable { get { return m_popupTbl; } }
	public XmlTextTbl XmlTextTable { get { return m_xmlTextTbl; } }
	public LoadingTipTbl loadingTipTbl { get { return m_loadingTipTbl; } }

	void Awake()
	{
		s_instance = this;
		// Keeps the object, with its connection and tables, alive across scene loads.
		DontDestroyOnLoad( gameObject );

		OpenDataBase();

		// The scene holds these tables on this object with preload on; made here when it does not.
		m_uiStringTbl = AttachTable( m_uiStringTbl, true );
		m_itemInfoTbl = AttachTable( m_itemInfoTbl, false );
		m_jobInfoTbl = AttachTable( m_jobInfoTbl, true );
		m_popupTbl = AttachTable( m_popupTbl, true );
		m_xmlTextTbl = AttachTable( m_xmlTextTbl, true );
		m_loadingTipTbl = AttachTable( m_loadingTipTbl, false );
	}

	void OnDestroy()
	{
		CloseDataBase();
		if( s_instance == this ) {
			s_instance = null;
		}
	}

	T AttachTable<T>( T tbl, bool preload ) where T : Component, IdbTbl
	{
		// A table already set, as in the scene, is kept as it is and is not preloaded again here.
		if( tbl != null ) {
			return tbl;
		}
		tbl = gameObject.AddComponent<T>();
		if( preload ) {
			// what the scene's serialized m_preload does
			System.Type t = tbl.GetType();
			// GetField with NonPublic does not see private fields declared on a base class, so the
			// search walks up to the type that declares m_preload.
			while( t != null && t.GetField( "m_preload", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ) == null ) {
				t = t.BaseType;
			}
			t.GetField( "m_preload", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).SetValue( tbl, true );
			tbl.RePreload();
		}
		return tbl;
	}

	//=================================================================================
	// connection
	//=================================================================================
	public bool IsConnected()
	{
		return m_connection != null && m_connection.State == System.Data.ConnectionState.Open;
	}

	void OpenDataBase()
	{
		// An in-memory database lives only as long as this connection, so closing it drops every
		// table and each open copies all of them again.
		m_connection = new SqliteConnection( "Data Source=:memory:" );
		m_connection.Open();

		List<DBCopy> copies = new List<DBCopy>();
		foreach( string tableName in s_tableNames ) {
			DBCopy copy = new DBCopy();
			copy.szSrc = c_csvRoot + tableName;
			copy.szDest = tableName;
			copies.Add( copy );
		}
		foreach( DBCopy copy in copies ) {
			CopyCSVToDB( copy );
		}
	}

	void CloseDataBase()
	{
		if( m_connection != null ) {
			m_connection.Close();
			m_connection = null;
		}
	}

	/// <summary>
	/// Copies the db again for the current language and preloads the tables again.
	/// </summary>
	public void ReOpenDataBase()
	{
		CloseDataBase();
		OpenDataBase();

		// All six tables are told to preload, including the two that Awake attached without
		// preload.
		IdbTbl[] tables = { m_uiStringTbl, m_itemInfoTbl, m_jobInfoTbl, m_popupTbl, m_xmlTextTbl, m_loadingTipTbl };
		foreach( IdbTbl tbl in tables ) {
			tbl.RePreload();
		}
	}

	//=================================================================================
	// CSV to db
	//=================================================================================
	void CopyCSVToDB( DBCopy copy )
	{
		string suffix = SystemManager.Instance.multiLanguage.fileSuffix;
		TextAsset csv = null;
		if( suffix.Length > 0 ) {
			csv = Resources.Load( copy.szSrc + suffix, typeof(TextAsset) ) as TextAsset;
		}
		if( csv == null ) {
			csv = Resources.Load( copy.szSrc, typeof(TextAsset) ) as TextAsset;
		}
		// A missing or empty CSV is logged and skipped, which leaves no table of that name.
		if( csv == null ) {
			DebugUtil.Error( "DefaultDBAccessor: cannot find csv : " + copy.szSrc );
			return;
		}

		List<List<string>> rows = ParseCSV( csv.text );
		if( rows.Count == 0 ) {
			DebugUtil.Error( "DefaultDBAccessor: empty csv : " + copy.szSrc );
			return;
		}

		List<string> header = rows[0];
		StringBuilder create = new StringBuilder( "CREATE TABLE \"" + copy.szDest + "\" (" );
		StringBuilder insert = new StringBuilder( "INSERT INTO \"" + copy.szDest + "\" VALUES (" );
		for( int i = 0; i < header.Count; ++i ) {
			if( i > 0 ) {
				create.Append( ", " );
				insert.Append( ", " );
			}
			// The key column is a number; every other column is text.
			create.Append( "\"" + header[i] + "\"" + ( i == 0 ? " INTEGER" : " TEXT" ) );
			// Every value is bound as text below; sqlite's INTEGER affinity still stores a
			// first-column "12" as the number 12.
			insert.Append( "@p" + i );
		}
		create.Append( ")" );
		insert.Append( ")" );

		// All rows go in one transaction; if a statement throws, disposing of the transaction
		// without a commit rolls the table back.
		using( SqliteTransaction transaction = m_connection.BeginTransaction() ) {
			using( SqliteCommand cmd = new SqliteCommand( create.ToString(), m_connection, transaction ) ) {
				cmd.ExecuteNonQuery();
			}
			for( int r = 1; r < rows.Count; ++r ) {
				List<string> row = rows[r];
				// A blank line parses as one empty field and is skipped.
				if( row.Count == 1 && row[0].Length == 0 ) {
					continue;
				}
				using( SqliteCommand cmd = new SqliteCommand( insert.ToString(), m_connection, transaction ) ) {
					for( int i = 0; i < header.Count; ++i ) {
						// Short rows are padded with empty strings, and fields past the header's
						// count are dropped.
						string value = i < row.Count ? row[i] : string.Empty;
						cmd.Parameters.Add( new SqliteParameter( "@p" + i, value ) );
					}
					cmd.ExecuteNonQuery();
				}
			}
			transaction.Commit();
		}
	}

	/// <summary>
	/// Comma separated, first line the column names; a field in double quotes may hold commas,
	/// line breaks and doubled quotes.
	/// </summary>
	static List<List<string>> ParseCSV( string text )
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		int i = 0;
		// A leading UTF-8 byte order mark is skipped so it does not join the first column name.
		if( text.Length > 0 && text[0] == '\uFEFF' ) {
			i = 1;
		}
		for( ; i < text.Length; ++i ) {
			char c = text[i];
			if( quoted ) {
				if( c == '"' ) {
					// Inside quotes a doubled quote is one literal quote. A single quote ends the
					// quoted part, and any later characters join the same field, so "ab"c reads as
					// abc.
					if( i + 1 < text.Length && text[i + 1] == '"' ) {
						field.Append( '"' );
						++i;
					}
					else {
						quoted = false;
					}
				}
				else {
					field.Append( c );
				}
			}
			else if( c == '"' ) {
				quoted = true;
			}
			else if( c == ',' ) {
				row.Add( field.ToString() );
				field.Length = 0;
			}
			else if( c == '\r' || c == '\n' ) {
				// CRLF counts as one line break; a lone CR or LF also ends the row.
				if( c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ) {
					++i;
				}
				row.Add( field.ToString() );
				field.Length = 0;
				rows.Add( row );
				row = new List<string>();
			}
			else {
				field.Append( c );
			}
		}
		// Keeps a last line that has no line break, while text ending in a break adds no empty
		// row, and empty text gives no rows. For example, id,name then 1,"a,b" yields [id, name]
		// and [1, a,b].
		if( field.Length > 0 || row.Count > 0 ) {
			row.Add( field.ToString() );
			rows.Add( row );
		}
		return rows;
	}

	//=================================================================================
	// selects
	//=================================================================================
	public void SelectAllAndPreload( IdbTbl tbl )
	{
		using( SqliteCommand cmd = new SqliteCommand( "SELECT * FROM \"" + tbl.TableName + "\"", m_connection ) )
		using( SqliteDataReader reader = cmd.ExecuteReader() ) {
			// The reader is disposed of when the callback returns, so the table must read
			// everything it needs inside it.
			tbl.ParseSelectRows( reader );
		}
	}

	public void SelectAllAndPrepareForBigMouth( IdbTbl tbl )
	{
		// Only the table's ID column is selected.
		using( SqliteCommand cmd = new SqliteCommand( "SELECT \"" + tbl.IDField + "\" FROM \"" + tbl.TableName + "\"", m_connection ) )
		using( SqliteDataReader reader = cmd.ExecuteReader() ) {
			tbl.ParseSelectIDs( reader );
		}
	}

	public void BasicQuery( string sql, IdbTbl tbl, int nType = 0 )
	{
		// The sql runs as given, and nType is passed to the table unchanged.
		using( SqliteCommand cmd = new SqliteCommand( sql, m_connection ) )
		using( SqliteDataReader reader = cmd.ExecuteReader() ) {
			tbl.ParseSelect( reader, nType );
		}
	}

	/// <summary>
	/// SELECT fields FROM table WHERE field op value, with the value as a parameter.
	/// </summary>
	public void SingleSelectWhere( string tableName, string fields, string whereField, string op, string value, IdbTbl tbl, int nType )
	{
		// Fields and op go into the text as given and only the value is a parameter; against the
		// INTEGER first column, sqlite compares "5" as the number 5.
		string sql = "SELECT " + fields + " FROM \"" + tableName + "\" WHERE \"" + whereField + "\" " + op + " @value";
		using( SqliteCommand cmd = new SqliteCommand( sql, m_connection ) ) {
			cmd.Parameters.Add( new SqliteParameter( "@value", value ) );
			using( SqliteDataReader reader = cmd.ExecuteReader() ) {
				tbl.ParseSelectSingle( reader, nType );
			}
		}
	}
}
