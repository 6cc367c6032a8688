/*
 * Loads a chapter's scene from asset bundles in package mode. LoadScene asks BundleLoadSystem for
 * the chapter package, and its callback reads the scene's resource list. The callback loads every
 * listed texture, material, model and character prefab into lists and adds inspector-configured
 * extras. It then downloads the chapter's .bin bundle in a coroutine and loads the level. Loaded
 * objects stay referenced until SceneLeave, and other components fetch them by name through
 * GetLoadedMaterial and GetLoadedMesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One extra resource: its kind decides which loaded list receives it, and its path goes to
/// FileSystemUtil.Load.
/// </summary>
[System.Serializable]
public class BundleAdditionalResourceInfo
{
	public SCENE_BUNDLE_INFO_PHASE m_readType = SCENE_BUNDLE_INFO_PHASE.READY;
	public string m_path = null;
}

[System.Serializable]
public class BundleAdditionalResource
{
	/// <summary>
	/// Extras apply only when this matches the scene name being loaded.
	/// </summary>
	public string m_sceneName = null;
	public BundleAdditionalResourceInfo[] m_info = null;
}

public class BundleSceneManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by chapter index to build the bundle file name, so index 0 gives "com" and 3 gives
	/// "c3"; an index above 5 throws.
	/// </summary>
	private string[]			m_packageBasicNames = {"com", "c1", "c2", "c3", "c4", "c5"};

	[SerializeField]
	private int					m_chapterIndex = 0;
	[SerializeField]
	private AssetBundle			m_sceneBundle = null;

	[SerializeField]
	private string				m_sceneName = null;
	/// <summary>
	/// The four name lists hold names only between parsing a scene list and SceneLoadEnd.
	/// </summary>
	[SerializeField]
	private List<string>		m_texNames = new List<string>();
	[SerializeField]
	private List<string>		m_matNames = new List<string>();
	[SerializeField]
	private List<string>		m_fbxNames = new List<string>();
	[SerializeField]
	private List<string>		m_charNames = new List<string>();
	/// <summary>
	/// Loaded objects, appended on each load and kept until SceneLeave clears them; entries can be
	/// null when a load failed.
	/// </summary>
	[SerializeField]
	private List<Texture>		m_textures = new List<Texture>();
	[SerializeField]
	private List<Material>		m_materials = new List<Material>();
	[SerializeField]
	private List<GameObject>	m_models = new List<GameObject>();
	[SerializeField]
	private List<GameObject>	m_charPfs = new List<GameObject>();
	[SerializeField]
	private BundleAdditionalResource[] m_AdditionalResource = null;

	private bool				m_levelLoading = false;
	private float				m_loadProgress = 0f;
	/// <summary>
	/// Bundle file name shown by OnGUI.
	/// </summary>
	private string				m_loadFile = string.Empty;

	// ==============================================
	//
	// properties
	//
	// ==============================================

	private static string		bundleRoot
	{
		get
		{
			// Editor runs read bundles from an AssetBundles folder beside the project, and devices
			// read them from persistent data; both append BundleDefine.Version.
			if (Application.isEditor == true)
			{
                return Application.dataPath + "/../AssetBundles/" + BundleDefine.Version + "Android/";
			}
			else
			{
				return Application.persistentDataPath + "/Animus.app/b01/" + BundleDefine.Version;
			}
		}
	}

	private static string dataFullPath {
		get {
			return Application.dataPath + "/Resources/Data/";
		}
	}

	public bool levelLoading
	{
		get { return m_levelLoading; }
	}

	void Start()
	{
	}

	void Update()
	{
	}

	// ==============================================
	// public
	// ==============================================

	public void LoadScene(int chapterID, string sceneName)
	{
        // Chapter IDs 1 and 2 are exchanged before anything uses them, while other IDs pass
        // through unchanged. For example, LoadScene(1, ...) requests package index 2 and later
        // downloads the file ending in "c2.bin".
        if (chapterID == 1)
        {
            chapterID = 2;
        }
        else if (chapterID == 2)
        {
            chapterID = 1;
        }

		DebugUtil.Log("bundle LoadScene starteD chapterID = " + chapterID + ", sceneName = " + sceneName);
		m_levelLoading = true;
		m_chapterIndex = chapterID;
		m_sceneName = sceneName;
		// LoadChapterDataCB continues the load once the package is ready.
		SystemManager.Instance.bundleLoadSystem.StartLoadChapterPackage(m_chapterIndex, m_sceneName, LoadChapterDataCB);
	}

	// ==============================================
	// private
	// ==============================================

	private void	LoadSceneInfo(string sceneName)
	{
		string str = string.Empty;
		if (m_chapterIndex == 0) {
			str = "Common/";
		} else {
			str = "Chapter" + m_chapterIndex + "/";
		}

		// For chapter 2 and a scene "Town" this reads Resources/Data/Chapter2/Town/Town.txt from
		// disk; chapter 0 uses the Common folder.
		string infoPath = dataFullPath + str + sceneName + "/" + sceneName + ".txt";

		System.IO.StreamReader str1 = System.IO.File.OpenText(infoPath);
		string work;
		SCENE_BUNDLE_INFO_PHASE	phase = SCENE_BUNDLE_INFO_PHASE.READY;
		while(str1.EndOfStream == false)
		{
			work = str1.ReadLine();
			if (string.IsNullOrEmpty(work))
			{
				continue;
			}

			switch (work)
			{
				case "//textures" :
					phase = SCENE_BUNDLE_INFO_PHASE.TEXTURES;
					break;
				
				case "//matrials" :
					phase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;
					break;
				
				case "//models" :
					phase = SCENE_BUNDLE_INFO_PHASE.MODELS;
					break;

				case "//char prefabs" :
					phase = SCENE_BUNDLE_INFO_PHASE.CHARS;
					break;

				default :
					switch(phase)
					{
						case SCENE_BUNDLE_INFO_PHASE.TEXTURES :
							m_texNames.Add(work);
							break;
						
						case SCENE_BUNDLE_INFO_PHASE.MATRIALS :
							m_matNames.Add(work);
							break;
						
						case SCENE_BUNDLE_INFO_PHASE.MODELS :
							m_fbxNames.Add(work);
							break;

						case SCENE_BUNDLE_INFO_PHASE.CHARS :
							m_charNames.Add(work);
							break;
					}
					break;
			}
		}
		
		str1.Close();
	}

	private void LoadSceneInfoFromPack(string sceneName)
	{
        string str = string.Empty;
        if (m_chapterIndex == 0)
        {
            str = "Common/";
            // These two scenes under chapter 0 have no resource list, so all name lists stay empty
            // and nothing is loaded for them.
            if (sceneName == "00_Intro" || sceneName == "01_LogoAndLogin")
            {
                return;
            }
        }
        else
        {
            str = "Chapter" + m_chapterIndex + "/";
        }
        string infoPath = "Assets/Resources/Xml/Text/Sceneinfo/" + sceneName + ".txt";
        // The list is read from the Resources folder. A null result is logged and all name
        // lists stay empty.
        TextAsset txtasset = Resources.Load("Xml/Text/Sceneinfo/" + sceneName, typeof(TextAsset)) as TextAsset;
        if (txtasset == null)
        {
            DebugUtil.Error("LoadSceneInfoFromPack failed path = " + infoPath);
            return;
        }
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(txtasset.bytes);
        System.IO.StreamReader str1 = new System.IO.StreamReader(memoryStream);
        string work;
        SCENE_BUNDLE_INFO_PHASE phase = SCENE_BUNDLE_INFO_PHASE.READY;
        while (str1.EndOfStream == false)
        {
            work = str1.ReadLine();
            if (string.IsNullOrEmpty(work))
            {
                continue;
            }

            // A line equal to a header switches which list receives the following lines, and any
            // other non-empty line is added as a name to the current list. Lines before the first
            // header are dropped because the phase is still READY. Headers must match exactly,
            // including the spelling "//matrials".
            switch (work)
            {
                case "//textures":
                    phase = SCENE_BUNDLE_INFO_PHASE.TEXTURES;
                    break;

                case "//matrials":
                    phase = SCENE_BUNDLE_INFO_PHASE.MATRIALS;
                    break;

                case "//models":
                    phase = SCENE_BUNDLE_INFO_PHASE.MODELS;
                    break;

                case "//char prefabs":
                    phase = SCENE_BUNDLE_INFO_PHASE.CHARS;
                    break;

                default:
                    switch (phase)
                    {
                        case SCENE_BUNDLE_INFO_PHASE.TEXTURES:
                            m_texNames.Add(work);
                            break;

                        case SCENE_BUNDLE_INFO_PHASE.MATRIALS:
                            m_matNames.Add(work);
                            break;

                        case SCENE_BUNDLE_INFO_PHASE.MODELS:
                            m_fbxNames.Add(work);
                            break;

                        case SCENE_BUNDLE_INFO_PHASE.CHARS:
                            m_charNames.Add(work);
                            break;
                    }
                    break;
            }
        }

        str1.Close();
    }

    private string	GetPackageBasic(int packageBasicID)
	{
		// For example, chapter 2 gives bundleRoot + "c2"; the caller appends ".bin".
		return bundleRoot + m_packageBasicNames[packageBasicID];
	}

    private IEnumerator	_LoadScene(string packagePath)
    {
		DebugUtil.Log("packagePath = " + packagePath);

		// Takes the text after the last slash as the display name; with no slash, LastIndexOf
		// gives -1 and the whole path is used.
		int index = packagePath.LastIndexOf("/") + 1;
		m_loadFile = packagePath.Substring(index, packagePath.Length - index);
		m_loadProgress = 0;

		WWWLoadHandle loadHandle = WWWLoader.Instance.Load(packagePath);

		while (loadHandle.state == WWWDownloadState.DOWNLOADING) {
			// Stored progress only moves in steps larger than 0.01, so the debug label updates
			// about once per percent.
			if (loadHandle.www.progress > m_loadProgress + 0.01f) {
				m_loadProgress = loadHandle.www.progress;
			}
			yield return new WaitForEndOfFrame();
		}
		// Set to 1 when downloading stops, whether or not it failed.
		m_loadProgress = 1;

		// On error no level is loaded, so OnLevelWasLoaded does not run and levelLoading stays
		// true.
		if (loadHandle.error != null) {
			DebugUtil.Log(loadHandle.error);
		} else {
			// The bundle reference is kept so SceneLeave or OnApplicationQuit can unload it later.
			m_sceneBundle = loadHandle.www.assetBundle;

			DebugUtil.Log("package Load OK");

			Application.LoadLevel(m_sceneName);
		}
	}

	/// <summary>
	/// Runs once the chapter package is ready: it parses the list, loads each named object in list
	/// order, appends extras and clears the name lists. Only then does it start downloading the
	/// scene bundle. Objects are appended to lists that still hold any earlier load until
	/// SceneLeave runs.
	/// </summary>
	private void LoadChapterDataCB(WWW d)
	{
		DebugUtil.Log("Chapter Data Load Compleat");
        LoadSceneInfoFromPack(m_sceneName);

		BundleLoadSystem loadSys = SystemManager.Instance.bundleLoadSystem;

		foreach(string texName in m_texNames)
		{
			m_textures.Add(loadSys.LoadResource<Texture>(SCENE_BUNDLE_INFO_PHASE.TEXTURES, texName) as Texture);
		}

		Material	mat = null;
		foreach(string matName in m_matNames)
		{
			mat = loadSys.LoadResource<Material>(SCENE_BUNDLE_INFO_PHASE.MATRIALS, matName) as Material;
            try
            {
                // Replaces the material's shader with the one Shader.Find returns for the same
                // name. A null material throws here; the error is logged and the null entry is
                // still added.
                mat.shader = Shader.Find(mat.shader.name);
            }
            catch
            {
                DebugUtil.Error("mat = " + mat + ", path = " + matName);
            }

            m_materials.Add(mat);
		}

		GameObject	fbx = null;
		foreach(string fbxName in m_fbxNames)
		{
			fbx = loadSys.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.MODELS, fbxName) as GameObject;
			if (fbx == null)
			{
				DebugUtil.Error("BundleSceneManager:LoadChapterDataCB fbx load failed path = " + fbxName);
			}
			// Failed models are added as null too, keeping one entry per listed name.
			m_models.Add(fbx);
		}

		GameObject charPf = null;
		foreach(string charName in m_charNames)
		{
			charPf = loadSys.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, charName) as GameObject;
			m_charPfs.Add(charPf);
		}

		// Extras go after the listed resources, so a name lookup that takes the first match finds
		// a listed object first.
		LoadAdditionalResource();

		// The name lists must be cleared here, because the next parse appends to them and would
		// otherwise reload the old names.
		SceneLoadEnd();

    	StartCoroutine(_LoadScene(GetPackageBasic(m_chapterIndex) + ".bin"));
	}

	private void	SceneLoadEnd()
	{
		m_texNames.Clear();
		m_matNames.Clear();
		m_fbxNames.Clear();
		m_charNames.Clear();
	}

	/// <summary>
	/// Drops references to loaded objects and unloads the scene bundle with false, so objects
	/// already loaded from it remain. Then it tells BundleLoadSystem the chapter was left.
	/// </summary>
	public void	SceneLeave()
	{
		m_charPfs.Clear();
		m_models.Clear();
		m_materials.Clear();
		m_textures.Clear();

		if (m_sceneBundle != null)
		{
			m_sceneBundle.Unload(false);
			m_sceneBundle = null;
		}

		SystemManager.Instance.bundleLoadSystem.ChapterLeave();
	}

	void OnApplicationQuit()
	{
		if (m_sceneBundle != null)
		{
			m_sceneBundle.Unload(false);
			m_sceneBundle = null;
		}
	}

	public void OnLevelWasLoaded(int level)
	{
		DebugUtil.Log("OnLevelWasLoaded : " + level);
		// Ends the loading state set in LoadScene.
		m_levelLoading = false;
	}

	void OnGUI()
	{
		// Shown only when the UI flag is on and in a development build.
		if (!SystemManager.Instance.showUI)
			return;
		if (! Debug.isDebugBuild)
			return;

		List<string> displayStrings = new List<string>();

		displayStrings.Add( "Loading Scene : " + m_loadFile );
		displayStrings.Add( "Progress : " + ( m_loadProgress * 100f ).ToString() );

		float labelWidth = 200f;
		float labelHeight = 20f;
		int offset = 0;
		float yOffset = 0;

		foreach( string str in displayStrings ) {
			// Each label is 200 by 20 at the screen's right edge, stacked downward by one label
			// height per line.
			GUI.Label( new Rect( Screen.width - labelWidth, yOffset + offset++ * labelHeight, labelWidth, labelHeight ), str );
		}
	}

	public bool	GetLoadedMaterial(string resourcePath, ref Material refResource)
	{
		// Returns the first material whose name equals resourcePath; when none does, refResource
		// is unchanged and the result is false.
		foreach(Material material in m_materials)
		{
			// If a material failed to load, its entry is null and is skipped here.
			if (material != null && resourcePath == material.name)
			{
				refResource = material;
				return true;
			}
		}
        return false;
    }

    /// <summary>
    /// Instantiates a model whose name matches and reads meshes from the copy. If the copy's own
    /// MeshFilter has a mesh, the call succeeds only when that mesh is named meshName; otherwise
    /// the copy is destroyed and later models with the same name are tried. If the root has no
    /// mesh, child meshes named meshName or meshName2 are handed out, and true is returned even
    /// when none matched. Copies that return true are deactivated, not destroyed.
    /// </summary>
    public bool GetLoadedMesh(string resourcePath, string meshName, ref Mesh refResource, string meshName2, ref Mesh refResource2)
	{
		foreach(GameObject model in m_models)
		{
			if (model != null && resourcePath == model.name)
			{
				DebugUtil.Log("model.name = " + model.name);
				GameObject loadedFbx = GameObject.Instantiate(model) as GameObject;
				MeshFilter modelSelfFilter = loadedFbx.GetComponent<MeshFilter>();
				if (modelSelfFilter && modelSelfFilter.mesh)
				{
					DebugUtil.Log("selfFilter.mesh.name = " + modelSelfFilter.mesh.name);
					if (modelSelfFilter.mesh.name == meshName)
					{
						refResource = modelSelfFilter.mesh;
						loadedFbx.SetActive(false);
						loadedFbx = null;
						return true;
					}
				}
				else
				{
					MeshFilter[] modelFilter = loadedFbx.GetComponentsInChildren<MeshFilter>();
					foreach(var childFilter in modelFilter)
					{
						if (childFilter.mesh)
						{
							DebugUtil.Log("childFilter.mesh.name = " + childFilter.mesh.name);
							if (childFilter.mesh.name == meshName)
							{
								refResource = childFilter.mesh;
							}
							else if (childFilter.mesh.name == meshName2)
							{
								refResource2 = childFilter.mesh;
							}
						}
					}
					loadedFbx.SetActive(false);
					loadedFbx = null;
					return true;
				}
				loadedFbx.SetActive(false);
				GameObject.Destroy(loadedFbx);
				loadedFbx = null;
			}
		}
        return false;
	}

	private void LoadAdditionalResource()
	{
		// Only entries whose scene name equals the scene being loaded are used; info entries with
		// the READY kind match no case and are skipped.
		foreach (var infoList in m_AdditionalResource)
		{
			if (m_sceneName != infoList.m_sceneName)
			{
				continue;
			}

			foreach (var info in infoList.m_info)
			{
				switch (info.m_readType) {
				case SCENE_BUNDLE_INFO_PHASE.TEXTURES:
					m_textures.Add(FileSystemUtil.Load(info.m_path) as Texture);
					break;
				case SCENE_BUNDLE_INFO_PHASE.MATRIALS:
					m_materials.Add(FileSystemUtil.Load(info.m_path) as Material);
					break;
				case SCENE_BUNDLE_INFO_PHASE.MODELS:
					m_models.Add(FileSystemUtil.Load(info.m_path) as GameObject);
					break;
				case SCENE_BUNDLE_INFO_PHASE.CHARS:
					m_charPfs.Add(FileSystemUtil.Load(info.m_path) as GameObject);
					break;
				}
			}
		}
	}
}
