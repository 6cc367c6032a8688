/// <summary>
/// Loads the shared bundle once and keeps its textures, materials, models and sounds by name.
/// LoadShareData reads the name list and starts the _LoadShareData coroutine, which passes the
/// downloaded bundle to OnLoadShareDataEnd. That method fills the dictionaries, sets
/// m_shareDataLoad and calls the stored callback. Later calls return at once through that flag
/// until Clear resets it. If the download fails, the callback never runs and the flag stays false.
/// </summary>
public class ShareDataBundleLoader : UnityEngine.MonoBehaviour
{
	public bool shareDataLoad
	{
		get
		{
			return this.m_shareDataLoad;
		}
	}

	public void LoadShareData(ShareDataBundleLoader.ShareDataLoadCompleatCB cb)
	{
		// Once loaded, the callback runs at once. A second call made while the first load is still
		// running is not caught here: it replaces the callback and reads the names again.
		if (this.shareDataLoad)
		{
			cb();
			return;
		}
		this.m_loadCompleatCB = cb;
		this.LoadShareDataInfo();
		string packagePath = BundleLoadSystem.bundleRoot + "ShareData.bin";
		base.StartCoroutine(this._LoadShareData(packagePath, new ShareDataBundleLoader.LoadShareDataCB(this.OnLoadShareDataEnd)));
	}

	/// <summary>
	/// The lists are cleared first so that reading the names again does not stack them. Repeats are
	/// not dropped here, so a name listed twice makes Dictionary.Add throw in OnLoadShareDataEnd.
	/// Lines under "//prefabs" switch to CHARS, which has no case below, so they are dropped.
	/// </summary>
	private void LoadShareDataInfo()
	{
		this.m_texNames.Clear();
		this.m_matNames.Clear();
		this.m_fbxNames.Clear();
		this.m_soundNames.Clear();
		this.m_textNames.Clear();
		string separator = "\r\n";
		string[] array = this.m_textAsset.text.Split(separator.ToCharArray());
		SCENE_BUNDLE_INFO_PHASE phase = SCENE_BUNDLE_INFO_PHASE.READY;
		foreach (string text in array)
		{
			if (string.IsNullOrEmpty(text))
			{
				continue;
			}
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
			switch (phase)
			{
			case SCENE_BUNDLE_INFO_PHASE.TEXTURES:
				this.m_texNames.Add(text);
				break;
			case SCENE_BUNDLE_INFO_PHASE.MATRIALS:
				this.m_matNames.Add(text);
				break;
			case SCENE_BUNDLE_INFO_PHASE.MODELS:
				this.m_fbxNames.Add(text);
				break;
			case SCENE_BUNDLE_INFO_PHASE.SOUND:
				this.m_soundNames.Add(text);
				break;
			case SCENE_BUNDLE_INFO_PHASE.XML:
				this.m_textNames.Add(text);
				break;
			}
		}
	}

