/*
 * Hands out one hidden, never-saved loader object, found by name or made on demand, and runs WWW
 * requests as coroutines on it. Each load returns a handle at once, and the coroutine fills it in
 * later. Callers poll its state, error, progress and asset until the state is Success or Failure.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Loads packages and bundles through WWW; a path without a scheme is read as a local file.
/// </summary>
public class WWWLoader : MonoBehaviour
{
	public static WWWLoader Instance
	{
		get {
			// Searched by root path on every access. The name must match the one given when the
			// object is created below.
			GameObject obj = GameObject.Find( "/_WWWLoader" );
			if( obj == null ) {
				obj = new GameObject( "_WWWLoader" );
			}
			obj.hideFlags = HideFlags.HideAndDontSave;
			WWWLoader loader = obj.GetComponent<WWWLoader>();
			if( loader == null ) {
				loader = obj.AddComponent<WWWLoader>();
			}
			return loader;
		}
	}

	public static string MakeURL( string path )
	{
		return path.Contains( "://" ) ? path : "file://" + path;
	}

	public WWWLoadHandle Load( string path )
	{
		WWWLoadHandle handle = new WWWLoadHandle();
		handle.www = new WWW( MakeURL( path ) );
		StartCoroutine( Load_co( handle ) );
		return handle;
	}

	IEnumerator Load_co( WWWLoadHandle handle )
	{
		yield return handle.www;
		if( handle.www.error != null ) {
			handle.error = handle.www.error;
			handle.state = WWWDownloadState.Failure;
		}
		else {
			handle.state = WWWDownloadState.Success;
		}
	}

	public BundleDownloadHandle LoadBundleFromFileAsync( string path )
	{
		BundleDownloadHandle handle = new BundleDownloadHandle();
		StartCoroutine( LoadBundleFromFile_co( path, handle ) );
		return handle;
	}

	IEnumerator LoadBundleFromFile_co( string path, BundleDownloadHandle handle )
	{
		WWW www = new WWW( MakeURL( path ) );
		while( !www.isDone ) {
			handle.progress = www.progress;
			yield return null;
		}
		// Progress is set to 1 once the request is done, even when it failed.
		handle.progress = 1f;
		if( www.error != null ) {
			handle.error = www.error;
			handle.state = WWWDownloadState.Failure;
			yield break;
		}
		handle.asset = www.assetBundle;
		// A download that succeeds but holds no asset bundle still ends as a failure, with its own
		// message.
		if( handle.asset == null ) {
			handle.error = "not an asset bundle : " + path;
			handle.state = WWWDownloadState.Failure;
			yield break;
		}
		handle.state = WWWDownloadState.Success;
	}
}
