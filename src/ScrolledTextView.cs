/*
 * Shows a text as a series of scroll list items of up to 20 lines each. The text comes from a
 * resource path through FileSystemUtil, or from a URL that a coroutine downloads, and
 * m_loadFromWeb picks which. Both routes end in ShowText, which clears the list, splits the text
 * with ChopIntoArray and creates one item per chunk. loadComplete turns false when loading starts
 * and true when it ends, even after a failed download.
 */
using UnityEngine;
using System.Collections;
//
// Constructor: To use this class, instantiate a GameObject with this component attached, setup scroll list, and set m_textPath to the URL of the text file containing line seperated strings. 
//              Can be any text or html.
//

public class ScrolledTextView : MonoBehaviour {
	private const int c_linePerChunk = 20;
	
	[SerializeField]
	private UIScrollList m_scrollList = null;

	[SerializeField]
	private string m_textPath = null;

	[SerializeField]
	private string m_textItemPath = "Prefabs/UI/Common/ScrollTextItem";

	[SerializeField]
	private bool m_loadAtInit = false;

	[SerializeField]
	private bool m_loadFromWeb = true;
	
	private bool m_loadComplete = false;
	public bool loadComplete {
		get { return m_loadComplete; }
	}
	
	private void Start() {
		if( m_loadAtInit ) {
			LoadText();
		}
	}

	public void LoadText() {
		// Reset first so that loadComplete stays false until the chosen source finishes, which for
		// the web route is a later frame.
		m_loadComplete = false;
		if( m_loadFromWeb ) {
			LoadTextFromWeb( m_textPath );
		}
		else {
			LoadTextFromResource( m_textPath );
		}
	}
	
	public void LoadTextFromResource( string path ) {
		TextAsset textAsset = FileSystemUtil.Load( path ) as TextAsset;
		ShowText( textAsset.text );
		textAsset = null;
		m_loadComplete = true;
	}
	
	public void LoadTextFromWeb( string URL ) {
		StartCoroutine( DownloadText( URL ) );
	}
	
	IEnumerator DownloadText( string URL ) {
		WWW www = new WWW( URL );
		yield return www;
		
		if( www.error == null ) {
			ShowText( www.text );
		}

		// This is set even when the download failed, so callers polling loadComplete stop waiting.
		// The list then keeps its old items, because ShowText was not called.
		m_loadComplete = true;
	}

    IEnumerator Test()
    {
        yield return new WaitForSeconds(1.0f);
        m_loadComplete = true;
    }

	private void ShowText( string text ) {
		m_scrollList.ClearList(true);
		
		GameObject itemPrefab = FileSystemUtil.Load( m_textItemPath ) as GameObject;
		
		string[] chunks = ChopIntoArray( text );

		int numChunks = chunks.Length;
		m_scrollList.BeginBatch();
		
		for( int i = 0; i < numChunks; i++ ) {
			UIListItemContainer container = m_scrollList.CreateItem( itemPrefab ) as UIListItemContainer;
			container.Text = chunks[i];
		}
		
		m_scrollList.EndBatch();
		itemPrefab = null;
	}

	private string[] ChopIntoArray( string origText ) {
		string[] lines = origText.Split( '\n' );
		System.Collections.Generic.List<string> retList =
			new System.Collections.Generic.List<string>();

		int numLines = lines.Length;
		int curLineCount = 0;
		string curChunk = string.Empty;
		
		for( int i = 0; i < numLines; i++ ) {
			curChunk += lines[i];
			
			// A chunk closes after 20 lines or at the last line. For example, 45 lines give chunks
			// of 20, 20 and 5 lines. Lines inside a chunk are joined by "\n", with no newline
			// after a chunk's last line.
			if( ++curLineCount == c_linePerChunk || i == numLines - 1 ) {
				retList.Add( curChunk );
				curChunk = string.Empty;
				curLineCount = 0;
			}
			else {
				curChunk += "\n";
			}
		}

		return retList.ToArray();
	}
	
}
