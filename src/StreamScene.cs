/*
 * Downloads one asset bundle through an on-screen button and then loads the level named by
 * infoLoader.dataPath. OnGUI drives everything: with no download it shows the button, during a
 * download it shows progress or the error, and once the download is done it offers to unload. The
 * bundle is released with Unload(false), which keeps loaded assets, on quit or OnLevelLeave. The
 * button releases it with Unload(true), which destroys them too.
 */
using UnityEngine;
using System.Collections;

public class StreamScene : MonoBehaviour
{
    private WWW download;
    private AssetBundle assetBundle;
    [SerializeField] private SceneInfoLoader infoLoader;
    [SerializeField] private string url = "packed_resource.unity3d";
    [SerializeField] private int guiOffset = 20;
		
    private void Start()
    {
    }

    private void Update()
    {
    }

    private IEnumerator StartDownload()
    {
        if (url.IndexOf("file://") == 0 || url.IndexOf("http://") == 0)
        {
            download = new WWW(url);
        }
        else if (Application.isEditor)
        {
            download = new WWW("file://" + Application.dataPath + "/../AssetBundles/" + url);
        }
        else
        {
            download = new WWW("../AssetBundles/" + url);
        }

        yield return download;
        assetBundle = download.assetBundle;
		Application.LoadLevel(infoLoader.dataPath);
		DebugUtil.Log(infoLoader.dataPath + " Load Compleate");
    }

    private void OnApplicationQuit()
    {
        if (assetBundle)
        {
            assetBundle.Unload(false);
        }
    }

    public void OnLevelLeave()
    {
        if (assetBundle)
        {
            assetBundle.Unload(false);
        }
    }

    private void OnGUI()
    {
        GUILayout.Space(guiOffset);
        GUILayout.BeginHorizontal();
        if (download == null)
        {
            if (GUILayout.Button("Download " + url))
            {
                StartCoroutine(StartDownload());
            }
        }
        else
        {
            if (download.error == null)
            {
                GUILayout.Label((download.progress * 100).ToString() + "%");
                if (download.isDone)
                {
                    if (GUILayout.Button("Unload Resource"))
                    {
	                    download.Dispose();
                        download = null;
                        // Unload(true) also destroys assets already loaded from the bundle, unlike
                        // the Unload(false) calls above.
                        assetBundle.Unload(true);
                        assetBundle = null;
                    }
                    
                }
            }
            else
            {
                GUILayout.Label(download.error);
            }
        }

        GUILayout.EndHorizontal();
    }
}
