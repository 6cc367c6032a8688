/*
 * Downloads asset bundles for textures, materials, FBX models and prefabs, and keeps the loaded
 * objects in per-type dictionaries keyed by asset path. There are two tiers. Common data is listed
 * in m_commonData and loaded by LoadPcCommonData as a chain in which each finished download starts
 * the next through ProcessNextQue. Scene data is cleared by SceneLeave and arrives either through
 * LoadPcData, which downloads at once, or through LoadPcResource and LoadPcTexture, whose queued
 * requests the UpdateLoadQue coroutine runs one at a time. Lookups and existence checks always
 * search the common dictionaries before the scene ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//PC 전용 AssetBundle 을 불러오는 class.. 재사용을 위해 컴포넌트로 나눔
public class PcPackLoader : MonoBehaviour 
{
	public delegate void PcCommonDataLoadCompleatCB();
	/// <summary>
	/// Multicast callback for the common load. It stays non-null after the first LoadPcCommonData
	/// call, so LoadPcCommonData tests m_shareDataLoad before this field.
	/// </summary>
	PcCommonDataLoadCompleatCB m_loadCompleatCB;
	
	
	//texture, material, fbx 등의 AssetBundle 을 선순서, 후순서에 관계없이 사용할 수 있도록 별도로 분리하여 땅속에 고이 저장해둠..
	[SerializeField]
	List<AssetBundle> m_commonTextureBundles = new List<AssetBundle>();
	[SerializeField]
	List<AssetBundle> m_commonMaterialBundles = new List<AssetBundle>();
	[SerializeField]
	List<AssetBundle> m_commonFbxBundles 	  = new List<AssetBundle>();
	[SerializeField]
	List<AssetBundle> m_commonPrefabBundles   = new List<AssetBundle>();
	
	//땅속에 저장된 bundle 들로부터 각각의 Object 를 추출하여 보관할 장소
	[SerializeField]
	Dictionary<string, Texture>   m_commonTextures   = new Dictionary<string, Texture>();		
	[SerializeField]
	Dictionary<string,Material>   m_commonMaterials  = new Dictionary<string, Material>();	
	[SerializeField]
	Dictionary<string,GameObject> m_commonFbxs 	     = new Dictionary<string, GameObject>();
	[SerializeField]
	Dictionary<string, GameObject> m_commonPrefabs   = new Dictionary<string, GameObject>();	
	
	//가변적인 AssetBundle 의 소재지
	[SerializeField]
	List<AssetBundle> m_textureBundles 	= new List<AssetBundle>();
	/// <summary>
	/// The scene-tier lists and dictionaries from here down are emptied by ClearSceneResource; the
	/// common ones above are kept until OnDestroy.
	/// </summary>
	[SerializeField]
	List<AssetBundle> m_materialBundles = new List<AssetBundle>();
	[SerializeField]
	List<AssetBundle> m_fbxBundles	 	= new List<AssetBundle>();
	[SerializeField]
	List<AssetBundle> m_PrefabBundles = new List<AssetBundle>();
	
	//땅속에 저장된 Bundle 들을 추출하여 Object 로 만듦..
	[SerializeField]
	Dictionary<string, Texture>   m_textures   = new Dictionary<string, Texture>();
	[SerializeField]
	Dictionary<string, Material>  m_materials  = new Dictionary<string, Material>();
	[SerializeField]
	Dictionary<string, GameObject> m_fbxs  	   = new Dictionary<string, GameObject>();	
	[SerializeField]
	Dictionary<string, GameObject> m_prefabs   = new Dictionary<string, GameObject>();			//pc

	//로드 작업이 완료하지 않은 Queue
	Queue<string>   m_loadingQue = new Queue<string>();
	//런타임 로드시 작업이 완료하지 않은 Queue
	Queue<PcDataLoadInfo> m_runtimeLoadingQue = new Queue<PcDataLoadInfo>();
	
	//pcPackLoader 를 이용하여 총 loading 할 pathname
	static string[] m_commonData = {
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Bear/Player_Bear_Clothes000.tga",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Bear/Player_Bear_Weapon000.tga",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Cat/Player_Cat_Clothes000.tga",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Cat/Player_Cat_Weapon000.tga",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/chipmunk/Player_Chipmunk_Clothes000.tga",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Chipmunk/Player_Chipmunk_Weapon000.tga",

		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Bear/Materials/Player_Bear_Clothes000.mat",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Bear/Materials/Player_bear_weapon000.mat",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Cat/Materials/Player_Cat_Clothes000.mat",	
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Cat/Materials/Player_Cat_Weapon000.mat",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/chipmunk/Materials/Player_Chipmunk_Clothes000.mat",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Chipmunk/Materials/Player_Chipmunk_Weapon000.mat",

		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Bear/Player_Bear.FBX",	
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Bear/Play_bear_weapon000.FBX",	
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/Cat/Player_Cat.FBX",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Cat/Player_Cat_Weapon000.FBX",
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/PC/chipmunk/Player_Chipmunk.FBX",	
		"Assets/Resources/Data/Common/Model/FBX_Model/Char/Item/PC/Chipmunk/Player_Chipmunk_Weapon000.FBX",
	};
	
	/// <summary>
	/// Set only when ProcessNextQue finds the common queue empty, which also happens after failed
	/// downloads, so true does not mean every path in m_commonData was stored.
	/// </summary>
	bool m_shareDataLoad = false;
	public bool shareDataLoad
	{
		get { return m_shareDataLoad; }
	}
	
	/// <summary>
	/// Starts only the runtime request pump; common data waits for an explicit LoadPcCommonData
	/// call.
	/// </summary>
	void Start( )
	{
		StartCoroutine("UpdateLoadQue");
	}
			
	//start 에서 먼저 로딩하지 않도록 public 처리.. 외부에서 call 해주도록...
	public void LoadPcCommonData(PcCommonDataLoadCompleatCB cb )
	{
		if( shareDataLoad == true )
		{	
			cb();
			return;
		}
		
		// A call made while the common load is running only adds its callback to that load.
		if( m_loadCompleatCB != null )
		{
			m_loadCompleatCB += cb;
			return;
		}
		
		m_loadCompleatCB = cb;
		// The queue is rebuilt from m_commonData when no common load is running yet.
		m_loadingQue.Clear();
		
		for(int i = 0; i < m_commonData.Length; ++i)
		{
			m_loadingQue.Enqueue(m_commonData[i]);
		}
		
		// With the 18 paths of m_commonData the queue is never empty here; only the first download
		// starts now, and each later one is started by ProcessNextQue after the previous one
		// finishes.
		if( m_loadingQue.Count != 0 )
		{
			string path = m_loadingQue.Dequeue();
			ENUM_DATA_TYPE dataType;
			string fileName = GetBundleNameByFilePath( path, out dataType );
			StartCoroutine( _LoadCommonData( fileName , path , dataType,  new LoadPcCommonDataEndCB( OnPcCommonDataLoadEnd)) );
		}
	}
	
	/// <summary>
	/// Derives the bundle URL from the asset path: the extension picks the data type, and a suffix
	/// of _t, _m, _f or _p is added to the file name under bundleRoot plus "Char/Pc/". For example,
	/// if GetFileName yields "Player_Cat" for an FBX path, the result is bundleRoot +
	/// "Char/Pc/Player_Cat_f.bin".
	/// </summary>
	string GetBundleNameByFilePath(string path, out ENUM_DATA_TYPE dataType )
	{
		string packageName = string.Empty;
		
		dataType = BaseFileSystemUtil.GetDataTypeByExtension(path);
		string fileName		 = BaseFileSystemUtil.GetFileName( path );
		
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
						packageName = BundleLoadSystem.bundleRoot + "Char/Pc/" + fileName + "_t.bin";
			break;
			case ENUM_DATA_TYPE.E_MATERIAL_DATA : 
						packageName = BundleLoadSystem.bundleRoot + "Char/Pc/" + fileName + "_m.bin";
			break;
			case ENUM_DATA_TYPE.E_FBX_DATA :
						packageName = BundleLoadSystem.bundleRoot + "Char/Pc/" + fileName + "_f.bin";
			break;
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
						packageName = BundleLoadSystem.bundleRoot + "Char/Pc/" + fileName + "_p.bin";
			break;
			// For any other type the asset path itself is returned as the bundle name, and the
			// completion handlers' switches have no case for that dataType.
			default :
				Debug.LogWarning("GetBundleNameByFilePath: defalut path = " + path );
				packageName = path;
			break;
		}
		
		return packageName;
	}	

	
	//pc common data 가 로드가 끝나면 불러지는 delegate
	delegate void LoadPcCommonDataEndCB(string dataPath, ENUM_DATA_TYPE dataType, AssetBundle bundle);
	
	/// <summary>
	/// Loads the asset stored under its full asset path from the downloaded bundle and records both
	/// the object and the bundle, so ClearCommonResource can unload the bundle later.
	/// Dictionary.Add throws if the same path is stored twice; ProcessNextQue skips paths that are
	/// already present for textures, materials and FBX.
	/// </summary>
	void OnPcCommonDataLoadEnd(string dataPath, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
			{
				Texture texture = bundle.Load(dataPath,typeof(Texture)) as Texture;
					if( texture == null )
						Debug.LogError("texture = null, path = " + dataPath);
					
					m_commonTextures.Add(dataPath, texture);
					m_commonTextureBundles.Add(bundle);
			}
			break;		
			case ENUM_DATA_TYPE.E_MATERIAL_DATA :
			{
				Material material = bundle.Load( dataPath ,typeof(Material)) as Material;
					if( material == null )
						Debug.LogError("material = null, path = " + dataPath);
					else
					{
						// The shader is replaced by Shader.Find on its own name, with a fixed
						// fallback name when that name is empty, so the material points at the
						// shader the running player resolves under that name.
						string shaderName = material.shader.name;
						if( string.IsNullOrEmpty( shaderName ) )
							shaderName = "AMO/Character/D-Light Specular";
																	
						material.shader = Shader.Find(shaderName);
						
						
						m_commonMaterials.Add(dataPath, material);
						m_commonMaterialBundles.Add(bundle);
					}
			}
			break;		
			case ENUM_DATA_TYPE.E_FBX_DATA :
			{
				GameObject fbx = bundle.Load( dataPath ,typeof(GameObject)) as GameObject;
					if( fbx == null )
						Debug.LogError("fbx = null, path = " + dataPath);
					else
					{
						m_commonFbxs.Add(dataPath, fbx);
						m_commonFbxBundles.Add(bundle);
					}
			}
			break;	
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
			{
				GameObject prefab = bundle.Load( dataPath ,typeof(GameObject)) as GameObject;
				if( prefab == null ) 
					Debug.LogError("prefab = null, path = " + dataPath);
				
				m_commonPrefabs.Add(dataPath, prefab);
				m_commonPrefabBundles.Add(bundle);
			}		
			break;
				
		}
		
		// Continues the chain; a failed download continues it from _LoadCommonData instead.
		ProcessNextQue();
	}
	
	/// <summary>
	/// Takes the next common path and either skips it, by calling itself again when a texture,
	/// material or FBX with that path is already stored, or starts its download; prefab paths are
	/// never skipped. The recursion is at most as deep as the queue is long. When the queue is
	/// empty it marks the common data as loaded and invokes every callback collected in
	/// m_loadCompleatCB.
	/// </summary>
	void ProcessNextQue()
	{
		if(m_loadingQue.Count != 0)
		{
			string path = m_loadingQue.Dequeue();
			ENUM_DATA_TYPE dataType;
			string fileName = GetBundleNameByFilePath( path, out dataType );
			
			switch(dataType)
			{
				case ENUM_DATA_TYPE.E_TEXTURE_DATA :
					if( m_commonTextures.ContainsKey(path) != false )
					{
						ProcessNextQue();
						return;	
					}						
				break;	
				case ENUM_DATA_TYPE.E_MATERIAL_DATA :
					if( m_commonMaterials.ContainsKey(path) != false )
					{
						ProcessNextQue();
						return;	
					}						
				break;			
				case ENUM_DATA_TYPE.E_FBX_DATA :
					if( m_commonFbxs.ContainsKey(path) != false )
					{
						ProcessNextQue();
						return;	
					}						
				break;	
				
			}
			
			Debug.Log("ProcessNextQue: filepath = " + path);
			StartCoroutine( _LoadCommonData( fileName , path , dataType, new LoadPcCommonDataEndCB(OnPcCommonDataLoadEnd)) );
		}
		else
		{
			// The flag is set before the callbacks run, so a callback that calls LoadPcCommonData
			// again is answered at once instead of being appended to a callback list that is
			// already being invoked.
			m_shareDataLoad = true;
			m_loadCompleatCB();					
		}
	}
	
	/// <summary>
	/// Polls the download once per frame until it leaves the loading state; on error it logs,
	/// skips cb and moves on to the next queued path.
	/// </summary>
	IEnumerator _LoadCommonData(string packagePath, string dataPath, ENUM_DATA_TYPE dataType, LoadPcCommonDataEndCB cb)
	{
		DebugUtil.Log("packagePath = " + packagePath , false);
		WWWLoadHandle handle = WWWLoader.Instance.Load(packagePath);
		while( handle.state == WWWDownloadState.WWW_LOADING )
		{
			yield return new WaitForEndOfFrame();
		}
		
		if( handle.error != null )
		{
			DebugUtil.Log( handle.error ,false);
			ProcessNextQue();
		}
		else
		{
			if( cb != null )
				cb( dataPath ,dataType, handle.www.assetBundle);
		}
	}

	
	/// <summary>
	/// Loads one scene-tier asset outside the runtime queue. An asset already stored is handed to
	/// cb synchronously. Otherwise a download starts at once, even if the same path is already
	/// downloading, and OnPcDataLoadEnd delivers the result. Because m_currentLoading never refers
	/// to this info, _LoadPcData leaves the queue flags alone for it.
	/// </summary>
	public void LoadPcData(string path, PcDataLoadCompleatCB  cb)
	{	
		//가장 먼저 들어온 작업은 그냥 수행.. 다른 부분에서 call queue 와 싱크를 건다면 어짜피 필요없으니까...
		//동기화 문제는 런타임 작업으로 수행..
		Debug.LogWarning("LoadPcData: path = " + path );
		

		PcDataLoadInfo loadInfo = new PcDataLoadInfo();
		
		loadInfo.m_path 			= path;
		loadInfo.m_loadDataCompleatCB 	= cb;
		
		ENUM_DATA_TYPE dataType;
		string fileName = GetBundleNameByFilePath( loadInfo.m_path, out dataType );
		
		if( CheckExist(loadInfo.m_path, dataType) != false )
		{
			cb( GetData(loadInfo.m_path, dataType ) );			
			return;
		}
		
		StartCoroutine( _LoadPcData( fileName , loadInfo , dataType, new LoadPcDataEndCB(OnPcDataLoadEnd)));
	}

	
	
	delegate void LoadPcDataEndCB(PcDataLoadInfo info, ENUM_DATA_TYPE dataType, AssetBundle bundle);
	//pc data 가 로드가 끝나면 불러지는 delegate
	bool CheckExist(string path, ENUM_DATA_TYPE dataType)
	{
		// Common data is checked first, then scene data; types outside the four, such as E_MAX,
		// fall through to false.
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
				if( m_commonTextures.ContainsKey(path) != false )	
					return true;
				
				return m_textures.ContainsKey(path);
			case ENUM_DATA_TYPE.E_MATERIAL_DATA :
				if( m_commonMaterials.ContainsKey(path) != false )	
					return true;
				
				return m_materials.ContainsKey(path);
			case ENUM_DATA_TYPE.E_FBX_DATA :
				if( m_commonFbxs.ContainsKey(path) != false )	
					return true;
				
				return m_fbxs.ContainsKey(path);
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
				if( m_commonPrefabs.ContainsKey(path) != false )	
					return true;
				
				return m_prefabs.ContainsKey(path);	
		}
		
		return false;	
	}
	
	/// <summary>
	/// Called only after CheckExist returned true for the same path and type, so the
	/// scene-dictionary indexers find the key; a missing key would otherwise throw
	/// KeyNotFoundException.
	/// </summary>
	UnityEngine.Object GetData(string path, ENUM_DATA_TYPE dataType)
	{
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
				if( m_commonTextures.ContainsKey(path) != false )	
					return m_commonTextures[path];
				
				return m_textures[path];
			case ENUM_DATA_TYPE.E_MATERIAL_DATA :
				if( m_commonMaterials.ContainsKey(path) != false )	
					return m_commonMaterials[path];
				
				return m_materials[path];
			case ENUM_DATA_TYPE.E_FBX_DATA :
				if( m_commonFbxs.ContainsKey(path) != false )	
					return m_commonFbxs[path];
				
				return m_fbxs[path];
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
				if( m_commonPrefabs.ContainsKey(path) != false )	
					return m_commonPrefabs[path];
				
				return m_prefabs[path];	
		}
		
		return null;	
	}
	
	/// <summary>
	/// Stores the result in the scene tier with indexer assignment, so two LoadPcData downloads of
	/// one path end with the later object stored rather than an exception. It then calls the
	/// request's delegate, passing null if Load found nothing.
	/// </summary>
	void OnPcDataLoadEnd(PcDataLoadInfo info, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
			{
				Texture texture = bundle.Load(info.m_path ,typeof(Texture)) as Texture;
					if( texture == null )
						Debug.LogError("texture = null path = " + info.m_path);
						
					m_textures[info.m_path] = texture;
					m_textureBundles.Add(bundle);
				
					info.m_loadDataCompleatCB(texture);
			}
			break;		
			case ENUM_DATA_TYPE.E_MATERIAL_DATA :
			{
				Material material = bundle.Load( info.m_path ,typeof(Material)) as Material;
					if( material == null )
						Debug.LogError("material = null path = " + info.m_path);
					
					// The shader is reassigned only when Load returned a material.
					if( material != null )
					{
						// Same shader rebinding as for common materials; a null material is stored
						// and passed on unchanged.
						string shaderName = material.shader.name;
						
						if( string.IsNullOrEmpty( shaderName ) )
							shaderName = "AMO/Character/D-Light Specular";
						
						material.shader = Shader.Find(shaderName);
					}
					
					m_materials[info.m_path] = material;
					m_materialBundles.Add(bundle);
				
					info.m_loadDataCompleatCB(material);
			}
			break;		
			case ENUM_DATA_TYPE.E_FBX_DATA :
			{
				GameObject fbx = bundle.Load( info.m_path ,typeof(GameObject)) as GameObject;
					if( fbx == null )
						Debug.LogError("fbx = null path = " + info.m_path);
					
					m_fbxs[info.m_path] = fbx;
					m_fbxBundles.Add(bundle);
				
					info.m_loadDataCompleatCB(fbx);
			}
			break;	
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
			{
				GameObject prefab = bundle.Load( info.m_path ,typeof(GameObject)) as GameObject;
				// Prefab fallbacks: first the name returned by GetFileNameNocast, then the first
				// asset that LoadAll returns, cast to GameObject; an empty bundle leaves prefab
				// null.
				if( prefab == null )
				{	
					Debug.LogWarning("prefab = null path = " + info.m_path);
					
					string name = BaseFileSystemUtil.GetFileNameNocast(info.m_path);
					prefab = bundle.Load( name ) as GameObject;	
					if( prefab == null )	
					{
						Debug.LogWarning("prefab = null path = " + name);
						
						Object[] assets = bundle.LoadAll();
						if( assets.Length != 0 )
							prefab = (GameObject)assets[0];
					}
				}
				
				m_prefabs[info.m_path] = prefab;
				m_PrefabBundles.Add(bundle);
				
				info.m_loadDataCompleatCB(prefab);
			}
			break;		
				
		}
		
	}
	
	/// <summary>
	/// Shared by LoadPcData and LoadResource: polls the handle once per frame until it leaves the
	/// loading state, then passes the bundle to cb.
	/// </summary>
	IEnumerator _LoadPcData(string packagePath, PcDataLoadInfo info, ENUM_DATA_TYPE dataType,  LoadPcDataEndCB cb)
	{
		WWWLoadHandle handle = WWWLoader.Instance.Load(packagePath);
		while( handle.state == WWWDownloadState.WWW_LOADING )
		{
			yield return new WaitForEndOfFrame();
		}
		
		if( handle.error != null )
		{
			DebugUtil.Log( handle.error ,false);
			// On error the callers waiting on this info get a null result.
			if( info.m_loadDataCompleatCB != null )
				info.m_loadDataCompleatCB(null);
			else
				info.m_resrouceCBInfo.PumpMessage(null);
		}
		else
		{
			if( cb != null )
				cb( info ,dataType, handle.www.assetBundle);
		}
		
		// Only the runtime request being downloaded owns the queue-busy flags.
		if( m_currentLoading == info )
		{
			m_queLoading = false;
			m_currentLoading = null;
		}
	}
	
	//scene 이 다음것으로 넘어가면 Script 와 Texture 는 Destroy
	public void SceneLeave()
	{
		ClearSceneResource();
	}
	
	//scene 으로 ground pick 등 로드하는 파일은 scene 이 넘어가면 destroy 처리해줌.
	void ClearSceneResource()
	{
		// Drops the scene-tier objects and unloads their bundles with Unload(false), which frees
		// bundle data but leaves already loaded objects alive. Afterwards CheckExist reports false
		// for these paths, so the next request downloads them again.
		m_textures.Clear();
		m_materials.Clear();
		m_fbxs.Clear();
		m_prefabs.Clear();
		
		foreach (AssetBundle bundle in m_textureBundles)
		{
			bundle.Unload(false);
		}
		m_textureBundles.Clear();

		foreach (AssetBundle bundle in m_materialBundles)
		{
			bundle.Unload(false);
		}
		m_materialBundles.Clear();

		foreach (AssetBundle bundle in m_fbxBundles)
		{
			bundle.Unload(false);
		}
		m_fbxBundles.Clear();

		foreach (AssetBundle bundle in m_PrefabBundles)
		{
			bundle.Unload(false);
		}
		m_PrefabBundles.Clear();
	}
	
	void OnDestroy()
	{
		// Common-tier bundles are unloaded only here, when the component is destroyed.
		ClearCommonResource();
	}
	
	void ClearCommonResource()
	{
		m_commonTextures.Clear();
		m_commonMaterials.Clear();
		m_commonFbxs.Clear();
		m_commonPrefabs.Clear();
		
		foreach (AssetBundle bundle in m_commonTextureBundles)
		{
			bundle.Unload(false);
		}
		m_commonTextureBundles.Clear();

		foreach (AssetBundle bundle in m_commonMaterialBundles)
		{
			bundle.Unload(false);
		}
		m_commonMaterialBundles.Clear();

		foreach (AssetBundle bundle in m_commonFbxBundles)
		{
			bundle.Unload(false);
		}
		m_commonFbxBundles.Clear();

		foreach (AssetBundle bundle in m_commonPrefabBundles)
		{
			bundle.Unload(false);
		}
		m_commonPrefabBundles.Clear();

	}
	
	/// <summary>
	/// Lookup only: searches common textures, then scene textures, and never starts a download; a
	/// missing path logs a warning and returns null. GetMaterial and GetFbx follow the same order.
	/// </summary>
	public Texture GetTexture(string path)
	{
		if(m_commonTextures.ContainsKey(path) != false)
			return m_commonTextures[path];
		else if(m_textures.ContainsKey(path) != false)
			return m_textures[path];
		
		DebugUtil.Warning("PcPackLoader:GetTexture can't find Material path = " + path , false);
		return null;
	}
	
	public Material GetMaterial(string path)
	{
		if(m_commonMaterials.ContainsKey(path) != false)
			return m_commonMaterials[path];
		else if( m_materials.ContainsKey(path) != false)
			return m_materials[path];
		
		DebugUtil.Warning("PcPackLoader:GetMaterial can't find Material path = " + path , false);
		return null;
	}
	
	public GameObject GetFbx(string path)
	{
		if(m_commonFbxs.ContainsKey(path) != false)
			return m_commonFbxs[path];
		else if(m_fbxs.ContainsKey(path) != false)
			return m_fbxs[path];
		
		DebugUtil.Warning("PcPackLoader:GetFbx can't find path = " + path , false);
		return null;
	}


	/// <summary>
	/// Queues a SendMessage-style request. A caller is answered at once when the asset is stored.
	/// Otherwise it joins a request for the same path that is still queued, then the one being
	/// downloaded. Only when neither exists is a new request queued for UpdateLoadQue. An empty
	/// path is only logged, not rejected.
	/// </summary>
	public void LoadPcResource(string path, MonoBehaviour caller, string cbName) 
	{	//path 를 넣어주면.. ResourceRequestType에 따라 타입 설정
		if ( string.IsNullOrEmpty(path) )
			Debug.LogWarning("empty!");
						
		ENUM_DATA_TYPE dataType = ENUM_DATA_TYPE.E_MAX;
		string	bundleName = GetBundleNameByFilePath(path,out dataType);
				
		if( CheckExist(path, dataType) != false )
		{
			caller.SendMessage( cbName, GetData(path, dataType) );
			Debug.LogWarning("aleady loaded");
			return;
		}
		
		foreach( PcDataLoadInfo info in m_runtimeLoadingQue)
		{
			if( info.m_path.CompareTo(path) == 0 )
			{
				// A joining caller is notified with the cbName stored by the first request for
				// this path, not with its own cbName.
				info.m_resrouceCBInfo.m_scriptQue.Enqueue(caller);
				Debug.LogWarning("in queue");
				return;
			}
		}
				
		if( m_currentLoading != null && m_currentLoading.m_path.CompareTo(path) == 0 )
		{
			m_currentLoading.m_resrouceCBInfo.m_scriptQue.Enqueue(caller);
			Debug.LogWarning("current loading");
			return;
		}
		Debug.LogWarning("pass condition");
		
		
		// m_pumpingType keeps its default SendMsg, so PumpMessage answers the callers in
		// m_scriptQue.
		PcDataLoadInfo loadInfo = new PcDataLoadInfo();
		loadInfo.m_path = path;
		
		loadInfo.m_resrouceCBInfo.m_scriptQue.Enqueue(caller);
		loadInfo.m_resrouceCBInfo.m_loadCompleatCBName = cbName;
		
		m_runtimeLoadingQue.Enqueue(loadInfo);
	}
	
	/// <summary>
	/// Same dedup order as LoadPcResource, but callers are answered through delegates that carry
	/// loadval. A request created here is marked Delegate, so PumpMessage drains m_cbQue. Any of
	/// the four data types can be requested, not only textures.
	/// </summary>
	public void LoadPcTexture(string path, PcTextureLoadCallBack cb, object loadval)
	{	//path 를 넣어주면.. ResourceRequestType에 따라 타입 설정
		if ( string.IsNullOrEmpty(path) )
			Debug.LogWarning("empty!");
						
		ENUM_DATA_TYPE dataType = ENUM_DATA_TYPE.E_MAX;
		string	bundleName = GetBundleNameByFilePath(path,out dataType);
				
		//상관 없이 반드시 콜백... 전에 생성했을 경우 texture 가 spawn 되기 전에 이미 콜백이 들어오는 경우가 발생하면 문제 발생..
		//스폰 시킨후 콜백하는 것으로 변경은 가능하지만 이 block 은 통째로 지워버릴 가능성이 높아질 것 같다.
		if( CheckExist(path, dataType) != false )
		{
			cb( GetData(path, dataType), loadval );
			Debug.LogWarning("aleady loaded");
			return;
		}
		
		PcTextureLoadCB_Info cbInfo = new PcTextureLoadCB_Info();
		cbInfo.m_cb = cb;
		cbInfo.m_loadval = loadval;
		
		foreach( PcDataLoadInfo info in m_runtimeLoadingQue)
		{
			if( info.m_path.CompareTo(path) == 0 )
			{
				if( info.m_resrouceCBInfo.m_pumpingType != PcResourceCBInfo.MsgPumpingType.Delegate )
				{
					Debug.LogError("LoadPcTexture:wrong type call!");
				}
				
				info.m_resrouceCBInfo.m_cbQue.Enqueue(cbInfo);
				return;
			}
		}
				
		if( m_currentLoading != null && m_currentLoading.m_path.CompareTo(path) == 0 )
		{
			if( m_currentLoading.m_resrouceCBInfo.m_pumpingType != PcResourceCBInfo.MsgPumpingType.Delegate )
			{
				Debug.LogError("LoadPcTexture:wrong type call!");
			}
				
			m_currentLoading.m_resrouceCBInfo.m_cbQue.Enqueue(cbInfo);
			return;
		}
		
		
		PcDataLoadInfo loadInfo = new PcDataLoadInfo();
		loadInfo.m_path = path;

		
		loadInfo.m_resrouceCBInfo.m_pumpingType = PcResourceCBInfo.MsgPumpingType.Delegate;
		loadInfo.m_resrouceCBInfo.m_cbQue.Enqueue(cbInfo);
		
		m_runtimeLoadingQue.Enqueue(loadInfo);
	}
	
	/// <summary>
	/// True from the moment UpdateLoadQue dequeues a runtime request until OnPcResourceLoadEnd or
	/// the error branch of _LoadPcData clears it; while it is true no other runtime request starts.
	/// </summary>
	bool m_queLoading = false;
	

	
	/// <summary>
	/// The runtime request being downloaded. LoadPcResource and LoadPcTexture attach new callers to
	/// it, and _LoadPcData compares against it to know whether it owns the busy flags.
	/// </summary>
	PcDataLoadInfo m_currentLoading = null;
	
	/// <summary>
	/// Records info as current before starting the download, so requests for the same path that
	/// arrive in the meantime join it instead of queuing a second download.
	/// </summary>
	void LoadResource(PcDataLoadInfo info)
	{
		m_currentLoading = info;
		
		ENUM_DATA_TYPE dataType;
		string fileName = GetBundleNameByFilePath( info.m_path, out dataType );
		StartCoroutine( _LoadPcData( fileName , info , dataType, new LoadPcDataEndCB( OnPcResourceLoadEnd)));
	}
	
	/// <summary>
	/// Completion handler for queued runtime requests. It stores the object in the scene tier with
	/// Dictionary.Add, which throws if the path was stored in the meantime, for example by
	/// LoadPcData. It then notifies every listener collected in the request through PumpMessage.
	/// </summary>
	void OnPcResourceLoadEnd(PcDataLoadInfo info, ENUM_DATA_TYPE dataType, AssetBundle bundle)
	{
		
		switch(dataType)
		{
			case ENUM_DATA_TYPE.E_TEXTURE_DATA :
			{
				Texture texture = bundle.Load(info.m_path ,typeof(Texture)) as Texture;
					if( texture == null )
						Debug.LogError("texture = null path = " + info.m_path);
						
					m_textures.Add(info.m_path, texture);
					m_textureBundles.Add(bundle);
				
					info.m_resrouceCBInfo.PumpMessage(texture);
			}
			break;		
			case ENUM_DATA_TYPE.E_MATERIAL_DATA :
			{
				Material material = bundle.Load( info.m_path ,typeof(Material)) as Material;
					if( material == null )
						Debug.LogError("material = null path = " + info.m_path);
					
					if( material != null )
					{
						string shaderName = material.shader.name;
						
						if( string.IsNullOrEmpty( shaderName ) )
							shaderName = "AMO/Character/D-Light Specular";
							
						material.shader = Shader.Find(shaderName);
					}
					
					m_materials.Add(info.m_path, material);
					m_materialBundles.Add(bundle);
				
					info.m_resrouceCBInfo.PumpMessage(material);
			}
			break;		
			case ENUM_DATA_TYPE.E_FBX_DATA :
			{
				GameObject fbx = bundle.Load( info.m_path ,typeof(GameObject)) as GameObject;
					if( fbx == null )
						Debug.LogError("fbx = null path = " + info.m_path);
					
					m_fbxs.Add(info.m_path, fbx);
					m_fbxBundles.Add(bundle);
				
					info.m_resrouceCBInfo.PumpMessage(fbx);
			}
			break;	
			case ENUM_DATA_TYPE.E_PREFAB_DATA :
			{
				GameObject	prefab = bundle.Load( info.m_path ,typeof(GameObject)) as GameObject;
				if( prefab == null )
				{	
					
					Debug.LogWarning("prefab = null path = " + info.m_path);
					
					string name = BaseFileSystemUtil.GetFileNameNocast(info.m_path);
					prefab = bundle.Load( name ) as GameObject;	
					if( prefab == null )	
					{
						Debug.LogWarning("prefab = null path = " + name);
						
						Object[] assets = bundle.LoadAll();
						if( assets.Length != 0 )
							prefab = (GameObject)assets[0];
					}
				}
				
				m_prefabs.Add(info.m_path, prefab);
				m_PrefabBundles.Add(bundle);
				
				info.m_resrouceCBInfo.PumpMessage(prefab);
			}
			break;		
				
		}
		
		// _LoadPcData leaves the flags alone once this callback has cleared them.
		m_queLoading = false;
		m_currentLoading = null;
	}
	
	/// <summary>
	/// Runs for the component's lifetime and starts at most one runtime request at a time. After
	/// starting a request the loop checks again without yielding, and because m_queLoading is now
	/// true it yields on that pass. Example: with requests A and B queued, A starts in one frame,
	/// and B starts at the first check after A's completion clears the flag.
	/// </summary>
	IEnumerator UpdateLoadQue()
	{	//매우 간단한 코드
		while(true)
		{	//1. 계산할 거리가 남았고 2. 계산 connection 에서 전에 계산을 완료한 경우 다음 큐를 가지고 온다.
			if(m_runtimeLoadingQue.Count != 0 && m_queLoading == false )
			{
				m_queLoading = true;
				PcDataLoadInfo info = m_runtimeLoadingQue.Dequeue();
				LoadResource(info);
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}
}
