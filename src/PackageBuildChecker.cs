/*
 * Checks asset bundles on disk from an on-screen button. CheckBundle queues every .bin file under
 * the bundle root and starts one download; each finished bundle is logged, its objects are sorted
 * into lists by the suffix before ".bin", and the next queued file is started. A failed download
 * logs the error and starts nothing more, leaving the rest queued until the next press clears the
 * queue. Loaded bundles are kept in m_bundleList and not unloaded here.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PackageBuildChecker : MonoBehaviour
{
	/// <summary>
	/// Static and set in Awake, so bundleRoot is only valid after this component has woken.
	/// </summary>
	private static string m_bundelRoot;
	
	[SerializeField]
	private string m_version = "13120900";
	
	public static string bundleRoot{
		get{return m_bundelRoot;}
	}
	
	private Queue<string> m_loadingQue = new Queue<string>();
	private List<AssetBundle> m_bundleList = new List<AssetBundle>();
	private List<Texture> m_textures = new List<Texture>();
	private List<Material> m_materials = new List<Material>();	
	private List<GameObject> m_fbxs = new List<GameObject>();	
	private List<GameObject> m_prefabs = new List<GameObject>();
	private List<UnityEngine.Object> m_objs = new List<UnityEngine.Object>();
	
	private void Awake()
	{
		if(Application.isEditor)
		{
			// In the editor the root is built from the project folder and m_version; on a device
			// from the persistent data path and BundleDefine.Version.
			m_bundelRoot = Application.dataPath + "/../AssetBundles/source/" + m_version + "/Android/";
		}
		else
		{
			m_bundelRoot = Application.persistentDataPath + "/Animus.app/b01/" + BundleDefine.Version;
		}
	}
	
	private void OnGUI()
	{
		if(GUILayout.Button("Start Bundle Check"))
		{
			CheckBundle();
		}
	}
	
	private void CheckBundle()
	{
		m_loadingQue.Clear();
		
		// Searches subfolders too; Directory.GetFiles throws if the root folder does not exist.
		string[] files = System.IO.Directory.GetFiles(bundleRoot, "*.bin", System.IO.SearchOption.AllDirectories);
		
		foreach(string file in files)
		{
			m_loadingQue.Enqueue(file);
		}
		
		Debug.Log("//////// Start Check ///////////////");
		
		if(m_loadingQue.Count > 0)
		{
			string path = m_loadingQue.Dequeue();
			StartCoroutine(_LoadData(path));
		}
		else
		{
			Debug.Log("//////// End Check ///////////////");
		}
	}
	
	private IEnumerator _LoadData(string packagePath)
	{
		DebugUtil.Log("packagePath = " + packagePath);
		
		WWWLoadHandle handle = WWWLoader.Instance.Load(packagePath);
		
		while(handle.state == WWWDownloadState.PENDING)
		{			
			yield return new WaitForEndOfFrame();
		}
		
		if(handle.error != null)
		{
			DebugUtil.Log(handle.error);
		}
		else
		{
			DebugUtil.Log("package Data Load OK");
			
			OnBundleLoad(packagePath, handle.www.assetBundle);
		}
	} 
	
	private void OnBundleLoad(string packagePath, AssetBundle bundle)
	{
		Debug.Log("//////////////////////////////////////////////////////////");
		Debug.Log("package path = " + packagePath);
		Debug.Log("//////////////////////////////////////////////////////////");
			
		m_bundleList.Add(bundle);
		
		UnityEngine.Object[] objs = bundle.LoadAll();
		
		if(objs.Length == 0)
		{
			Debug.LogWarning(packagePath + " is empty!!");
		}
		
		Debug.Log("obj Count = " + objs.Length);	
		Debug.Log("/////////");
		
		int lastIndex = packagePath.LastIndexOf(".bin");
		// Takes the two characters before ".bin", e.g. "Icon/icon01_t.bin" gives "_t", which
		// selects the list below.
		string fileType = packagePath.Substring( lastIndex - 2, 2);
						
		foreach(UnityEngine.Object obj in objs)
		{
			if(fileType == "_t")
			{
				// The as cast yields null for objects of another type, which are still added.
				m_textures.Add(obj as Texture);
				Debug.Log("texture name = " + obj.name);
			}
			else
			if(fileType == "_m")
			{
				m_materials.Add(obj as Material);
				Debug.Log("material name = " + obj.name);
			}
			else
			if(fileType == "_f")
			{
				m_fbxs.Add(obj as GameObject);
				Debug.Log("fbx name = " + obj.name);
			}
			else
			if(fileType == "_p")
			{
				m_prefabs.Add(obj as GameObject);
				Debug.Log("prefab name = " + obj.name);
			}
			else
			{
				m_objs.Add(obj);
				Debug.Log("obj name = " + obj.name);
			}
		}
		
		Debug.Log("//////////////////////////////////////////////////////////");
		
		if(m_loadingQue.Count > 0)
		{
			string path = m_loadingQue.Dequeue();
			StartCoroutine(_LoadData(path));
		}
		else
		{
			Debug.Log("//////// End Check ///////////////");
		}
	}
}
