/// <summary>
/// Loads one chapter's scene items from an asset bundle and keeps them by name for lookup. LoadData
/// picks a name list and a bundle file by whether the chapter number is zero. LoadDataInfo sorts
/// the list's lines into six name lists, and the _LoadItemData coroutine downloads the bundle and
/// hands it to OnItemDataLoadEnd, which fills one dictionary per kind and then calls the stored
/// callback. Contains, LoadResource, GetMaterial and GetFbx read those dictionaries afterwards.
/// SceneLeave must run between loads, because the lists and dictionaries keep their entries and
/// Dictionary.Add throws on a key already present.
/// </summary>
public class SceneItemResourceLoader : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Chapter 0 uses index 0 (m_textAsset[0] and bundle si04); every other value, negative ones
	/// included, uses index 1 (si05). The name lists are filled before the download starts, so they
	/// are ready when OnItemDataLoadEnd walks them.
	/// </summary>
	public void LoadData(int curChapterNum, SceneItemResourceLoader.LoadDataEndCB cb)
	{
		this.m_loadCompleatCB = cb;
		int sceneIndex = 0;
		if (curChapterNum != 0)
		{
			sceneIndex = 1;
		}
		this.LoadDataInfo(sceneIndex);
		// The order here must match m_textAsset, since both are read with the same sceneIndex.
		string[] array = new string[]
		{
			"si04",
			"si05"
		};
		string packagePath = BundleLoadSystem.bundleRoot + array[sceneIndex] + ".bin";
		base.StartCoroutine(this._LoadItemData(packagePath));
	}

	protected void LoadDataInfo(int sceneIndex)
	{
		UnityEngine.TextAsset textAsset = this.m_textAsset[sceneIndex];
		string separator = "\r\n";
		// Splitting on the character array cuts at each '\r' and each '\n' on its own, so every
		// CRLF leaves an empty string between them, which the IsNullOrEmpty check below skips.
		string[] array = textAsset.text.Split(separator.ToCharArray());
		// Lines that come before the first header stay in READY and are dropped by the second
		// switch.
		SCENE_BUNDLE_INFO_PHASE phase = SCENE_BUNDLE_INFO_PHASE.READY;
		foreach (string text in array)
		{
			if (string.IsNullOrEmpty(text))
			{
				continue;
			}
			// A header must match exactly, spelling included, and is not trimmed; "//prefabs"
			// selects CHARS. Its continue moves to the next line, so header lines are never stored
			// as names.
			switch (text)
			{
			case "//textures":
				phase = SCENE_BUNDLE_INFO_PHASE.TEXTURES;
				continue;
			case "//matrials":
				phase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;
				continue;
			case "//models":
				phase = SCENE_BUNDLE_INFO_PHASE.MODELS;
				continue;
			case "//prefabs":
				phase = SCENE_BUNDLE_INFO_PHASE.CHARS;
				continue;
			case "//sound":
				phase = SCENE_BUNDLE_INFO_PHASE.SOUND;
				continue;
			case "//text":
				phase = SCENE_BUNDLE_INFO_PHASE.XML;
				continue;
			}
			// The Contains checks drop repeated names, so each name is added to a dictionary only
			// once per load.
			switch (phase)
			{
			case SCENE_BUNDLE_INFO_PHASE.TEXTURES:
				if (!this.m_texNames.Contains(text))
				{
					this.m_texNames.Add(text);
				}
				break;
			case SCENE_BUNDLE_INFO_PHASE.MATRIALS:
				if (!this.m_matNames.Contains(text))
				{
					this.m_matNames.Add(text);
				}
				break;
			case SCENE_BUNDLE_INFO_PHASE.MODELS:
				if (!this.m_fbxNames.Contains(text))
				{
					this.m_fbxNames.Add(text);
				}
				break;
			case SCENE_BUNDLE_INFO_PHASE.CHARS:
				if (!this.m_prefabNames.Contains(text))
				{
					this.m_prefabNames.Add(text);
				}
				break;
			case SCENE_BUNDLE_INFO_PHASE.SOUND:
				if (!this.m_soundNames.Contains(text))
				{
					this.m_soundNames.Add(text);
				}
				break;
			case SCENE_BUNDLE_INFO_PHASE.XML:
				if (!this.m_xmlNames.Contains(text))
				{
					this.m_xmlNames.Add(text);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Polls once per frame until the download leaves the Loading state. On error it logs and
	/// fires m_loadCompleatCB with the tables left empty.
	/// </summary>
	private System.Collections.IEnumerator _LoadItemData(string packagePath)
	{
		DebugUtil.Log("packagePath = " + packagePath, false);
		WWWLoadHandle downLoader = WWWLoader.Instance.Load(packagePath);
		// If the handle has already left Loading at the first check, the coroutine goes on without
		// yielding.
		while (downLoader.state == WWWDownloadState.Loading)
		{
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		if (downLoader.error != null)
		{
			DebugUtil.Log(downLoader.error, false);
			this.m_loadCompleatCB();
		}
		else
		{
			// The bundle is kept so that OnItemDataLoadEnd can load from it and SceneLeave can
			// unload it.
			this.m_bundle = downLoader.www.assetBundle;
			this.OnItemDataLoadEnd();
		}
		yield break;
	}

	/// <summary>
	/// Loads every listed name from m_bundle with the type of its list. A null result is logged but
	/// still added, so Contains reports true for that name and LoadResource returns null for it.
	/// </summary>
	private void OnItemDataLoadEnd()
	{
		foreach (string texName in this.m_texNames)
		{
			UnityEngine.Texture texture = this.m_bundle.Load(texName, typeof(UnityEngine.Texture)) as UnityEngine.Texture;
			if (texture == null)
			{
				UnityEngine.Debug.LogError("texture = null, path = " + texName);
			}
			this.m_textures.Add(texName, texture);
		}
		foreach (string matName in this.m_matNames)
		{
			UnityEngine.Material material = this.m_bundle.Load(matName, typeof(UnityEngine.Material)) as UnityEngine.Material;
			if (material == null)
			{
				UnityEngine.Debug.LogError("material = null, path = " + matName);
			}
			else
			{
				// The shader is looked up again by name with Shader.Find. An empty name falls back
				// to the fixed shader name given here.
				string text = material.shader.name;
				if (string.IsNullOrEmpty(text))
				{
					text = "AMO/Character/D-Light Specular";
				}
				material.shader = UnityEngine.Shader.Find(text);
			}
			this.m_materials.Add(matName, material);
		}
		foreach (string fbxName in this.m_fbxNames)
		{
			UnityEngine.GameObject fbx = this.m_bundle.Load(fbxName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
			if (fbx == null)
			{
				UnityEngine.Debug.LogError("fbx = null, path = " + fbxName);
			}
			this.m_fbxs.Add(fbxName, fbx);
		}
		foreach (string prefabName in this.m_prefabNames)
		{
			UnityEngine.GameObject prefab = this.m_bundle.Load(prefabName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
			if (prefab == null)
			{
				UnityEngine.Debug.LogError("prefab = null, path = " + prefabName);
			}
			this.m_prefabs.Add(prefabName, prefab);
		}
		foreach (string soundName in this.m_soundNames)
		{
			UnityEngine.AudioClip audioClip = this.m_bundle.Load(soundName, typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip;
			if (audioClip == null)
			{
				UnityEngine.Debug.LogError("clip = null, path = " + soundName);
			}
			this.m_sounds.Add(soundName, audioClip);
		}
		foreach (string xmlName in this.m_xmlNames)
		{
			UnityEngine.TextAsset textAsset = this.m_bundle.Load(xmlName, typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;
			if (textAsset == null)
			{
				UnityEngine.Debug.LogError("xml = null, path = " + xmlName);
			}
			this.m_xmls.Add(xmlName, textAsset);
		}
		this.m_loadCompleatCB();
	}

	/// <summary>
	/// Each phase maps to one dictionary; READY, or any other value, returns false.
	/// </summary>
	public bool Contains(SCENE_BUNDLE_INFO_PHASE phase, string path)
	{
		if (phase == SCENE_BUNDLE_INFO_PHASE.TEXTURES)
		{
			return this.m_textures.ContainsKey(path);
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.XML)
		{
			return this.m_xmls.ContainsKey(path);
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.CHARS)
		{
			return this.m_prefabs.ContainsKey(path);
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.SOUND)
		{
			return this.m_sounds.ContainsKey(path);
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.MATRIALS)
		{
			return this.m_materials.ContainsKey(path);
		}
		if (phase != SCENE_BUNDLE_INFO_PHASE.MODELS)
		{
			return false;
		}
		return this.m_fbxs.ContainsKey(path);
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for a name that was never loaded, so
	/// callers should check Contains first; READY returns null.
	/// </summary>
	public UnityEngine.Object LoadResource(SCENE_BUNDLE_INFO_PHASE phase, string path)
	{
		if (phase == SCENE_BUNDLE_INFO_PHASE.TEXTURES)
		{
			return this.m_textures[path];
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.XML)
		{
			return this.m_xmls[path];
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.CHARS)
		{
			return this.m_prefabs[path];
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.SOUND)
		{
			return this.m_sounds[path];
		}
		if (phase == SCENE_BUNDLE_INFO_PHASE.MATRIALS)
		{
			return this.m_materials[path];
		}
		if (phase != SCENE_BUNDLE_INFO_PHASE.MODELS)
		{
			return null;
		}
		return this.m_fbxs[path];
	}

	/// <summary>
	/// Unload(false) releases the bundle but leaves objects already loaded from it alive.
	/// </summary>
	public void SceneLeave()
	{
		this.m_texNames.Clear();
		this.m_matNames.Clear();
		this.m_fbxNames.Clear();
		this.m_prefabNames.Clear();
		this.m_soundNames.Clear();
		this.m_xmlNames.Clear();
		this.m_textures.Clear();
		this.m_materials.Clear();
		this.m_fbxs.Clear();
		this.m_prefabs.Clear();
		this.m_sounds.Clear();
		this.m_xmls.Clear();
		if (this.m_bundle != null)
		{
			this.m_bundle.Unload(false);
			this.m_bundle = null;
		}
	}

	/// <summary>
	/// A miss is logged as an error here, while GetFbx logs only a warning; both return null.
	/// </summary>
	public UnityEngine.Material GetMaterial(string path)
	{
		if (this.m_materials.ContainsKey(path))
		{
			return this.m_materials[path];
		}
		DebugUtil.Error("SceneItemResourceLoader:GetMaterial can't find Material path = " + path, false);
		return null;
	}

	public UnityEngine.GameObject GetFbx(string path)
	{
		if (this.m_fbxs.ContainsKey(path))
		{
			return this.m_fbxs[path];
		}
		DebugUtil.Warning("SceneItemResourceLoader:GetFbx can't find path = " + path, false);
		return null;
	}

	/// <summary>
	/// Filled by LoadDataInfo and read by OnItemDataLoadEnd. Only SceneLeave clears these lists, so
	/// without it names from an earlier load stay in them.
	/// </summary>
	public System.Collections.Generic.List<string> m_texNames = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> m_matNames = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> m_fbxNames = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> m_prefabNames = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> m_soundNames = new System.Collections.Generic.List<string>();

	public System.Collections.Generic.List<string> m_xmlNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private UnityEngine.AssetBundle m_bundle;

	private SceneItemResourceLoader.LoadDataEndCB m_loadCompleatCB;

	/// <summary>
	/// Needs at least two entries: index 0 for chapter 0 and index 1 for every other chapter.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.TextAsset[] m_textAsset;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.Texture> m_textures = new System.Collections.Generic.Dictionary<string, UnityEngine.Texture>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.Material> m_materials = new System.Collections.Generic.Dictionary<string, UnityEngine.Material>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> m_fbxs = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> m_prefabs = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.AudioClip> m_sounds = new System.Collections.Generic.Dictionary<string, UnityEngine.AudioClip>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.TextAsset> m_xmls = new System.Collections.Generic.Dictionary<string, UnityEngine.TextAsset>();

	/// <summary>
	/// Takes no arguments and runs both after a successful load and after a download error, so the
	/// caller cannot tell the two apart.
	/// </summary>
	public delegate void LoadDataEndCB();
}
