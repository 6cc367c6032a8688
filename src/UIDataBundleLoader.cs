/*
 * Loads UI asset bundles in two layers: one shared pack that stays loaded, and one scene pack that
 * is replaced per scene. For each pack, an info text asset lists asset paths, which are sorted
 * into texture, material and prefab lists. The pack file is then downloaded through WWWLoader and
 * kept in m_uiDataDict under a fixed negative key, and every listed asset is loaded into a
 * per-type dictionary. Scene assets missing from the scene pack are taken from the shared pack,
 * and the getters look in the shared dictionaries before the scene ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDataBundleLoader : MonoBehaviour {
	/// <summary>
	/// Indexed by UI_PACK_INDEX cast to int, in step with m_uiInfoFileName and m_textAsset. The
	/// pack name plus ".bin" under BundleLoadSystem.bundleRoot gives the download path.
	/// </summary>
	private static string[] m_uiPackFileName = {
		"ushare",
		"u02sel",
		"u04tow",
		"u05mis",
		"u05tut",
		"u06are"
	};

	private static string[] m_uiInfoFileName = {
		"uisharepackinfo",
		"02selectuipackinfo",
		"04townuipackinfo",
		"05missionuipackinfo",
		"05tutuipackinfo",
		"06arenauipackinfo"
	};

	string GetUIPackFilename( UI_PACK_INDEX id ){
		return m_uiPackFileName[(int)id];
	}
	string GetUIInfoFilename( UI_PACK_INDEX id ){
		return m_uiInfoFileName[(int)id];
	}

	private UIDataLoadCompleatCB m_loadCompleatCB = null;

	/// <summary>
	/// Keys for the two bundles in m_uiDataDict; the code only relies on them being different.
	/// </summary>
	static int ShareUI_ID = -1998;
	static int SceneUI_ID = -999;
	// ShareUIをロードしたらtrue
	private bool m_shareUILoad = false;
	public bool shareUILoad{
		get{
			return m_shareUILoad;
		}
	}
	public delegate void UIDataLoadCompleatCB();
	/// <summary>
	/// Once the shared pack is in, cb runs at once. Otherwise it runs after the download and asset
	/// loading, and never if the download fails, because _LoadData skips the callback on error.
	/// </summary>
	public void LoadShareUI( UIDataLoadCompleatCB cb ){
		if( shareUILoad ){
			cb();
			return;
		}

		// Only one completion callback is held, so a later LoadShareUI or LoadSceneUI call made
		// before this one finishes replaces it.
		m_loadCompleatCB = cb;
		LoadShareUI_Info( UI_PACK_INDEX.ui_share );

		string path = BundleLoadSystem.bundleRoot + GetUIPackFilename( UI_PACK_INDEX.ui_share ) + ".bin";
		StartCoroutine( _LoadData( ShareUI_ID, path, OnShareUILoadEnd ) );
	}

	void OnShareUILoadEnd(){
		LoadShareUIData();
		m_shareUILoad = true;
		// 終了の知らせ
		m_loadCompleatCB();
	}

	private UI_PACK_INDEX m_curUI_id = UI_PACK_INDEX.ui_none;
	/// <summary>
	/// Call SceneLeave before loading another scene pack. Otherwise storing a bundle under
	/// SceneUI_ID again, or adding repeated asset keys, makes Dictionary.Add throw.
	/// </summary>
	public void LoadSceneUI( UI_PACK_INDEX id , UIDataLoadCompleatCB cb ){
		m_curUI_id = id;
		m_loadCompleatCB = cb;
		LoadSceneUI_Info( id );
	}

	/** info を事前に読んでおきます **/
	void LoadShareUI_Info( UI_PACK_INDEX id ){
		TextAsset textAsset = m_textAsset[(int)id];
		
		string CRLF = "\r\n";
		// Splitting on both '\r' and '\n' leaves an empty entry between them in CRLF text, which
		// the empty-line check skips.
		string[] lineArray = textAsset.text.Split (CRLF.ToCharArray ());
		
		m_shareUI_textureList.Clear();
		m_shareUI_materialList.Clear();
		m_shareUI_prefabList.Clear();
		
		string keySearch = "key:";
		foreach (string line in lineArray) {
			if (string.IsNullOrEmpty (line)) {
				continue;
			}
			int m = line.IndexOf (keySearch);
			// Any line containing "key:" is skipped; the range check holds whenever IndexOf finds
			// the text.
			if (m >= 0 && m < line.Length) {
				continue;
			}
			
			// Lines whose extension maps to any other type are ignored.
			var type = BaseFileSystemUtil.GetDataTypeByExtension (line);
			switch (type) {
			case ENUM_DATA_TYPE.TEXTURE:
				// The shared lists are cleared above, so a second call does not add the same
				// entries again.
				m_shareUI_textureList.Add (line);
				break;
			case ENUM_DATA_TYPE.MATERIAL:
				m_shareUI_materialList.Add (line);
				break;
			case ENUM_DATA_TYPE.PREFAB:
				m_shareUI_prefabList.Add (line);
				break;
			}
		}
	}
	
	/** info の情報を元にシーンで利用するデータを読み込む **/
	void LoadShareUIData(){
		// This runs once, guarded by m_shareUILoad. The shared dictionaries are never cleared, so
		// Add throws if a path repeats in the info list.
		foreach( string key in m_shareUI_textureList ){
			Texture texture = m_uiDataDict[ShareUI_ID].Load( key , typeof(Texture) ) as Texture;
			if( texture == null ){
				Debug.LogError( "LoadMissionUI:Texture: data = " + key );
				continue;
			}
			m_uishareTextures.Add( key , texture );
		}

		foreach( string key in m_shareUI_materialList ){
			Material mat = m_uiDataDict[ShareUI_ID].Load( key , typeof(Material) ) as Material;
			if( mat == null ){
				Debug.LogError( "LoadMissionUI:Material: data = " + key );
				continue;
			}
			// 確認用にシェーダー名だしてみる
			string shaderName;
			// A material whose shader name is empty is bound to a fixed sprite shader. Otherwise
			// Shader.Find rebinds it to the runtime shader with the same name.
			if( string.IsNullOrEmpty( mat.shader.name ) ){
				Debug.LogWarning( "shader.name = " + mat.shader.name );
				shaderName = "Sprite/Vertex Colored (Modified)";
			}else{
				shaderName = mat.shader.name;
			}
			mat.shader = Shader.Find( shaderName );
			m_uishareMaterials.Add( key , mat );
		}

		foreach( string key in m_shareUI_prefabList ){
			GameObject gobj = m_uiDataDict[ShareUI_ID].Load( key , typeof(GameObject) ) as GameObject;
			if( gobj == null ){
				Debug.LogError( "LoadMissionUI:Material: data = " + key );
				continue;
			}
			// The prefab asset itself is deactivated, so instances made from it start inactive.
			gobj.SetActive( false );
			m_uisharePrefabs.Add( key , gobj );
		}
	}

	/** info を事前に読んでおきます **/
	void LoadSceneUI_Info( UI_PACK_INDEX id ){
		TextAsset textAsset = m_textAsset[(int)id];
		
		string CRLF = "\r\n";
		string[] lineArray = textAsset.text.Split (CRLF.ToCharArray ());
		
		// Only the scene lists are cleared here; the shared lists are cleared in LoadShareUI_Info.
		m_sceneUI_textureList.Clear();
		m_sceneUI_materialList.Clear();
		m_sceneUI_prefabList.Clear();
		
		string keySearch = "key:";
		foreach (string line in lineArray) {
			if (string.IsNullOrEmpty (line)) {
				continue;
			}
			int m = line.IndexOf (keySearch);
			if (m >= 0 && m < line.Length) {
				continue;
			}
			
			var type = BaseFileSystemUtil.GetDataTypeByExtension (line);
			switch (type) {
			case ENUM_DATA_TYPE.TEXTURE:
				m_sceneUI_textureList.Add (line);
				break;
			case ENUM_DATA_TYPE.MATERIAL:
				m_sceneUI_materialList.Add (line);
				break;
			case ENUM_DATA_TYPE.PREFAB:
				m_sceneUI_prefabList.Add (line);
				break;
			}
		}

		OnSceneUI_InfoLoadEnd( id );
	}

	void OnSceneUI_InfoLoadEnd( UI_PACK_INDEX id ){
		string path = BundleLoadSystem.bundleRoot + GetUIPackFilename( id ) + ".bin";
		StartCoroutine( _LoadData( SceneUI_ID , path ,  OnSceneUILoadEnd ) );
	}

	void OnSceneUILoadEnd(){
		LoadSceneUIData();
	}

	/** info の情報を元にシーンで利用するデータを読み込む **/
	void LoadSceneUIData(){
		foreach( string key in m_sceneUI_textureList ){
			// Each missing asset falls back to the shared pack. The shared bundle must already be
			// in m_uiDataDict, or the indexer throws KeyNotFoundException.
			Texture texture = m_uiDataDict[SceneUI_ID].Load( key , typeof(Texture) ) as Texture;
			if( texture == null ){
				// 共有UI or 利用外の画像をロードしている？
				texture = m_uiDataDict[ShareUI_ID].Load( key , typeof(Texture) ) as Texture;
				if( texture == null ){
					Debug.LogError( "LoadMissionUI:Texture: data = " + key );
					continue;
				}
			}
			m_uiTextures.Add( key , texture );
		}
		
		foreach( string key in m_sceneUI_materialList ){
			Material mat = m_uiDataDict[SceneUI_ID].Load( key , typeof(Material) ) as Material;
			if( mat == null ){
				mat = m_uiDataDict[ShareUI_ID].Load( key , typeof(Material) ) as Material;
				if( mat == null ){
					Debug.LogError( "LoadMissionUI:Material: data = " + key );
					continue;
				}
			}
			// 確認用にシェーダー名だしてみる
			string shaderName;
			if( string.IsNullOrEmpty( mat.shader.name ) ){
				Debug.LogWarning( "shader.name = " + mat.shader.name );
				shaderName = "Sprite/Vertex Colored (Modified)";
			}else{
				shaderName = mat.shader.name;
			}
			mat.shader = Shader.Find( shaderName );
			m_uiMaterials.Add( key , mat );
		}
		
		foreach( string key in m_sceneUI_prefabList ){
			GameObject gobj = m_uiDataDict[SceneUI_ID].Load( key , typeof(GameObject) ) as GameObject;
			if( gobj == null ){
				// 共有ファイルを読む
				gobj = m_uiDataDict[ShareUI_ID].Load( key , typeof(GameObject) ) as GameObject;
				if( gobj == null ){
					Debug.LogError( "LoadMissionUI:Material: data = " + key );
					continue;
				}
			}
			m_uiPrefabs.Add( key , gobj );
		}
		
		// 終了の知らせ
		m_loadCompleatCB();
	}
	
	IEnumerator _LoadData( int key, string packagePath , LoadSceneDataEndCB cb )
	{		
		DebugUtil.Log ("packagePath = "+packagePath);
		WWWLoadHandle wwwHandle = WWWLoader.Instance.Load( packagePath );
		
		// Polls each frame until WWWLoader leaves the Downloading state.
		while(wwwHandle.state == WWWDownloadState.Downloading)
			yield return new WaitForEndOfFrame();
		// エラーしてたら
		if( wwwHandle.error != null ){
			DebugUtil.Log( wwwHandle.error );
		}else{
			// Add throws if a bundle is already stored under this key, which is why SceneLeave
			// removes the scene entry.
			m_uiDataDict.Add( key, wwwHandle.www.assetBundle );
			if( cb != null )
				cb();
		}
	}

	// UIBundleの中に指定したパスがあるか否か
	public bool Contains( string path ){
		foreach( var assetBundle in m_uiDataDict ){
			if( assetBundle.Value.Contains( path ) ){
				return true;
			}
		}

		return false;
	}

	// UIBundleからリソース取得
	public UnityEngine.Object LoadResource (string path , System.Type type ) {
		// サーチ
		UnityEngine.Object obj = null;
		// Every stored bundle is checked. If several contain the path, the one enumerated last
		// wins, and null comes back when none does.
		foreach( var assetBundle in m_uiDataDict ){
			if( assetBundle.Value.Contains( path ) ){
				obj = assetBundle.Value.Load( path , type );
			}
		}
		return obj;
	}

	/** シーンが離れる時に確実に開放したい **/
	public void SceneLeave(){
		m_uiTextures.Clear();
		m_uiMaterials.Clear();
		m_uiPrefabs.Clear();
		// Unload(false) drops the bundle but keeps assets already loaded from it, and the shared
		// pack stays loaded. Remove does nothing when the key is absent.
		if( m_uiDataDict.ContainsKey( SceneUI_ID ) ){
			m_uiDataDict[SceneUI_ID].Unload( false );
		}
		m_uiDataDict.Remove( SceneUI_ID );
	}

	public Texture GetTexture( string path ){
		// A path present in both layers resolves to the shared asset.
		if( m_uishareTextures.ContainsKey( path ) ){
			return m_uishareTextures[path];
		}
		if( m_uiTextures.ContainsKey( path ) ){
			return m_uiTextures[path];
		}

		DebugUtil.Warning("UIDataBundleLoader:GetTexture can't find Texture path = " + path);
		return null;
	}

	public Material GetMaterial( string path ){
		if( m_uishareMaterials.ContainsKey( path ) ){
			return m_uishareMaterials[path];
		}
		if( m_uiMaterials.ContainsKey( path ) ){
			return m_uiMaterials[path];
		}
		DebugUtil.Warning("UIDataBundleLoader:GetMaterial can't find Material path = " + path );
		return null;
	}

	[SerializeField] TextAsset[] m_textAsset;
	/// <summary>
	/// Unity's serializer does not store Dictionary fields, so these dictionaries start from their
	/// initializers on each run.
	/// </summary>
	[SerializeField] Dictionary<string,Texture> m_uiTextures = new Dictionary<string, Texture>();
	[SerializeField] Dictionary<string,Material> m_uiMaterials = new Dictionary<string, Material>();
	[SerializeField] Dictionary<string,GameObject> m_uiPrefabs = new Dictionary<string,GameObject>();

	[SerializeField] Dictionary<int, AssetBundle> m_uiDataDict = new Dictionary<int, AssetBundle>();
	
	[SerializeField] List<string> m_sceneUI_textureList = new List<string>();
	[SerializeField] List<string> m_sceneUI_materialList = new List<string>();
	[SerializeField] List<string> m_sceneUI_prefabList = new List<string>();
	
	[SerializeField] Dictionary<string,Texture> m_uishareTextures = new Dictionary<string, Texture>();
	[SerializeField] Dictionary<string,Material> m_uishareMaterials = new Dictionary<string, Material>();
	[SerializeField] Dictionary<string,GameObject> m_uisharePrefabs = new Dictionary<string,GameObject>();		
	
	/// <summary>
	/// Filled by LoadShareUI_Info and read by LoadShareUIData; the scene lists above play the same
	/// role for the current scene pack.
	/// </summary>
	[SerializeField] List<string> m_shareUI_textureList = new List<string>();
	[SerializeField] List<string> m_shareUI_materialList = new List<string>();
	[SerializeField] List<string> m_shareUI_prefabList = new List<string>();
}
