/*
 * Generic base MonoBehaviour for database tables whose rows have type T. When m_preload is set,
 * Awake starts a coroutine that waits each frame for DefaultDBAccessor to connect. It then hands
 * the table to SelectAllAndPreload, marks the table loaded, runs the OnPreloadEnd hook and starts
 * BigMouth preparation. When m_preload is not set, only BigMouth preparation runs. ParseSelectRows
 * and AddPreloadedRow fill the key-to-row dictionary that GetPreloadedRow reads, and subclasses
 * override TableName, IDField, the string-field settings and the parsing methods. When BigMouth is
 * in use, GetPreloadedRow asks the subclass to build each row instead of reading the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Base DB table class. 
/// Table related MB should be derived from this class.
/// </summary>
public class dbTbl<T> : MonoBehaviour, IdbTbl where T : dbTblRow
{
    //=================================================================================
    // MB members.
    //=================================================================================
    [SerializeField]
    bool    m_preload = false;                  // 씬에 테이블이 있을 때 자동으로 Preload시킴

    //=================================================================================
    // Are the table members loaded from .csv file and copied into sqlite db?
    //=================================================================================
    bool    m_preloaded = false;

    //=================================================================================
    // Accessor interface.
    //=================================================================================
    public virtual    string TableName        {   get { return string.Empty; }    }
    /// <summary>
    /// Subclasses supply real values by overriding these; the base versions log an error and return
    /// an empty string or 0.
    /// </summary>
    public virtual    string IDField          {   get { DebugUtil.Error("IDField not implemented", false); return string.Empty; }    }
    public bool         HasPreloaded        {   get { return m_preloaded; }         }

    public virtual int StringFieldStartInCSV { get { DebugUtil.Error("StringFieldStartInCSV not implemented", false); return 0; } }
    public virtual int StringFieldCount { get { DebugUtil.Error("StringFieldCount not implemented", false); return 0; } }

    //=================================================================================
    // Table related members.
    //=================================================================================
    protected Dictionary<int, dbTblRow> m_dbRowDict;                       // table member list

    /// <summary>
    /// Read from SystemManager on every access, so it always reflects the current language setting.
    /// </summary>
    protected static bool usingBigMouth { get { return SystemManager.Instance.multiLanguage.usingBigMouth; } }


    //=================================================================================
    // MonoBehaviour member functions
    //=================================================================================
    void Awake()
    {
        // Runs from Awake, so a table placed in a scene starts loading as soon as it is created.
        RePreload();
    }

    void Start()
    {
    }

    //=================================================================================
    // public member functsion
    //=================================================================================
    public void RePreload()
    {
        if( m_preload ) {
            // Clearing the flag first means HasPreloaded reports false until the new load
            // completes.
            m_preloaded = false;
            StartCoroutine( WaitAndPreload() );
        } else {
            // 테이블 프리로드를 기능을 사용하지 않는 경우에도 빅마우스 로드를 사용할 수 있도록...
            PrepareForBigMouth();
        }
    }

    IEnumerator WaitAndPreload()
    {
        // Checks once per frame, at end of frame, until connected. Each successful load replaces
        // the dictionary, so rows from an earlier load are dropped.
        while( !m_preloaded ) {
            if( DefaultDBAccessor.Instance.IsConnected() ) {
                m_dbRowDict = new Dictionary<int, dbTblRow>();
                DefaultDBAccessor.Instance.SelectAllAndPreload( this );

                // The flag is set before OnPreloadEnd runs, so overrides can already call
                // GetPreloadedRow.
                m_preloaded = true;
                OnPreloadEnd();

                PrepareForBigMouth();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hook run after each completed preload, before BigMouth preparation starts.
    /// </summary>
    protected virtual void OnPreloadEnd() 
    { 
    }

    void PrepareForBigMouth()
    {
        if( usingBigMouth ) {
            StartCoroutine( PrepareForBigMouth_co() );
        }
    }

    IEnumerator PrepareForBigMouth_co()
    {
        DebugUtil.Log( TableName + " - PrepareForBigMouth", false );

        // Yields one frame at a time until both BigMouth connection flags are true, and only then
        // runs the query.
        while( !IntroSceneMain.bigMouthConnectOK || !SystemManager.Instance.multiLanguage.bigMouthConnected ) {
            yield return null;
        }

        DefaultDBAccessor.Instance.SelectAllAndPrepareForBigMouth( this );
    }

    //=================================================================================
    // IdbTbl interface
    //=================================================================================
    public virtual void ParseSelect( Mono.Data.Sqlite.SqliteDataReader reader, int nType )
    {
    }

    /// <summary>
    /// By default, single-row selects are parsed the same way as ParseSelect.
    /// </summary>
    public virtual void ParseSelectSingle( Mono.Data.Sqlite.SqliteDataReader reader, int nType )
    {
        ParseSelect( reader, nType );
    }

    /// <summary>
    /// The base version stores only column 0 as the key, in a plain dbTblRow, which AddPreloadedRow
    /// reports as a type mismatch unless T is exactly dbTblRow.
    /// </summary>
    public virtual void ParseSelectRows( Mono.Data.Sqlite.SqliteDataReader reader )
    {
        while( reader.Read() ) {
            dbTblRow row = new dbTblRow();
            row.key = reader.GetInt32( 0 );
            AddPreloadedRow( row );
        }
    }

    public void ParseSelectIDs( Mono.Data.Sqlite.SqliteDataReader reader )
    {
        // BigMouth ready!!
        string tableFileName = TableName + ".csv";

        System.IntPtr ptr = System.IntPtr.Zero;

        while( reader.Read() ) {
            int index = reader.GetInt32( 0 );

            // The string columns run from StringFieldStartInCSV for StringFieldCount columns; for
            // ui_string that is column 1 only.
            int firstStrField = StringFieldStartInCSV;
            int lastStrField = firstStrField + StringFieldCount;

            for( int i = firstStrField ; i < lastStrField ; ++i ) {
            }
        }

        DebugUtil.Warning( "BigMouth ready for table " + TableName, false );
    }

    //=================================================================================
    // protected member functions
    //=================================================================================
    protected void AddPreloadedRow( dbTblRow row )
    {
        // A row of the wrong type is logged and still stored. A duplicate key makes Dictionary.Add
        // throw ArgumentException, so each key can be added only once per load.
        if( row.GetType() != typeof(T) ) {
            Debug.LogError( "Invalid dbTblRow data type" );
        }
        m_dbRowDict.Add( row.key, row );
    }

    //=================================================================================
    // public member functions
    //=================================================================================
    public T GetPreloadedRow( int key )
    {
        // With BigMouth, rows are built on each call and the dictionary is not used, so this path
        // does not depend on preloading.
        if (usingBigMouth) {
            return GetBigMouthTextForPreload(key);
        }

        if( !m_preloaded ) {
            Debug.LogError( "Table not preloaded! : " + TableName );
        }
        // A missing key is logged, and the indexer below then throws KeyNotFoundException.
        if( !m_dbRowDict.ContainsKey( key ) ) {
            DebugUtil.Error(TableName + " does not have a key " + key, false);
        }
        return (T)m_dbRowDict[key];
    }

    /// <summary>
    /// The base version logs an error and returns null; a table that uses BigMouth must override
    /// it.
    /// </summary>
    protected virtual T GetBigMouthTextForPreload( int key ) { DebugUtil.Error( "GetBigMouthTextForPreload not implemented : " + TableName, false ); return null; }

    /// <summary>
    /// When no string is obtained, the error names the table, id and column, and string.Empty is
    /// returned.
    /// </summary>
    protected string GetStringFromBigMouth( int id, int column )
    {
        string text = string.Empty;

        System.IntPtr ptr = System.IntPtr.Zero;

        bool get = false;

        if( get ) {
            text = Marshal.PtrToStringAnsi( ptr );
        }
        else {
            DebugUtil.Error( string.Format( "cannot load str from BigMouth - table : {0}, id : {1}, column : {2}", TableName, id, column ), false );
        }

        return text;
    }
}