	/// <summary>
	/// The bundle is stored first so ClearResource and OnDestroy can unload it. Unlike the scene
	/// item loader, names that fail to load are logged and left out, so later lookups miss them.
	/// </summary>
	private void OnLoadShareDataEnd(UnityEngine.AssetBundle bundle)
	{
		this.m_shareDataBundle = bundle;
		UnityEngine.Texture texture = null;
		foreach (string texName in this.m_texNames)
		{
			texture = (bundle.Load(texName, typeof(UnityEngine.Texture)) as UnityEngine.Texture);
			if (texture == null)
			{
				DebugUtil.Error("OnLoadShareDataEnd:Texture error path = " + texName, false);
			}
			else
			{
				this.m_shareTextures.Add(texName, texture);
			}
		}
		UnityEngine.Material mat = null;
		foreach (string matName in this.m_matNames)
		{
			mat = (bundle.Load(matName, typeof(UnityEngine.Material)) as UnityEngine.Material);
			if (mat == null)
			{
				DebugUtil.Error("OnLoadShareDataEnd:Material error path = " + matName, false);
			}
			else
			{
				// Each material's shader is looked up again by its own name with Shader.Find.
				mat.shader = UnityEngine.Shader.Find(mat.shader.name);
				this.m_shareMaterials.Add(matName, mat);
			}
		}
		UnityEngine.GameObject gameObject = null;
		foreach (string fbxName in this.m_fbxNames)
		{
			gameObject = (bundle.Load(fbxName, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject);
			if (gameObject == null)
			{
				DebugUtil.Error("OnLoadShareDataEnd:GameObject error path = " + fbxName, false);
			}
			else
			{
				this.m_shareFbxs.Add(fbxName, gameObject);
			}
		}
		UnityEngine.AudioClip audioClip = null;
		foreach (string soundName in this.m_soundNames)
		{
			audioClip = (bundle.Load(soundName, typeof(UnityEngine.AudioClip)) as UnityEngine.AudioClip);
			if (audioClip == null)
			{
				DebugUtil.Error("OnLoadShareDataEnd:AudioClip error path = " + soundName, false);
			}
			else
			{
				this.m_shareSounds.Add(soundName, audioClip);
			}
		}
		// The flag is set before the callback runs, so a LoadShareData call made from inside the
		// callback calls back at once.
		this.m_shareDataLoad = true;
		this.m_loadCompleatCB();
	}

	private System.Collections.IEnumerator _LoadShareData(string packagePath, ShareDataBundleLoader.LoadShareDataCB cb)
	{
		DebugUtil.Log("packagePath = " + packagePath, false);
		WWWLoadHandle downLoader = WWWLoader.Instance.Load(packagePath);
		while (downLoader.state == WWWDownloadState.Loading)
		{
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		if (downLoader.error != null)
		{
			DebugUtil.Log(downLoader.error, false);
		}
		else if (cb != null)
		{
			cb(downLoader.www.assetBundle);
		}
		yield break;
	}

	/// <summary>
	/// Unity calls this when the component is destroyed. Unload(false) leaves assets already loaded
	/// from the bundle alive.
	/// </summary>
	private void OnDestroy()
	{
		this.m_shareTextures.Clear();
		this.m_shareMaterials.Clear();
		this.m_shareFbxs.Clear();
		if (this.m_shareDataBundle != null)
		{
			this.m_shareDataBundle.Unload(false);
		}
	}

	public UnityEngine.Material GetMaterial(string path)
	{
		if (this.m_shareMaterials.ContainsKey(path))
		{
			return this.m_shareMaterials[path];
		}
		DebugUtil.Error("ShareDataBundleLoader:GetMaterial can't find Material path = " + path, false);
		return null;
	}

	/// <summary>
	/// Returns null, after logging an error, when this fixed path was not in the name list or
	/// failed to load.
	/// </summary>
	public UnityEngine.Material GetShadowMaterial()
	{
		return this.GetMaterial("Assets/Resources/Data/Common/etc/Materials/Common/SimpleShadowMat.mat");
	}

	public UnityEngine.GameObject GetFbx(string path)
	{
		if (this.m_shareFbxs.ContainsKey(path))
		{
			return this.m_shareFbxs[path];
		}
		DebugUtil.Warning("ShareDataBundleLoader:GetFbx can't find path = " + path, false);
		return null;
	}

	public UnityEngine.AudioClip GetAudio(string path)
	{
		if (this.m_shareSounds.ContainsKey(path))
		{
			return this.m_shareSounds[path];
		}
		DebugUtil.Warning("ShareDataBundleLoader:GetAudio can't find Audio path = " + path, false);
		return null;
	}

	/// <summary>
	/// The public entry point for ClearResource.
	/// </summary>
	public void Clear()
	{
		this.ClearResource();
	}

	/// <summary>
	/// Resets m_shareDataLoad and the name lists too, so the next LoadShareData loads the bundle again.
	/// </summary>
	private void ClearResource()
	{
		this.m_shareDataLoad = false;
		this.m_texNames.Clear();
		this.m_matNames.Clear();
		this.m_fbxNames.Clear();
		this.m_soundNames.Clear();
		this.m_textNames.Clear();
		this.m_shareTextures.Clear();
		this.m_shareMaterials.Clear();
		this.m_shareFbxs.Clear();
		this.m_shareSounds.Clear();
		this.m_shareTexts.Clear();
		if (this.m_shareDataBundle != null)
		{
			this.m_shareDataBundle.Unload(false);
		}
		this.m_shareDataBundle = null;
	}

	/// <summary>
	/// Set by OnLoadShareDataEnd and set to null by ClearResource.
	/// </summary>
	public UnityEngine.AssetBundle m_shareDataBundle;

	private ShareDataBundleLoader.ShareDataLoadCompleatCB m_loadCompleatCB;

	/// <summary>
	/// Set to true only at the end of OnLoadShareDataEnd; ClearResource sets it to false again.
	/// </summary>
	private bool m_shareDataLoad;

	/// <summary>
	/// The name list file, read with the same header format as the scene item list.
	/// </summary>
	[UnityEngine.SerializeField]
	private UnityEngine.TextAsset m_textAsset;

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> m_texNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> m_matNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> m_fbxNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> m_soundNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.List<string> m_textNames = new System.Collections.Generic.List<string>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.Texture> m_shareTextures = new System.Collections.Generic.Dictionary<string, UnityEngine.Texture>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.Material> m_shareMaterials = new System.Collections.Generic.Dictionary<string, UnityEngine.Material>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> m_shareFbxs = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.AudioClip> m_shareSounds = new System.Collections.Generic.Dictionary<string, UnityEngine.AudioClip>();

	[UnityEngine.SerializeField]
	private System.Collections.Generic.Dictionary<string, UnityEngine.TextAsset> m_shareTexts = new System.Collections.Generic.Dictionary<string, UnityEngine.TextAsset>();

	public delegate void ShareDataLoadCompleatCB();

	/// <summary>
	/// Used only to pass the downloaded bundle from _LoadShareData to OnLoadShareDataEnd.
	/// </summary>
	private delegate void LoadShareDataCB(UnityEngine.AssetBundle bundle);
}
