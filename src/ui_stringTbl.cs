/*
 * Defines the UI string table ("ui_string"), whose rows map an integer code to display text, and
 * serves that text through IUITextBank. Once the table is preloaded, LoadText answers at once.
 * Before that, requests wait in a list that OnPreloadEnd answers in arrival order. OnPreloadEnd
 * also registers the table as UIManager's global text bank and copies fixed rows into the Android
 * or iOS string tables. ParseSelect passes each selected string to a one-shot callback, and
 * ReloadEZGUIText makes every ITextLoadable component reload its text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// User Interface String Table
/// Need to add new member function : SelectInternalStringCallback_XXX if necessary. (like _int, _float, _string, _float_string...)
/// </summary>
public class ui_stringTblRow : dbTblRow
{
    public string text;
}

public class ui_stringTbl : dbTbl<ui_stringTblRow>, IUITextBank
{
    public const string c_tableName = "ui_string";

    /// <summary>
    /// One-shot callback that ParseSelect and ParseSelectRows clear after use, so it must be set
    /// again before each query.
    /// </summary>
    public SelectStringCB                   m_selectCB;

    /// <summary>
    /// Requests made before preloading finished, kept in arrival order until OnPreloadEnd answers
    /// them.
    /// </summary>
    LinkedList<CodeCallbackPair>            m_cbList = new LinkedList<CodeCallbackPair>();

    public override string TableName { get { return c_tableName; } }
    public override string IDField { get { return "id"; } }
    /// <summary>
    /// The single string field is column 1, right after the id column.
    /// </summary>
    public override int StringFieldStartInCSV { get { return 1; } }
    public override int StringFieldCount { get { return 1; } }

    //=================================================================================
    // IdbTbl
    //=================================================================================
    public override void ParseSelect( Mono.Data.Sqlite.SqliteDataReader reader, int nType )
    {
        while( reader.Read() ) {
            if( usingBigMouth ) {
                // With BigMouth, column 0 is read as the id and the text comes from BigMouth
                // column 1; otherwise column 0 holds the text itself.
                string text = GetStringFromBigMouth( reader.GetInt32( 0 ), 1 );
                m_selectCB(text, nType);
            }
            else {
                m_selectCB( reader.GetString( 0 ), nType );
            }
        }
        m_selectCB = null;
    }

    public override void ParseSelectRows( Mono.Data.Sqlite.SqliteDataReader reader )
    {
        while( reader.Read() ) {
            ui_stringTblRow row = new ui_stringTblRow( );
            row.key = reader.GetInt32( 0 );
            // The text is read by column name rather than by index and converted by SystemUtil
            // before it is stored.
            row.text = SystemUtil.ConvertJalvizoUIString( (string)reader["text"] );
            AddPreloadedRow( row );
        }
        m_selectCB = null;
    }

    //=================================================================================
    // UIString
    //=================================================================================
    public void LoadText( int code, UITextBankLoadCB callback )
    {
        //==============================================================
        // 만일 DB가 db_animus_stringTbl에서 완전히 Preload된 상태라면,
        // 바로 callback을 호출.
        //==============================================================
        if( HasPreloaded ) {
            // Only HasPreloaded decides this, so even when BigMouth could build rows, requests
            // wait in the queue until a preload completes.
            callback(GetPreloadedRow(code).text);
        }
        else {
            //==============================================================
            // 아직 로딩되지 않았으니, 로딩 이후에 callback을 호출할 수
            // 있게 예약을 걸어둠.
            //==============================================================
            CodeCallbackPair pair;
            // The struct local is not initialised, so both fields must be assigned before it can
            // be added to the list.
            pair.code = code;
            pair.callback = callback;
            m_cbList.AddLast( pair );
        }
    }

    //=================================================================================
    // dbTbl
    //=================================================================================
    protected override void OnPreloadEnd()
    {
        // The table becomes the global text bank only after its rows are available.
        UIManager.textBankGlobal = this;

        //==============================================================
        // 로딩 이전에 글에 넣어달라는 요청들을 다 처리...
        //==============================================================
        foreach( CodeCallbackPair post in m_cbList ) {
            // Entries with a null callback are skipped; a code that is not in the table goes
            // through GetPreloadedRow's missing-key handling.
            if( post.callback != null ) {
                post.callback(GetPreloadedRow(post.code).text);
            }
        }

        // Clearing the list after the pass means each queued request is answered exactly once.
        m_cbList.Clear();

        //==============================================================
        // OS에서 텍스트를 참조할 경우 App설정을 바로 해줌.
        //==============================================================
        if( Application.platform == RuntimePlatform.Android ) {
            // Rows 7001 to 7006 are copied into the Android string table under the keys the
            // platform side reads; iOS receives only row 7005.
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "app_library_name", GetPreloadedRow(7001).text );
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "jalvizo_quit_message", GetPreloadedRow(7002).text );
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "jalvizo_dialog_btn_yes", GetPreloadedRow(7003).text );
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "jalvizo_dialog_btn_no", GetPreloadedRow(7004).text );
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "jalvizo_webview_loading", GetPreloadedRow(7005).text );
            JalvizoAndroidBehavior.PutStringToAndroidStrTbl( "jalvizo_webview_error_network", GetPreloadedRow(7006).text);
        } else if( Application.platform == RuntimePlatform.IPhonePlayer ) {			
			iOSClientCS.PushToiOSStringTable( "jalvizo_webview_loading", GetPreloadedRow(7005).text );
		}
    }

    public void ReloadEZGUIText()
    {
        // FindObjectsOfType returns only active objects, so inactive components are not reloaded.
        // The interface check uses each component's runtime type.
        Component[] components = GameObject.FindObjectsOfType( typeof(Component) ) as Component[];
        
        var loadableTexts = components.Where( (component) => component.GetType().GetInterfaces().Any( (k) => k == typeof(ITextLoadable) ) ).Select( (component) => (ITextLoadable)component );

        foreach( var loadable in loadableTexts ) {
            loadable.InitTextFromTable(this);
        }
    }

    /// <summary>
    /// Builds a new row on every call from BigMouth column 1, with the same conversion as preloaded
    /// rows, so callers get the same text format either way.
    /// </summary>
    protected override ui_stringTblRow GetBigMouthTextForPreload( int key )
    {
        return new ui_stringTblRow() {
            key = key,
            text = SystemUtil.ConvertJalvizoUIString( GetStringFromBigMouth( key, 1 ) )
        };
    }

    /// <summary>
    /// Pairs a requested code with the callback that receives its text once the table has loaded.
    /// </summary>
    private struct CodeCallbackPair
    {
        public int                  code;
        public UITextBankLoadCB     callback;
    }
}
