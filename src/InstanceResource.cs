/*
 * Debug component that downloads one asset bundle when its on-screen button is pressed, then loads
 * every name the SceneInfoLoader lists for the chosen resource type. OnGUI drives the flow: while
 * no download exists it shows the button that starts StartDownload, then it shows progress or the
 * error, and once finished it offers to unload. The bundle is held in a field so that quitting or
 * OnLevelLeave can release it with Unload(false).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Debug downloader that loads one resource type from a bundle URL, using the name lists in
/// SceneInfoLoader.
/// </summary>
public class InstanceResource : MonoBehaviour
{
	[SerializeField]
	private	SceneInfoLoader.ResourceType m_resourceType;
	[SerializeField]
	private	WWW			download = null;
	private	AssetBundle	assetBundle;

	[SerializeField]
	private	SceneInfoLoader	infoLoader = null;

	[SerializeField]
	private	string url = "packed_resource.unity3d";
	[SerializeField]
	private	int		guiOffset = 20;

	private IEnumerator	StartDownload ()
	{
		// Full file or http URLs are used as given. A bare name such as "packed_resource.unity3d"
		// is looked up in the AssetBundles folder beside the project in the editor, or under a
		// relative path otherwise.
		if (url.IndexOf("file://") == 0 || url.IndexOf("http://") == 0)
		{
			download = new WWW(url);
		}
		else if (Application.isEditor == true)
		{
			download = new WWW("file://" + Application.dataPath + "/../AssetBundles/" + url);
		}
		else
		{
			download = new WWW("../AssetBundles/" + url);
		}

		// Yielding the WWW suspends the coroutine until the download finishes or fails.
		yield return download;

		assetBundle = download.assetBundle;

		if (assetBundle != null)
		{
			List<string>	resourceList = new List<string>();
			// The ref argument receives the loader's own list, not a copy.
			infoLoader.GetResourceList(m_resourceType, ref resourceList);

			foreach (string src in resourceList)
			{
				UnityEngine.Object	go = null;
				switch (m_resourceType)
				{
					case SceneInfoLoader.ResourceType.texture :
						go = assetBundle.Load(src, typeof(Texture));
						break;
					
					case SceneInfoLoader.ResourceType.material :
						go = assetBundle.Load(src, typeof(Material));

						// shaderの差し替え
						Material mat = (Material) go;
						if (mat != null)
						{
							string shaderName = mat.shader.name;
							// Reassigns the shader by name so the platform's compiled shader is used.
							mat.shader = Shader.Find(shaderName);
						}
						break;
					
					case SceneInfoLoader.ResourceType.fbx :
						go = assetBundle.Load(src, typeof(GameObject));
						break;

					case SceneInfoLoader.ResourceType.pf :
						go = assetBundle.Load(src, typeof(GameObject));
						break;
				}

				// Loaded objects are not kept here; each one is only logged as found or missing.
				if (go != null)
				{
					DebugUtil.Log(src + " load ok!");
				}
				else
				{
					DebugUtil.Log("Couldnt load resource in url = " + url + ", src = " + src);
				}
			}
		}
		else
		{
			DebugUtil.Log("Couldnt load resource");
		}
	}

	void OnApplicationQuit()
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
	
	void OnGUI ()
	{
		GUILayout.Space(guiOffset);

		GUILayout.BeginHorizontal();
		
		// A null download means nothing has started yet, so only the Download button is shown.
		if (download == null)
		{
			if (GUILayout.Button("Download " + url))
			{
				StartCoroutine(StartDownload());
			}
		}
		else if (download.error == null)
		{
			string downloadString = (download.progress * 100).ToString();

			GUILayout.Label(downloadString + "%");

			if(download.isDone)
			{
				if(GUILayout.Button("Unload Resource"))
				{
					download.Dispose();
					// Clearing the field brings the Download button back on the next OnGUI pass.
					download = null;
					// Unload(true) also destroys objects already loaded from this bundle.
					assetBundle.Unload(true);
					assetBundle = null;
				}
			}
		}
		else
		{
			GUILayout.Label(download.error);
		}

		GUILayout.EndHorizontal();
	}
}
