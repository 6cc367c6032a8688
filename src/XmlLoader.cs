using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads XML text through WWW for the XML loaders; a path without a scheme is read as a local file.
/// </summary>
public class XmlLoader : MonoBehaviour
{
	public static XmlLoader Instance
	{
		get {
			GameObject obj = GameObject.Find( "/_XmlLoader" );
			if( obj == null ) {
				obj = new GameObject( "_XmlLoader" );
			}
			obj.hideFlags = HideFlags.HideAndDontSave;
			XmlLoader loader = obj.GetComponent<XmlLoader>();
			if( loader == null ) {
				loader = obj.AddComponent<XmlLoader>();
			}
			return loader;
		}
	}

	public XMLDownloadHandle Download( string path )
	{
		XMLDownloadHandle handle = new XMLDownloadHandle();
		StartCoroutine( Download_co( path, handle ) );
		return handle;
	}

	IEnumerator Download_co( string path, XMLDownloadHandle handle )
	{
		WWW www = new WWW( WWWLoader.MakeURL( path ) );
		yield return www;
		if( www.error != null ) {
			handle.error = www.error;
			handle.state = WWWDownloadState.Failure;
		}
		else {
			handle.szXML = www.text;
			handle.state = WWWDownloadState.Success;
		}
	}
}
