/*
 * Caches Unity assets by path for the length of a scene. RegistResource reserves a null entry and
 * asks FileSystemUtil to load the asset asynchronously, and LoadAssetCB fills that entry once the
 * load ends. LoadAuto instead loads synchronously when the path is missing. Load only reads the
 * cache, and ReleaseAllResource empties it.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * FileCashSystem.Registで登録したファイルのDictionary
 * 対象のシーンへ移行したらFileCashSystem.ReleaseAllResourceで
 * 削除する
 */
public class FileCashSystem {
	public FileCashSystem(){
	}

	// ファイルリソースファイルの受け渡し
	private Dictionary<string ,Object > m_gameObjDict = new Dictionary<string ,Object >();

	public void RegistResource( string path ){
		if( string.IsNullOrEmpty(path) ) {
			DebugUtil.Error("FileCashSystem:RegistResource() is Error!");
			return;
		};

		LoadResource( path );
	}

	public void RegistResourceForce( string path , Object obj ){
		if( string.IsNullOrEmpty(path) ) {
			DebugUtil.Error("FileCashSystem:RegistResource() is Error!");
			return;
		};

		// Dictionary.Add throws if the path is already present, including a slot that
		// RegistResource has reserved.
		m_gameObjDict.Add( path , obj );
	}

	void LoadResource( string path ){
		// 既に登録されていたら
		if (m_gameObjDict.ContainsKey (path)) {
			return;
		}
		// 確保しておく
		m_gameObjDict.Add( path , null );
		// The null placeholder makes a repeated RegistResource call for the same path return early
		// instead of starting a second load.
		FileSystemUtil.Instance.CoLoadAsset( path , LoadAssetCB , null);
	}
	/** リソースが読み込み終わったらこれを呼び出す **/
	void LoadAssetCB( AssetLoadHadle handle , object loadval ){
		// After ReleaseAllResource the key is gone, so a load that ends later is logged and its
		// result dropped.
		if( !m_gameObjDict.ContainsKey( handle.assetPath ) ){
			DebugUtil.Log( "LoadAssetCB error not a key = " + handle.assetPath );
			return;
		}
		m_gameObjDict[handle.assetPath] = handle.asset;
	}

	// 操作するシーンが終わったら呼び出す
	public void ReleaseAllResource(  ) {
		m_gameObjDict.Clear();
	}

	public Object Load( string path ){
		if( m_gameObjDict.ContainsKey( path ) ) {
			// Returns null for a path whose load is still pending.
			return m_gameObjDict[ path ];
		}
		DebugUtil.Warning("Load : "+ path + " is not registed!");
		return null;
	}

	/** キャッシュから読み込みそれでもなければ読み込みをかける **/
	public Object LoadAuto( string path ){
		if( !m_gameObjDict.ContainsKey( path ) ) {
			Object obj = FileSystemUtil.Load( path );
			if( obj == null ){
				DebugUtil.Error( "LoadAuto error : cannot load resource at " + path );
				return null;
			}
			m_gameObjDict[ path ] = obj;
			obj = null;
		}
		return m_gameObjDict[ path ];
	}
}
