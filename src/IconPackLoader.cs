/*
 * Loads icon assets from per-asset bundles, whose file names are built from each asset's name and
 * type, and caches the objects by path. LoadIconData and LoadIconTexture fetch one asset and pass
 * it to a callback, at once when cached and otherwise after the bundle download.
 * PushIconResourceQue queues a GameObject with its renderer hidden; the UpdateLoadQue coroutine
 * takes entries one at a time, finds their texture and material through IconPackInfoLoader,
 * downloads the texture bundle and then the material bundle, and assigns the material.
 * m_queLoading holds the queue while an entry is in progress. SceneLeave empties every cache and
 * unloads the bundles kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One queued request: the icon name looked up in IconPackInfoLoader and the object whose renderer
/// receives the material.
/// </summary>
public class IconPackdataManagedInfo
{
	public string m_prefabName;
	public GameObject m_go;
}

/// <summary>
/// Carries a requested path and its caller's callback through the download coroutine to
/// OnIconDataLoadEnd.
/// </summary>
public class IconDataLoadInfo
{
	public string m_path;
	public IconDataLoadCompleatCB m_loadDataCompleatCB;
}


public class IconPackLoader : MonoBehaviour
{
	[SerializeField]
	private IconPackInfoLoader m_iconPackInfoLoader;
	
	/// <summary>
	/// Downloaded bundles are kept open here so SceneLeave can unload them together with the
	/// caches.
	/// </summary>
	[SerializeField]
	private List<AssetBundle> m_textureBundles = new List<AssetBundle>();		//バンドル
	[SerializeField]
	private List<AssetBundle> m_materialBundles = new List<AssetBundle>();		//バンドル
	[SerializeField]
	private List<AssetBundle> m_fbxBundles = new List<AssetBundle>();		//バンドル
	[SerializeField]
	private List<AssetBundle> m_PrefabBundles = new List<AssetBundle>();		//バンドル
	
	/// <summary>
	/// Caches keyed by asset path exactly as the caller passed it; CheckExist and GetData read them
	/// by the type taken from the path's extension.
	/// </summary>
	[SerializeField]
	private Dictionary<string,Texture> m_textures = new Dictionary<string,Texture>();
	[SerializeField]
	private Dictionary<string,Material> m_materials = new Dictionary<string,Material>();
	[SerializeField]
	private Dictionary<string,GameObject> m_fbxs = new Dictionary<string,GameObject>();
	[SerializeField]
	private Dictionary<string,GameObject> m_prefabs = new Dictionary<string, GameObject>();
	
	/// <summary>
	/// Receive a texture or material each time the queue or LoadIconTexture loads one, even when
	/// the path cache already holds it.
	/// </summary>
	[SerializeField]
	private List<Texture> m_textureList = new List<Texture>();
	[SerializeField]
	private List<Material> m_materialList = new List<Material>();
	
	
	/// <summary>
	/// Set when UpdateLoadQue dequeues an entry and cleared where that entry's handling ends; while
	/// it is set no further entry starts.
	/// </summary>
	private bool m_queLoading = false;
	Queue<IconPackdataManagedInfo> m_iconResourceQue = new Queue<IconPackdataManagedInfo>();
	
	private IconDataLoadCompleatCB m_textureLoadCB;	
	
	private delegate void LoadIconDataEndCB(IconDataLoadInfo info, ENUM_DATA_TYPE dataType, AssetBundle bundle);
	
	
	private delegate void LoadIconResourceEndCB(string prefabName, GameObject go, ENUM_DATA_TYPE dataType, AssetBundle bundle);
	
	void Start()
	{	
		// The queue coroutine starts here, so entries pushed before Start wait until it runs.
		StartCoroutine("UpdateLoadQue");
	}
	
	public void LoadIconData(string path,  IconDataLoadCompleatCB cb)
	{
		IconDataLoadInfo info = new IconDataLoadInfo();
		info.m_path = path;
		info.m_loadDataCompleatCB = cb;
		
		ENUM_DATA_TYPE dataType;
		string bundleName = GetBundleNameByFilePath(info.m_path, out dataType);
		
		// A cached path calls back synchronously; otherwise the callback runs later from
		// OnIconDataLoadEnd, and not at all if the download fails.
		if(CheckExist(info.m_path, dataType) == true) {cb(GetData(info.m_path, dataType));return;}
		
		StartCoroutine(_LoadIconData(bundleName,info,dataType,OnIconDataLoadEnd));
	}
	
	/// <summary>
	/// For example, if the type is texture and GetFileName yields "icon01", the result is
	/// bundleRoot + "Icon/icon01_t.bin"; a type outside the four cases leaves an empty string.
	/// </summary>
	private string GetBundleNameByFilePath(string path, out ENUM_DATA_TYPE dataType)
	{		
		string bundleName = string.Empty;
		
		dataType = BaseFileSystemUtil.GetDataTypeByExtension(path);
		string name = BaseFileSystemUtil.GetFileName(path);
		switch(dataType)
		{
		case ENUM_DATA_TYPE.texture:
			bundleName = BundleLoadSystem.bundleRoot + "Icon/" + name + "_t.bin";
			break;
		case ENUM_DATA_TYPE.material:
			bundleName = BundleLoadSystem.bundleRoot + "Icon/" + name + "_m.bin";
			break;
		case ENUM_DATA_TYPE.fbx:
			bundleName = BundleLoadSystem.bundleRoot + "Icon/" + name + "_f.bin";
			break;
		case ENUM_DATA_TYPE.prefab:
			bundleName = BundleLoadSystem.bundleRoot + "Icon/" + name + "_p.bin";
			break;
		}
		
		return bundleName;
	}
	
	private bool CheckExist(string path, ENUM_DATA_TYPE dataType)
	{
		switch(dataType)
		{
		case ENUM_DATA_TYPE.texture:
			return m_textures.ContainsKey(path);
		case ENUM_DATA_TYPE.material:
			return m_materials.ContainsKey(path);
		case ENUM_DATA_TYPE.fbx:
			return m_fbxs.ContainsKey(path);
		case ENUM_DATA_TYPE.prefab:
			return m_prefabs.ContainsKey(path);
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Only called after CheckExist returned true, since the dictionary indexers throw for missing
	/// keys.
	/// </summary>
	private Object GetData(string path, ENUM_DATA_TYPE dataType)
	{
		switch(dataType)
		{
		case ENUM_DATA_TYPE.texture:
			return m_textures[path];
		case ENUM_DATA_TYPE.material:
			return m_materials[path];
		case ENUM_DATA_TYPE.fbx:
			return m_fbxs[path];
		case ENUM_DATA_TYPE.prefab:
			return m_prefabs[path];
		default:
			return null;
		}
	}

	private void OnIconDataLoadEnd(IconDataLoadInfo info, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		switch(dataType)
		{
		case ENUM_DATA_TYPE.texture:
			Texture texture;
			
			if(m_textures.ContainsKey(info.m_path))
			{
				texture = m_textures[info.m_path];
			}
			else
			{
				// A failed Load is logged, yet the null is still cached and passed on, so later
				// requests for this path get null without reloading.
				texture = bundle.Load(info.m_path, typeof(Texture)) as Texture;				
				
				if(texture == null)
				{
					Debug.LogError("texture = null path = " + info.m_path);
				}
				
				m_textures.Add(info.m_path, texture);
				m_textureBundles.Add(bundle);
			}
			
			info.m_loadDataCompleatCB(texture);
			break;
		case ENUM_DATA_TYPE.material:
			if(m_materials.ContainsKey(info.m_path))
			{
				info.m_loadDataCompleatCB(m_materials[info.m_path]);
				break;
			}
			Material material = bundle.Load(info.m_path, typeof(Material)) as Material;				
			
			if(material == null)
			{
				Debug.LogError("material = null path = " + info.m_path);
			}
			
			// The shader is looked up again by name; an empty name falls back to the fixed sprite
			// shader name.
			string shaderName = material.shader.name;
			if(string.IsNullOrEmpty(shaderName))
			{
				shaderName = "Sprite/Vertex Colored (Modified)";
			}
			material.shader = Shader.Find(shaderName);
			
			// As in the texture case, materials, models and prefabs already cached by an
			// overlapping load are reused above.
			m_materials.Add(info.m_path, material);
			m_materialBundles.Add(bundle);
			
			info.m_loadDataCompleatCB(material);
			break;
		case ENUM_DATA_TYPE.fbx:
			if(m_fbxs.ContainsKey(info.m_path))
			{
				info.m_loadDataCompleatCB(m_fbxs[info.m_path]);
				break;
			}
			GameObject fbx = bundle.Load(info.m_path, typeof(GameObject)) as GameObject;				
			
			if(fbx == null)
			{
				Debug.LogError("fbx = null path = " + info.m_path);
			}
			
			m_fbxs.Add(info.m_path, fbx);
			m_fbxBundles.Add(bundle);
			
			info.m_loadDataCompleatCB(fbx);
			break;
		case ENUM_DATA_TYPE.prefab:
			if(m_prefabs.ContainsKey(info.m_path))
			{
				info.m_loadDataCompleatCB(m_prefabs[info.m_path]);
				break;
			}
			GameObject prefab = bundle.Load(info.m_path, typeof(GameObject)) as GameObject;				
			
			if(prefab == null)
			{
				Debug.LogWarning("prefab = null path = " + info.m_path);
				
				// The prefab is looked up by the full path, then by the name from
				// GetFileNameNocast, then as the first object in the bundle; that cast throws if
				// the object is not a GameObject.
				string newName = BaseFileSystemUtil.GetFileNameNocast(info.m_path);
				prefab = bundle.Load(newName) as GameObject;
				
				if(prefab == null)
				{
					Debug.LogWarning("prefab = null path = " + newName);
					
					Object[] objs = bundle.LoadAll();
					
					if(objs.Length > 0)
					{
						prefab = (GameObject)objs[0];
					}
				}			
			}
			
			m_prefabs.Add(info.m_path, prefab);
			m_PrefabBundles.Add(bundle);
			
			info.m_loadDataCompleatCB(prefab);
			break;
		}
	}
	
	private IEnumerator _LoadIconData(string packagePath, IconDataLoadInfo info, ENUM_DATA_TYPE dataType, LoadIconDataEndCB cb)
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
			
			if(cb != null)
			{
				cb(info, dataType, handle.www.assetBundle);
			}
		}
	}
	
	/// <summary>
	/// go must be non-null and have a renderer; it stays hidden until its material is assigned.
	/// </summary>
	public void PushIconResourceQue(string prefabName, GameObject go)
	{
		Debug.Log("PushIconResourceQue:prefabName = " + prefabName);
		go.renderer.enabled = false;
		
		IconPackdataManagedInfo info = new IconPackdataManagedInfo();
		info.m_prefabName = prefabName;
		
		info.m_go = go;
		
		m_iconResourceQue.Enqueue(info);
	}
	
	private void LoadIconResourceByName(string prefabName, GameObject go)
	{		
		IconPackInfo packInfo = m_iconPackInfoLoader.GetIconPackInfo(prefabName);
		
		if(packInfo == null)
		{
			DebugUtil.Error("LoadIconResourceByName: can't find resource! name = " + prefabName);
			m_queLoading = false;
			return;
		}
		
		// A material already cached under this path is shared at once without any download.
		if(m_materials.ContainsKey(packInfo.m_material))
		{
			go.renderer.sharedMaterial = m_materials[packInfo.m_material];
			go.renderer.enabled = true;
			
			m_queLoading = false;
			return;
		}
		
		ENUM_DATA_TYPE dataType;
		// The first download is for the texture, so dataType comes from the texture path's
		// extension and OnIconResourceLoadEnd takes its texture case.
		string bundleName = GetBundleNameByFilePath(packInfo.m_texture, out dataType);
		
		StartCoroutine(_LoadIconResource(bundleName,prefabName,go, dataType, OnIconResourceLoadEnd));
	}
	
	private void OnIconResourceLoadEnd(string prefabName, GameObject go, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		IconPackInfo packInfo = m_iconPackInfoLoader.GetIconPackInfo(prefabName);
		
		switch(dataType)
		{
		case ENUM_DATA_TYPE.texture:
			Texture texture;
			
			// The texture is added to the cache only when no entry for it exists yet, so icons
			// sharing this texture reuse one entry.
			m_textureBundles.Add(bundle);
			
			texture = bundle.Load(packInfo.m_texture, typeof(Texture)) as Texture;				
			
			if(texture == null)
			{
				Debug.LogError("texture = null path = " + packInfo.m_texture);
			}
			
			if(!m_textures.ContainsKey(packInfo.m_texture))
			{
				m_textures.Add(packInfo.m_texture, texture);
			}
			
			// Added even when the path cache already held an entry for this texture.
			m_textureList.Add(texture);
			
			// dataType is reassigned from the material path, so the second download re-enters this
			// method in its material case.
			string bundleName = GetBundleNameByFilePath(packInfo.m_material, out dataType);
			
			StartCoroutine(_LoadIconResource(bundleName,prefabName,go, dataType, OnIconResourceLoadEnd));
			break;
		case ENUM_DATA_TYPE.material:
			m_materialBundles.Add(bundle);
			
			Material material = bundle.Load(packInfo.m_material, typeof(Material)) as Material;				
			
			if(material == null)
			{
				Debug.LogError("material = null path = " + packInfo.m_material);
				m_queLoading = false;
				break;
			}
			
			string shaderName = material.shader.name;
			
			if(string.IsNullOrEmpty(shaderName))
			{
				shaderName = "Sprite/Vertex Colored (Modified)";
			}
			material.shader = Shader.Find(shaderName);
					
			m_materials.Add(packInfo.m_material, material);
			
			m_materialList.Add(material);

			// sharedMaterial makes every icon with this material path use the same instance, so
			// changing it affects all of them.
			go.renderer.sharedMaterial = material;
			go.renderer.enabled = true;
			
			m_queLoading = false;
			break;
		}
	}
	
	private IEnumerator _LoadIconResource(string packagePath, string prefabName, GameObject go, ENUM_DATA_TYPE dataType, LoadIconResourceEndCB cb)
	{
		DebugUtil.Log("packagePath = " + packagePath);
		
		WWWLoadHandle handle = WWWLoader.Instance.Load(packagePath);
		
		while(handle.state == WWWDownloadState.PENDING)
		{			
			yield return new WaitForEndOfFrame();
		}
		
		if(handle.error != null)
		{
			// A failed download clears m_queLoading so the queue moves on; the callback is not
			// invoked.
			DebugUtil.Log(handle.error);
			m_queLoading = false;
		}
		else
		{
			DebugUtil.Log("package Data Load OK");
			
			if(cb != null)
			{
				cb(prefabName, go, dataType, handle.www.assetBundle);
			}
		}
	}
	
	private IEnumerator UpdateLoadQue()
	{
		while(true)
		{
			// After a dequeue the loop checks again at once, so an entry served from the material
			// cache frees the flag and the next entry starts in the same frame.
			if(m_iconResourceQue.Count == 0 || m_queLoading)
			{
				yield return new WaitForEndOfFrame();
				continue;
			}
			m_queLoading = true;
			
			IconPackdataManagedInfo managedInfo = m_iconResourceQue.Dequeue();
			
			LoadIconResourceByName(managedInfo.m_prefabName, managedInfo.m_go);
		}
	}
	
	public void LoadIconTexture(string textureName, IconDataLoadCompleatCB cb)
	{
		if(m_textures.ContainsKey(textureName))
		{
			cb(m_textures[textureName]);
			return;
		}
		
		// Each request keeps its own callback, stored just before its completion runs.
		
		ENUM_DATA_TYPE dataType;
		string bundleName = GetBundleNameByFilePath(textureName, out dataType);
		
		// go is null because no renderer is involved; a failed download never invokes cb.
		StartCoroutine(_LoadIconResource(bundleName,textureName,null, dataType, delegate(string name, GameObject go, ENUM_DATA_TYPE type, AssetBundle bundle)
		{
			m_textureLoadCB = cb;
			OnIconTextureLoadEnd(name, go, type, bundle);
		}));
	}
	
	private void OnIconTextureLoadEnd(string textureName, GameObject go, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		// textureName serves both as the asset name inside the bundle and as the cache key.
		Texture texture = bundle.Load(textureName, typeof(Texture)) as Texture;				
		
		if(texture == null)
		{
			Debug.LogError("texture = null path = " + textureName);
		}
		
		if(!m_textures.ContainsKey(textureName))
		{
			m_textures.Add(textureName, texture);
		}
		m_textureList.Add(texture);
		m_textureBundles.Add(bundle);
		
		m_textureLoadCB(texture);
	}
	
	/// <summary>
	/// シーン離脱するとき.
	/// </summary>
	public void SceneLeave()
	{
		ClearSceneResource();
	}
	
	private void ClearSceneResource()
	{
		m_textures.Clear();
		m_materials.Clear();
		
		
		m_fbxs.Clear();
		m_prefabs.Clear();

		m_textureList.Clear();
		m_materialList.Clear();
		
		List<AssetBundle>.Enumerator bundleEnumerator = m_textureBundles.GetEnumerator();
		while(bundleEnumerator.MoveNext())
		{
			// Unload(false) releases each bundle but keeps assets already loaded from it, so
			// materials on live renderers stay valid.
			bundleEnumerator.Current.Unload(false);
		}
		m_textureBundles.Clear();
		
		bundleEnumerator = m_materialBundles.GetEnumerator();
		while(bundleEnumerator.MoveNext())
		{
			bundleEnumerator.Current.Unload(false);
		}
		m_materialBundles.Clear();
		
		bundleEnumerator = m_fbxBundles.GetEnumerator();
		while(bundleEnumerator.MoveNext())
		{
			bundleEnumerator.Current.Unload(false);
		}
		m_fbxBundles.Clear();
		
		bundleEnumerator = m_PrefabBundles.GetEnumerator();
		
		while(bundleEnumerator.MoveNext())
		{
			bundleEnumerator.Current.Unload(false);
		}
		m_PrefabBundles.Clear();
	}
}
