/*
 * Loads a chapter's scene resources from asset bundle files in a fixed order and keeps the bundles
 * and assets until SceneLeave. LoadSceneInfo must run before StartLoadSceneData, because the index
 * queue, path list and character queue it fills are read here; NPC pack info must also be loaded
 * so the NPC step can find its entries. Scene packages download one after another, then background
 * assets are loaded by file type, then NPC textures, materials and FBX models download one bundle
 * at a time, each callback starting the next download. At the end either the scene item loader
 * runs and then the caller's callback, or, in cache mode, the callback is called at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 씬 리소스를 로드하는 로더 클래스
/// </summary>
public class SceneDataLoader : MonoBehaviour
{
	/// <summary>
	/// Chooses where the NPC chain ends: false (set by StartLoadSceneData) goes on to the scene
	/// item loader after the last FBX, true (set by StartNpcResourceLoadForCash) calls
	/// m_loadCompleatCB directly.
	/// </summary>
	bool m_runtimeLoadingamode = false;

	/// <summary>
	/// 맵 데이터 로딩이 끝났을 때 호출되는 델리게이트 함수 형태
	/// </summary>
	public delegate void LoadSceneDataEndCB ();
	
	/// <summary>
	/// Callback used by _LoadChar; gets the downloaded bundle, or null after a download error, plus
	/// the resource path to load from it.
	/// </summary>
	delegate void LoadNpcDataEndCB (AssetBundle bundle, string resourcePath);

	public SceneItemResourceLoader sceneItemLoader
	{
		get
		{
			return m_sceneItemLoader;
		}
	}

	/// <summary>
	/// 로딩해야 할 Npc 패키지 리스트를 불러온다는 함수
	/// </summary>
	public void LoadNpcPackInfo(NpcPackInfoLoader.NpcPackInfoLoadCompleatCB cb)
	{
		m_npcPackInfoLoader.LoadNpcPackInfo(cb);
	}

	/// <summary>
	/// 챕터 번호로 받아온 bin 파일이름을 담은 리스트을 불러오는 함수을 불러오기 - m_chapterDataListLoader
	/// </summary>
	public void LoadChapterDataList(int chapterNum, ChapterDataListLoader.ChapterDataListLoadCompleatCB cb)
	{
		m_chapterDataListLoader.LoadChapterDataList(chapterNum, cb);
	}

	/// <summary>
	/// 챕터 번호로 받아온 맵에 등장하는 캐릭터 이름과 리소스 이름이 담긴 리스트을 불러오는 함수을 불러오기 - m_sceneInfoLoader
	/// </summary>
	public void LoadSceneInfo(int chapterNum, string curSceneName, SceneInfomationLoader.SceneInfoLoadCompleatCB cb)
	{
		m_sceneInfoLoader.LoadSceneInfo(chapterNum, curSceneName, cb);
	}

	/// <summary>
	/// 맵 안에 리소스를 로드하는 함수
	/// </summary>
	public void StartLoadSceneData(int curChapterNum, LoadSceneDataEndCB cb)
	{
		// Resetting the mode makes the end of the NPC chain continue to the scene items instead of
		// calling back straight away.
		m_runtimeLoadingamode = false;
		m_curChapterNum = curChapterNum;
		// Stored until the whole chain ends; OnSceneItemLoadEnd or the FBX stage calls it.
		m_loadCompleatCB = cb;
		LoadSceneData();
	}

	/// <summary>
	/// Takes the next package index and downloads its bin file. While more indices remain, the
	/// download's callback is this method again, so packages load one at a time in queue order and
	/// the last one ends in OnSceneDataLoadEnd. For chapter 3 and index 7 the path ends in
	/// "c307.bin", since the index is padded to two digits.
	/// </summary>
	void LoadSceneData()
	{
		// Dequeue runs before the Count check, so Count below is the number of packages still left
		// after this one.
		int packageIndex = m_sceneInfoLoader.m_dataIndexQue.Dequeue();
		string packagePath = BundleLoadSystem.bundleRoot + "c" + m_curChapterNum + string.Format("{0:00}", packageIndex) + ".bin";

		if (m_sceneInfoLoader.m_dataIndexQue.Count > 0)
		{
			Debug.Log("file = "+packagePath);
			// If a download reports an error, _LoadData still calls back, and that package's paths
			// are skipped by LoadBackGroundData.
			StartCoroutine(_LoadData(packageIndex, packagePath, LoadSceneData));
		}
		else
		{
			Debug.Log("file = " + packagePath);
			StartCoroutine(_LoadData(packageIndex, packagePath, OnSceneDataLoadEnd));
		}
	}

	/// <summary>
	/// Runs only after the last package has finished, so every stored bundle is available to
	/// LoadBackGroundData; the NPC chain then starts.
	/// </summary>
	void OnSceneDataLoadEnd()
	{
		LoadBackGroundData();
		LoadNpcData();

	}

	/// <summary>
	/// 배경 리소스 로드하는 코드
	/// </summary>
	void LoadBackGroundData()
	{
		Texture curTex = null;
		Material curMat = null;
		GameObject curObj = null;
		AudioClip curAudio = null;

		// Each path is mapped to its package index, and paths whose package has no entry in
		// m_sceneDataDict are skipped.
		foreach (string path in m_sceneInfoLoader.m_dataPathList)
		{
			int packageIndex = m_chapterDataListLoader.GetPackageDataNumber(path);
			if (packageIndex < 0)
				Debug.Log("index = " + packageIndex);
			if (!m_sceneDataDict.ContainsKey(packageIndex))
				continue;

			// The file extension decides which asset type is requested; types other than these
			// four are ignored.
			switch (BaseFileSystemUtil.GetDataTypeByExtension(path))
			{
				case ENUM_DATA_TYPE.EDT_TEXTURE:
					curTex = m_sceneDataDict[packageIndex].Load(path, typeof(Texture)) as Texture;
					if (curTex == null)
						Debug.Log("EDT_TEXTURE: data = "+path+", index = "+packageIndex);
					// A failed load is logged and the null is still added to the list.
					m_loadedTextures.Add(curTex);
					break;
				case ENUM_DATA_TYPE.EDT_MAT:
					curMat = m_sceneDataDict[packageIndex].Load(path, typeof(Material)) as Material;
					if (curMat == null)
						Debug.Log("EDT_MAT: data = " + path + ", index = " + packageIndex);
					string matshaderName = curMat.shader.name;
					// An empty shader name is replaced by a fixed fallback name; looking the
					// shader up with Shader.Find replaces the bundle's reference with the shader
					// of that name available at runtime.
					if (string.IsNullOrEmpty(matshaderName))
						matshaderName = "AMO/Lightmapped/1Tex Cutout";
					curMat.shader = Shader.Find(matshaderName);
					m_loadedMaterials.Add(curMat);
					break;
				case ENUM_DATA_TYPE.EDT_MODEL:
					curObj = m_sceneDataDict[packageIndex].Load(path, typeof(GameObject)) as GameObject;
					if (curObj == null)
						Debug.Log("EDT_MODEL: data = " + path + ", index = " + packageIndex);
					m_loadedModels.Add(curObj);
					break;
				case ENUM_DATA_TYPE.EDT_SOUND:
					curAudio = m_sceneDataDict[packageIndex].Load(path, typeof(AudioClip)) as AudioClip;
					if (curAudio == null)
						Debug.Log("EDT_SOUND: data = " + path + ", index = " + packageIndex);
					// Audio is keyed by path for GetAudio; Dictionary.Add throws if the same path
					// appears twice in the list.
					m_loadedAudios.Add(path, curAudio);
					break;
			}
		}
	}

	/// <summary>
	/// NPC 로드하는 코드
	/// </summary>
	void LoadNpcData()
	{
		//로딩할 순서대로 npc path를 배열한다.
		MakeNpcResourceList();

		if (m_npcTexturePathQue.Count == 0)
		{
			// No NPC textures means no NPC chain; the scene item load starts at once.
			m_sceneItemLoader.LoadData(m_curChapterNum, OnSceneItemLoadEnd);
			return;
		}

		// Only the first texture download starts here; OnNpcPackTextureLoaded starts each
		// following one. Each file has its own bundle under Char/, named from the file name plus
		// _t for textures, _m for materials and _f for FBX models.
		string filePath = m_npcTexturePathQue.Dequeue();
		string fileName = BaseFileSystemUtil.GetFileName(filePath);
		string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_t.bin";

		StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackTextureLoaded));
	}

	/// <summary>
	/// npc 로딩의 순서대로 path가 리스트에 쌓인다.
	/// </summary>
	void MakeNpcResourceList()
	{
		// Walks the scene's character names; names missing from the pack info are logged and
		// skipped. A path is queued only if not already present, so an asset shared by several
		// NPCs is downloaded once.
		foreach (string npcName in m_sceneInfoLoader.m_charPathQue)
		{
			if (m_npcPackInfoLoader.m_npcPackInfoDict.ContainsKey(npcName) == false)
			{
				DebugUtil.Error("MakeNpcResourceList: error key  = " + npcName);
				continue;
			}

			NpcPackInfo curPack = m_npcPackInfoLoader.m_npcPackInfoDict[npcName];

			foreach (string texPath in curPack.m_textureList)
			{
				if (m_npcTexturePathQue.Contains(texPath) == false)
					m_npcTexturePathQue.Enqueue(texPath);
			}

			foreach (string matPath in curPack.m_materialList)
			{
				if (m_npcMaterialPathQue.Contains(matPath) == false)
					m_npcMaterialPathQue.Enqueue(matPath);
			}

			foreach (string fbxPath in curPack.m_fbxList)
			{
				if (m_npcFbxPathQue.Contains(fbxPath) == false)
					m_npcFbxPathQue.Enqueue(fbxPath);
			}

			string prefabPath = curPack.m_prefabPath;
			if (m_npcPrefabPathQue.Contains(prefabPath) == false)
				m_npcPrefabPathQue.Enqueue(prefabPath);
		}
	}

	/// <summary>
	/// 맵안에 npc 리소스을 로드한다. - texture
	/// </summary>
	void OnNpcPackTextureLoaded(AssetBundle bundle, string resourcePath)
	{
		// Every non-null bundle is kept so SceneLeave can unload it.
		if (bundle != null)
			m_loadedNpcAssetBundles.Add(bundle);

		// A null bundle from a failed download gives a null texture, which is logged and skipped,
		// and the chain still moves on.
		Texture curTex = (bundle != null) ? bundle.Load(resourcePath, typeof(Texture)) as Texture : null;
		if (curTex == null)
		{
			DebugUtil.Error("OnNpcPackTextureLoaded: error path = " + resourcePath);
		}
		else
		{
			if (m_npcTextures.ContainsKey(resourcePath))
			{
				DebugUtil.Error("OnNpcPackTextureLoaded: error key = " + resourcePath);
			}
			// A duplicate key is logged and the entry is replaced.
			m_npcTextures[resourcePath] = curTex;
		}

		//다 받아왔는지 검사한다.
		if (m_npcTexturePathQue.Count != 0)
		{
			string filePath = m_npcTexturePathQue.Dequeue();
			string fileName = BaseFileSystemUtil.GetFileName(filePath);
			string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_t.bin";

			StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackTextureLoaded));
		}
		else
		{//material 부분을 불러온다.
			// After the last texture the chain switches to the material queue, using the _m bundle
			// suffix.
			string filePath = m_npcMaterialPathQue.Dequeue();
			string fileName = BaseFileSystemUtil.GetFileName(filePath);
			string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_m.bin";

			StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackMaterialLoaded));
		}

	}
	/// <summary>
	/// 맵안에 npc 리소스을 로드한다. - material
	/// </summary>
	void OnNpcPackMaterialLoaded(AssetBundle bundle, string resourcePath)
	{
		if (bundle != null)
			m_loadedNpcAssetBundles.Add(bundle);

		Material curMat = (bundle != null) ? bundle.Load(resourcePath, typeof(Material)) as Material : null;
		if (curMat == null)
		{
			DebugUtil.Error("OnNpcPackMaterialLoaded: error path = " + resourcePath);
		}
		else
		{
			string shaderName;
			// Same shader rebinding as for background materials, but with a character fallback
			// name.
			if (string.IsNullOrEmpty(curMat.shader.name))
			{
				Debug.LogWarning("shader.name = " + curMat.shader.name);
				shaderName = "AMO/Character/D-Light Specular";
			}
			else
			{
				shaderName = curMat.shader.name;
			}
			
			curMat.shader = Shader.Find(shaderName);
			if (m_npcMaterials.ContainsKey(resourcePath))
			{
				DebugUtil.Error("OnNpcPackMaterialLoaded: error key = " + resourcePath);
			}
			m_npcMaterials[resourcePath] = curMat;
			// Materials are also kept in a list besides the path-keyed dictionary.
			m_npcMaterialLists.Add(curMat);
		}

		if (m_npcMaterialPathQue.Count != 0)
		{
			string filePath = m_npcMaterialPathQue.Dequeue();
			string fileName = BaseFileSystemUtil.GetFileName(filePath);
			string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_m.bin";

			StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackMaterialLoaded));
		}
		else
		{
			// After the last material the chain switches to the FBX queue, using the _f bundle
			// suffix.
			string filePath = m_npcFbxPathQue.Dequeue();
			string fileName = BaseFileSystemUtil.GetFileName(filePath);
			string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_f.bin";

			StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackFBXLoaded));
		}

	}
	/// <summary>
	/// 맵안에 npc 리소스을 로드한다. - fbx
	/// </summary>
	void OnNpcPackFBXLoaded(AssetBundle bundle, string resourcePath)
	{
		if (bundle != null)
			m_loadedNpcAssetBundles.Add(bundle);

		GameObject curFbx = (bundle != null) ? bundle.Load(resourcePath, typeof(GameObject)) as GameObject : null;
		if (curFbx == null)
		{
			DebugUtil.Error("OnNpcPackFBXLoaded: error path = " + resourcePath);
		}
		else
		{
			if (m_npcFbxs.ContainsKey(resourcePath))
			{
				DebugUtil.Error("OnNpcPackFBXLoaded: error key = " + resourcePath);
			}
			m_npcFbxs[resourcePath] = curFbx;
		}

		if (m_npcFbxPathQue.Count != 0)
		{
			string filePath = m_npcFbxPathQue.Dequeue();
			string fileName = BaseFileSystemUtil.GetFileName(filePath);
			string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_f.bin";

			StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackFBXLoaded));
		}
		else
		{
			DebugUtil.Log ("Npc Load Compleat!!!");
			// End of the NPC chain: cache mode calls the caller back at once; scene mode loads
			// scene items first, and their completion reaches OnSceneItemLoadEnd.
			if(m_runtimeLoadingamode)
			{
				m_loadCompleatCB();
			}
			else
			{
				m_sceneItemLoader.LoadData(m_curChapterNum, OnSceneItemLoadEnd);
			}
		}
	}

	/// <summary>
	/// 아이템 리소스 load가 끝나고 불려지는 함수
	/// </summary>
	public void OnSceneItemLoadEnd()
	{
		// Last step of StartLoadSceneData's chain; passed to the scene item loader as its
		// completion callback.
		m_loadCompleatCB();
	}

	/// <summary>
	/// Shared download coroutine for character bundles; on error it logs and calls back with a
	/// null bundle, so the chain skips that asset.
	/// </summary>
	IEnumerator _LoadChar(string packagePath, string resourcePath, LoadNpcDataEndCB cb)
	{
		DebugUtil.Log("packagePath = " + packagePath);
		var www = WWWLoader.Instance.Load(packagePath);
        // Polls once per frame until WWWLoader reports a state other than NotReady.
        while (www.state == WWWDownloadState.NotReady)
        {
            yield return new WaitForEndOfFrame();
        }

        if (www.error != null)
        {
            DebugUtil.Log(www.error);
            if (cb != null)
                cb(null, resourcePath);
            yield break;
        }

        // Package Data 저장.
        DebugUtil.Log("package Data Load OK");
		if (cb != null)
			cb(www.www.assetBundle, resourcePath);
	}

	/// <summary>
	/// 맵 데이터가 들어있는 bin 파일을 불러오는 코루틴
	/// </summary>
	IEnumerator _LoadData(int key, string packagePath, LoadSceneDataEndCB cb)
	{
        // Downloads one scene package and stores its bundle under the package index before calling
        // back.
        DebugUtil.Log("packagePath = " + packagePath);
		var www = WWWLoader.Instance.Load(packagePath);
        while (www.state == WWWDownloadState.NotReady)
        {
            yield return new WaitForEndOfFrame();
        }
        // On error the key gets no entry, but the callback is still called so the package chain
        // goes on.
        if (www.error != null)
        {
            DebugUtil.Log(www.error);
            if (cb != null)
                cb();
            yield break;
        }
        // Package Data 저장.
		m_sceneDataDict.Add(key, www.www.assetBundle);
		if (cb != null)
		{
			cb();
		}

	}

	/// <summary>
	/// Searches every stored scene package for the path.
	/// </summary>
	public bool Contains(string path)
	{
		foreach (var bundle in m_sceneDataDict)
		{
			if (bundle.Value.Contains(path))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The loop does not stop at the first match, so if several packages hold the path, the last
	/// one visited wins; returns null when none has it.
	/// </summary>
	public Object LoadResource(string path, System.Type type)
	{
		Object resource = null;
		foreach (var bundle in m_sceneDataDict)
		{
			if (bundle.Value.Contains(path))
			{
				resource = bundle.Value.Load(path, type);
			}
		}

		return resource;
	}

	/// <summary>
	/// 맵을 떠나는 코드
	/// </summary>
	public void SceneLeave()
	{
		// The path-keyed NPC caches are cleared before the bundles are unloaded.
		m_npcTextures.Clear();
		m_npcMaterials.Clear();
		m_npcFbxs.Clear();
		m_npcPrefabs.Clear();


		if (m_loadedNpcAssetBundles != null)
		{
			foreach (var bundle in m_loadedNpcAssetBundles)
			{
				// Unload(false) frees each bundle but keeps assets already loaded from it.
				bundle.Unload(false);
			}

			m_loadedNpcAssetBundles.Clear();

		}

		m_loadedTextures.Clear();
		m_loadedMaterials.Clear();
		m_loadedModels.Clear();
		m_loadedAudios.Clear();

		if (m_sceneDataDict != null)
		{
			foreach (var bundle in m_sceneDataDict)
			{
				bundle.Value.Unload(false);
			}
			
			m_sceneDataDict.Clear();
		}
		// Also resets the item loader and clears the scene info path list and character queue for
		// the next scene.
		sceneItemLoader.SceneLeave();

		m_sceneInfoLoader.SceneLeave();
	}

	/// <summary>
	/// Queues one NPC's asset paths without duplicates, as MakeNpcResourceList does for a whole
	/// scene; returns false if the name has no pack info. Call before StartNpcResourceLoadForCash.
	/// </summary>
	public bool MakeNpcResourceListByNpcName(string npcName)
	{
		if (m_npcPackInfoLoader.m_npcPackInfoDict.ContainsKey(npcName) == false)
		{
			DebugUtil.Error("MakeNpcResourceList: error key  = " + npcName);
			return false;
		}

		NpcPackInfo curPack = m_npcPackInfoLoader.m_npcPackInfoDict[npcName];

		foreach (string texPath in curPack.m_textureList)
		{
			if (m_npcTexturePathQue.Contains(texPath) == false)
				m_npcTexturePathQue.Enqueue(texPath);
		}

		foreach (string matPath in curPack.m_materialList)
		{
			if (m_npcMaterialPathQue.Contains(matPath) == false)
				m_npcMaterialPathQue.Enqueue(matPath);
		}

		foreach (string fbxPath in curPack.m_fbxList)
		{
			if (m_npcFbxPathQue.Contains(fbxPath) == false)
				m_npcFbxPathQue.Enqueue(fbxPath);
		}

		string prefabPath = curPack.m_prefabPath;
		if (m_npcPrefabPathQue.Contains(prefabPath) == false)
			m_npcPrefabPathQue.Enqueue(prefabPath);


		return true;
	}

	/// <summary>
	/// 캐릭터 리소스 카싱용
	/// </summary>
	public void StartNpcResourceLoadForCash(LoadSceneDataEndCB cb)
	{
		// Cache mode: the NPC chain ends by calling cb directly, skipping the scene item load;
		// with no textures queued, cb runs at once.
		m_runtimeLoadingamode = true;
		m_loadCompleatCB = cb;

		if (m_npcTexturePathQue.Count == 0)
		{
			m_loadCompleatCB();
			return;
		}

		string filePath = m_npcTexturePathQue.Dequeue();
		string fileName = BaseFileSystemUtil.GetFileName(filePath);
		string packagePath = BundleLoadSystem.bundleRoot + "Char/" + fileName + "_t.bin";

		StartCoroutine(_LoadChar(packagePath, filePath, OnNpcPackTextureLoaded));
	}

	/// <summary>
	/// Looks up the material path by index in the NPC's pack info, then the loaded material by that
	/// path; the NPC's materials must already be loaded and matIndex must be within the pack's
	/// material list.
	/// </summary>
	public Material GetNpcMaterialByName(string npcName, int matIndex)
	{
		if (m_npcPackInfoLoader.m_npcPackInfoDict.ContainsKey(npcName) == false)
		{
			DebugUtil.Error("MakeNpcResourceList: error key  = " + npcName);
			return null;
		}

		NpcPackInfo curPack = m_npcPackInfoLoader.m_npcPackInfoDict[npcName];
		string matPath = curPack.m_materialList[matIndex];

		return m_npcMaterials[matPath];
	}

	/// <summary>
	/// Uses only the pack's first FBX. The model is instantiated to reach its SkinnedMeshRenderers,
	/// the mesh at rendererIndex is read as sharedMesh, and the temporary instance is destroyed;
	/// the mesh belongs to the loaded asset, not to the instance.
	/// </summary>
	public Mesh GetNpcMeshByName(string npcName, int rendererIndex)
	{
		if (m_npcPackInfoLoader.m_npcPackInfoDict.ContainsKey(npcName) == false)
		{
			DebugUtil.Error("MakeNpcResourceList: error key  = " + npcName);
			return null;
		}

		NpcPackInfo curPack = m_npcPackInfoLoader.m_npcPackInfoDict[npcName];
		string fbxPath = curPack.m_fbxList[0];

		GameObject newObj = Instantiate(m_npcFbxs[fbxPath]) as GameObject;
		SkinnedMeshRenderer[] renderers = newObj.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		if (rendererIndex >= renderers.Length)
		{
			DebugUtil.Error("MakeNpcResourceList: error Length  = " + renderers.Length + ", index = "+rendererIndex);
			return null;
		}

		SkinnedMeshRenderer curRender = renderers[rendererIndex];
		
		Mesh targetMesh = curRender.sharedMesh;

		Destroy(newObj);

		return targetMesh;
	}

	/// <summary>
	/// Returns null with a warning when the path was not loaded by LoadBackGroundData.
	/// </summary>
	public AudioClip GetAudio(string path)
	{
		if (m_loadedAudios.ContainsKey(path) == true)
			return m_loadedAudios[path];
		DebugUtil.Warning("SceneDataLoader:GetAudio can't find Audio path = " + path);
		return null;
	}

	int m_curChapterNum = 0;
	string m_curLoadNpc;

	LoadSceneDataEndCB m_loadCompleatCB = null;

	[SerializeField]
	NpcPackInfoLoader m_npcPackInfoLoader = null;

	[SerializeField]
	ChapterDataListLoader m_chapterDataListLoader = null;

	[SerializeField]
	SceneInfomationLoader m_sceneInfoLoader = null;

	[SerializeField]
	SceneItemResourceLoader m_sceneItemLoader;

	/// <summary>
	/// Scene packages keyed by package index, filled by _LoadData and unloaded in SceneLeave.
	/// </summary>
	[SerializeField]
	Dictionary<int, AssetBundle> m_sceneDataDict = new Dictionary<int, AssetBundle>();			//맵 이미지 리소스가 들어간다.

	//맵 리소스 dictionary
	[SerializeField]
	List<Texture> m_loadedTextures = new List<Texture>();		//로드한 텍스쳐 파일
	
	[SerializeField]
	List<Material> m_loadedMaterials = new List<Material>();	//로드한 머테리얼 파일

	[SerializeField]
	List<GameObject> m_loadedModels = new List<GameObject>();	//로드한 Object 파일
	
	[SerializeField]
	Dictionary<string, AudioClip> m_loadedAudios = new Dictionary<string, AudioClip>();		//로드한 오디오 파일

	/// <summary>
	/// Pending NPC paths for each download stage, filled without duplicates and drained by the
	/// chain's callbacks.
	/// </summary>
	Queue<string> m_npcTexturePathQue = new Queue<string>();
	Queue<string> m_npcMaterialPathQue = new Queue<string>();
	Queue<string> m_npcFbxPathQue = new Queue<string>();
	Queue<string> m_npcPrefabPathQue = new Queue<string>();

	[SerializeField]
	List<AssetBundle> m_loadedNpcAssetBundles = new List<AssetBundle>();	//로드한 npc 파일
	[SerializeField]
	Dictionary<string, Texture> m_npcTextures = new Dictionary<string, Texture>();		// string에 Path나 Name을 넣는다.
	[SerializeField]
	Dictionary<string, Material> m_npcMaterials = new Dictionary<string, Material>();
	[SerializeField]
	List<Material> m_npcMaterialLists = new List<Material>();		//로드한 npc material
	[SerializeField]
	Dictionary<string, GameObject> m_npcFbxs = new Dictionary<string, GameObject>();
	[SerializeField]
	Dictionary<string, GameObject> m_npcPrefabs = new Dictionary<string, GameObject>();

}
