using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GIFLoader
{
	/// <summary>
	/// Decodes the downloaded bytes as a GIF and returns the image that GifDecoder reports.
	/// </summary>
	public static Texture2D loadFromWWW( WWW www )
	{
		byte[] bytes = www.bytes;		
		MemoryStream ms = new MemoryStream( bytes );
		
		NGif.GifDecoder gifdecoder = new NGif.GifDecoder();
		gifdecoder.Read( ms );
		ms.Close();
		
		return gifdecoder.GetImage();		
	}
}

public class TexturDownloadHandle : BundleHandleBase
{
    public Texture texture;
    public byte[] bytes;

    public TexturDownloadHandle(string url)
    {
		try
		{
			// A URL that cannot be parsed leaves uri null, which Download checks to fail the
			// handle without starting a request.
			this.uri = new System.Uri(url);
		}
		catch (System.UriFormatException exception)
		{
            if (Debug.isDebugBuild || Application.isEditor)
            {
				Debug.LogWarning(exception.Message);
            }
            this.uri = null;
          }
   }
    
}

public class TextureDownLoader : MonoBehaviour
{
    private string cachePath;
    
    private static Dictionary<string, int> bg;    
    
    private TextureDownLoader instance = null;
    /// <summary>
    /// Finds or creates a hidden root object named _TextureDownLoader, adds the component when it
    /// is missing, and returns it, so every call shares the same object.
    /// </summary>
    public static TextureDownLoader Instance
    {
        get
        {
            GameObject obj = GameObject.Find("/_TextureDownLoader");
            if (obj == null)
            {
                obj = new GameObject("_TextureDownLoader");
            }
           
            obj.hideFlags = HideFlags.HideAndDontSave; // extra safety to prevent the GameObject being destroyed.
            TextureDownLoader component = obj.GetComponent<TextureDownLoader>();
            if (component == null)
            {
                component = obj.AddComponent<TextureDownLoader>();
            }

            return component;
        }
    }

    void OnDestroy()
    {
        this.StopAllCoroutines();
    }

    public TexturDownloadHandle Download(string url)
    {
        TexturDownloadHandle handle = new TexturDownloadHandle(url);
        if (handle.uri == null)
        {
            handle.state = WWWDownloadState.Failure;
            handle.error = "wrong url : " + url;
        }
        else
        {
            // Returns the handle right away; its state changes only later, when the coroutine
            // finishes.
            this.StartCoroutine(this._Download(handle));
        }
        return handle;
    }

    private bool HandleDownload(TexturDownloadHandle handle, WWW www)
    {
        if (www.error == null)
        {
            handle.bytes = www.bytes;

            string fileName = handle.uri.ToString();
		    // Takes the extension from the last dot of the full URI, so "pic.GIF" gives ".gif"
		    // after lowercasing; a URI with no dot gives -1, and Substring then throws.
		    int startIndex = fileName.LastIndexOf('.');
		    string extension = fileName.Substring(startIndex, fileName.Length - startIndex);
            extension = extension.ToLower();
			switch( extension )
			{
			case ".gif":
				{
					handle.texture = GIFLoader.loadFromWWW( www );
				}
				break;
			default:
				handle.texture = www.texture;
				break;
			}
            

            if (www.error != null)
            {
                handle.error = www.error;
                return false;
            }

            if (handle.texture == null)
            {
                handle.error = "Failed to load texture";
                return false;
            }
            return true;
        }
        else
        {
            handle.error = www.error;
        }

        return false;
    }

    private IEnumerator _Download(TexturDownloadHandle handle)
    {
        System.Uri uri = handle.uri;
        // A handle already marked Success is left untouched, and no request is made.
        if( handle.state != WWWDownloadState.Success )
        {
            
            string szURL = uri.ToString();
            WWW www = new WWW(szURL);
            yield return www;
          
           if (HandleDownload(handle, www))
            {
                handle.error = null;
                handle.state = WWWDownloadState.Success;
            }
            else
            {
                handle.state = WWWDownloadState.Failure;
            }
       }
    }
}
