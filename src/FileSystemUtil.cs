/*
 * Loads Unity prefabs, textures and other assets, either from Resources or, in package mode, from
 * BundleLoadSystem, and can instantiate them. A single hidden component reached through Instance
 * runs every load as a coroutine, and the public calls return or fill a handle. The game-object,
 * texture and asset workers wait for the end of the frame, load, set the handle's loaded flag and
 * then store the result. The callback variants poll that handle each frame and then call the
 * caller's callback, which still fires with an empty or null result on failure. Static helpers
 * build bundle paths and wrap Resources.Load with a warning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FileSystemUtil : BaseFileSystemUtil {
	public delegate void LoadGameObjAfterLoadCallBack( ResourceLoadHadle handle , object loadval );
	public delegate void LoadTextureAfterLoadCallBack( Texture returnTexture, object loadval );

	public const string m_bundleDefaultPath = "Assets/Resources/";	//バンドルを利用せずに直でAssetsから呼び出す場合、このパスが1階層下になるので調整が必要

	public const string m_PC_Path = "Data/Common/Prefabs/Char/PC/";
	public const string m_NPC_Path = "Data/Common/Prefabs/Char/NPC/";
	public const string m_Mob_Path = "Data/Common/Prefabs/Char/Mob/";
	public const string m_graphicPath = "Data/Common/Prefabs/Char/Item/";

	public const string m_texturePath = "Data/Common/Model/FBX_Model/";
	public const string m_panelPath = "Prefabs/UI/Scene/";

	public const string m_skillIconTexPath = "Data/Common/Textures/UI/Icon/Skill/big/new/";

	public const string m_FriendSkillPath = "Data/Common/Prefabs/Char/Skill/Friend/Friend_Skill_";
	public const string m_MobSkillPath = "Prefabs/Char/Skill/Mob/";
	public const string m_boundPath = "Data/Common/Prefabs/Char/Skill/Bound/";
	public const string m_effectRoot = "EffectPrefab/";
	public const string m_bossRushImgPath = "Textures/UI/IMG/BossRush/";
	public const string m_NPCPortraitPath = "Textures/UI/IMG/Tutorial/NPCPortrait/";
	public const string m_dailyRewardPath = "Textures/UI/IMG/DailyReward/";

	static readonly string m_iconRootPath = "Data/Common/Prefabs/UI/Icons/";
	public static string itemIconPath{
		get{ return m_iconRootPath + "Item/"; }
	}

	public static string bigItemIconPath{
		get{ return "Data/Common/Textures/UI/Icon/Item/img/"; }
	}
	
	public static string skillIconPath{
		get{ return m_iconRootPath + "Skill/"; }
	}

	FileSystemUtil instance = null;

	/// <summary>
	/// Each access looks up the root object "_FileSystemUtil", creates it if it is missing, hides
	/// it from the hierarchy and from scene saving, and adds the component if it is absent.
	/// </summary>
	public static FileSystemUtil Instance{
		get{
			GameObject fsobj = GameObject.Find("/_FileSystemUtil");
			if( fsobj == null ){
				fsobj = new GameObject("_FileSystemUtil");
			}
			fsobj.hideFlags = HideFlags.HideAndDontSave;
			FileSystemUtil fs = fsobj.GetComponent<FileSystemUtil>();
			if( fs == null ){
				fs = fsobj.AddComponent<FileSystemUtil>();
			}
			return fs;
		}
	}

	/// <summary>
	/// The handle comes back at once; ReturnObj stays unset until Load_co has run at the end of the
	/// frame, so callers must poll it.
	/// </summary>
	public FileLoadInfo InstanceLoad( GameObject obj ){
		FileLoadInfo handle = new FileLoadInfo();
		handle.SrcObj = obj;
		Load(handle);
		return handle;
	}

	public void Load( FileLoadInfo handle ){
		StartCoroutine(Load_co(handle));
	}
	
	IEnumerator Load_co(FileLoadInfo handle){
		yield return new WaitForEndOfFrame();
		//実際のローディング（保存したシーンからMapPieceを取り出してインスタンス化する）
		handle.ReturnObj = Instantiate(handle.SrcObj) as GameObject;
	}

	/// <summary>
	/// Same pattern for a path: the handle's loaded flag and ReturnObj are filled in later by
	/// CoLoadGameObj_co.
	/// </summary>
	public ResourceLoadHadle PathLoad( string path ){
		ResourceLoadHadle h = new ResourceLoadHadle();
		h.assetPath = path;
		CoLoadGameObj( h );
		return h;
	}

	public CopyHandle Copy( string path ){
		CopyHandle h = new CopyHandle();
		h.szPath = path;
		// Starting the coroutine by method name still passes the one handle argument. bLoad turns
		// true only after the WWW request completes, and handle.www then holds the file data or
		// its error.
		StartCoroutine("_Copy", h);
		return h;
	}
	
	IEnumerator _Copy(CopyHandle handle)
	{
		DebugUtil.Log("_Copy 0");
		WWW www = new WWW("file://"+handle.szPath);
		
		yield return www;
		DebugUtil.Log("_Copy 1");
		
		handle.www = www;
		handle.bLoad = true;
		
		DebugUtil.Log("_Copy 2");
	}

	/// <summary>
	/// Hands back the loaded prefab itself, not an instance. On failure gameobj is a new empty
	/// GameObject created in the scene, and the method returns false.
	/// </summary>
	public bool LoadGameObject( string assetPath , out GameObject gameobj ){
		GameObject originPrefab = null;
		originPrefab = Load( assetPath , typeof( GameObject ) ) as GameObject;
		if( originPrefab == null ){
			DebugUtil.Error("FileSystemUtil:LoadGameObject error path = " + assetPath );
			gameobj = new GameObject();
			return false;
		}
		gameobj = originPrefab;
		return true;
	}

	/// <summary>
	/// For example, "Char/PC/pc01" becomes "Assets/Resources/Char/PC/pc01", the path form used for
	/// bundle lookups.
	/// </summary>
	public static void MakeBundlePath( ref string path ){
		path = m_bundleDefaultPath + path;
	}

	public static void AttachGameObjExtension( ref string path ){
		path = path + ".prefab";
	}

	public static void AttachPNGExtension( ref string path ){
		path = path + ".png";
	}

	/// <summary>
	/// For example, "Char/PC/pc01" becomes "Assets/Resources/Char/PC/pc01.prefab".
	/// </summary>
	public static void MakeBundleGameObjPath( ref string path ){
		path = m_bundleDefaultPath + path + ".prefab";
	}

	/** GameObjを読み込んでInstantiateしてCallback **/
	public void CoInstanceLoadGameObj( string assetPath , LoadGameObjAfterLoadCallBack cb , object loadval ){
		StartCoroutine( CoInstanceLoadGameObj_co( assetPath , cb , loadval ) );
	}

	IEnumerator CoInstanceLoadGameObj_co( string assetPath , LoadGameObjAfterLoadCallBack cb , object loadval ){
		ResourceLoadHadle handle = new ResourceLoadHadle();
		handle.assetPath = assetPath;
		CoLoadGameObj( handle );
		// The loop ends when either field is set. On failure the callback receives an empty
		// GameObject rather than null.
		while( handle.ReturnObj == null && !handle.loaded ){
			yield return new WaitForEndOfFrame();
		}
		cb( handle , loadval );
	}

	private void CoLoadGameObj( ResourceLoadHadle handle ){
		StartCoroutine( CoLoadGameObj_co( handle ) );
	}

	IEnumerator CoLoadGameObj_co( ResourceLoadHadle handle ){
		yield return new WaitForEndOfFrame();
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		UnityEngine.Object originPrefab = null;
		string assetPath = handle.assetPath;
		int pos = -1;
		// In package mode the bundle is tried first under the CHARS phase with the full
		// "Assets/Resources/...prefab" path. On a miss it falls back to Resources with the
		// caller's path.
		if( bundleSys.packageMode ){
			MakeBundleGameObjPath( ref assetPath );
			originPrefab = bundleSys.LoadResource<GameObject>( SCENE_BUNDLE_INFO_PHASE.CHARS , assetPath );
			if( originPrefab == null ){
				DebugUtil.Warning("CoLoadGameObj : bundle can't file file = " + assetPath );
				assetPath = handle.assetPath;
				// Resources paths carry no extension, so everything from the last dot is cut:
				// "Char/PC/pc01.prefab" becomes "Char/PC/pc01". A dot at index 0 is left alone
				// because pos must be above zero.
				pos = assetPath.LastIndexOf(".");
				if( pos > 0 && pos < assetPath.Length ){
					assetPath = assetPath.Substring( 0 , pos );
				}
				originPrefab = Load( assetPath );
			}
		}else{
			pos = assetPath.LastIndexOf(".");
			if( pos > 0 && pos < assetPath.Length ){
				assetPath = assetPath.Substring( 0 , pos );
			}
			originPrefab = Load( assetPath );
		}

		// The flag is set before the null check, so pollers also stop waiting when the load fails.
		handle.loaded = true;

		if( originPrefab == null ){
			DebugUtil.Error("FileSystemUtil:LoadGameObjFromPath error path = " + assetPath );
			// On failure ReturnObj is still non-null (a new empty GameObject), and handle.asset
			// stays unset.
			handle.ReturnObj = new GameObject();
			yield break;
		}
		// asset keeps the source prefab, while ReturnObj holds the new instance.
		handle.asset = originPrefab;
		//実際のローディング（保存したシーンからMapPieceを取り出してインスタンス化する）
		handle.ReturnObj = Instantiate(originPrefab) as GameObject;
	}

	/** Textureを読み込んでCallback **/
	public void CoInstanceLoadTexture( string assetPath , LoadTextureAfterLoadCallBack cb , object loadval , bool logError = true  ){
		StartCoroutine( CoInstanceLoadTexture_co( assetPath , cb , loadval , logError) );
	}

	IEnumerator CoInstanceLoadTexture_co( string assetPath , LoadTextureAfterLoadCallBack cb , object loadval , bool logError ){
		ResourceLoadHadle handle = new ResourceLoadHadle();
		handle.assetPath = assetPath;
		CoLoadTexture( handle , logError);
		// Unlike the game-object path, a failed load leaves texture null, so the callback receives
		// null.
		while( handle.texture == null && !handle.loaded ){
			yield return new WaitForEndOfFrame();
		}
		cb( handle.texture , loadval );
	}

	private void CoLoadTexture( ResourceLoadHadle handle , bool logError = true ){
		StartCoroutine( CoLoadTexture_co( handle , logError ) );
	}

	IEnumerator CoLoadTexture_co( ResourceLoadHadle handle , bool logError = true ){
		yield return new WaitForEndOfFrame();
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;

		UnityEngine.Texture tex = null;
		string assetPath = handle.assetPath;
		int pos = -1;
		// Package mode tries up to four lookups in order. First the bundle with the
		// "Assets/Resources/" prefix and the extension. Then Resources with the extension trimmed.
		// Then the bundle with the SystemUtil.RemoveExtension result of that trimmed path. Finally
		// Resources with the caller's path unchanged.
		if( bundleSys.packageMode ){
			assetPath = m_bundleDefaultPath + handle.assetPath;
			tex = bundleSys.LoadResource<Texture>( SCENE_BUNDLE_INFO_PHASE.TEXTURES , assetPath );
			if( tex == null ){
				DebugUtil.Warning("CoLoadTexture : bundle can't open file = " + assetPath );
				assetPath = handle.assetPath;
				pos = assetPath.LastIndexOf(".");
				// Here a dot at index 0 also counts, unlike the other extension trims.
				if( pos >= 0 && pos < assetPath.Length ){
					assetPath = assetPath.Substring( 0 , pos );
				}
				tex = Load( assetPath , typeof(Texture) ) as Texture;
			}
			if( tex == null ){
				assetPath = SystemUtil.RemoveExtension( assetPath );
				tex = bundleSys.LoadResource<Texture>( SCENE_BUNDLE_INFO_PHASE.TEXTURES , assetPath );
				if( tex == null ){
					DebugUtil.Warning("CoLoadTexture : bundle can't open file without extension = " + assetPath );
					assetPath = handle.assetPath;
					tex = Load( assetPath , typeof(Texture) ) as Texture;
				}
			}
		}else{
			pos = assetPath.LastIndexOf(".");
			if( pos > 0 && pos < assetPath.Length ){
				assetPath = assetPath.Substring( 0 , pos );
			}
			tex = Load( assetPath ,typeof(Texture) ) as Texture;
		}

		handle.loaded = true;

		// logError only picks the log severity; either way the handle is marked loaded with no
		// texture.
		if( tex == null ){
			string errorStr = "FileSystemUtil:CoLoadTexture error path = " + assetPath;
			if( logError ){
				DebugUtil.Error( errorStr );
			}else{
				DebugUtil.Warning( errorStr );
			}
			yield break;
		}
		handle.texture = tex;		
	}

	public static string assetPath 
	{
		get{
			// The editors and desktop players use Application.dataPath, and the iPhone player uses
			// an Assets folder beside the data folder. Every other platform gets string.Empty.
			switch( Application.platform )
			{
			case RuntimePlatform.WindowsEditor:
				return Application.dataPath;	
			case RuntimePlatform.OSXEditor:
				return Application.dataPath;
			case RuntimePlatform.WindowsPlayer:
				return Application.dataPath;
			case RuntimePlatform.OSXPlayer:
				return Application.dataPath;
			case RuntimePlatform.IPhonePlayer:
				return Application.dataPath + "/../Assets";
			default:
				break;
			}
			return string.Empty;
		}
	}
	/// <summary>
	/// Thin wrappers over Resources.Load that log a warning on a miss and still return null. Paths
	/// are relative to a Resources folder and carry no extension.
	/// </summary>
	public static Object Load( string path )
	{
		Object o;
		o = Resources.Load( path );
		if( o == null ){
			DebugUtil.Warning("FileSystemUtil.Load - cannot load asset : " + path );
		}
		return o;
	}
	public static Object Load( string path , System.Type type )
	{
		Object o;
		o = Resources.Load( path , type );
		if( o == null ){
			DebugUtil.Warning("FileSystemUtil.Load - cannot load asset : " + path );
		}
		return o;
	}

	public delegate void LoadAssetCallBack( AssetLoadHadle handle , object loadval );
	public void CoLoadAsset( string assetPath , LoadAssetCallBack cb , object loadval ){
		StartCoroutine( CoLoadAsset_co( assetPath , cb , loadval ) );
	}

	IEnumerator CoLoadAsset_co( string assetPath , LoadAssetCallBack cb , object loadval ){
		AssetLoadHadle handle = new AssetLoadHadle();
		handle.assetPath = assetPath;
		StartCoroutine( CoLoadAssetObj( handle ) );
		// The callback runs once the asset is set or the load is marked finished. handle.asset is
		// null when Resources had nothing at the path.
		while( handle.asset == null && !handle.loaded ){
			yield return new WaitForEndOfFrame();
		}
		cb( handle, loadval );		
	}

	IEnumerator CoLoadAssetObj( AssetLoadHadle handle ){
		yield return new WaitForEndOfFrame();
		// The path is used as given, with no extension trimming, unlike the game-object and
		// texture workers.
		handle.asset = Load( handle.assetPath ) ;
		handle.loaded = true;
		if( handle.asset == null ){
			DebugUtil.Error("FileSystemUtil:LoadGameObjFromPath error path = " + handle.assetPath );
			yield break;
		}
	}
}
