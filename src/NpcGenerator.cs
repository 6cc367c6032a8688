/*
 * Spawns NPCs, enemy player characters and NPC groups as coroutines. Each one is placed, then the
 * coroutine waits frame by frame until its BaseCharInfo reports ready, adds it to NpcManager and
 * calls the caller's callbacks. In cash mode, NPCs are cloned from instances that LoadAllCash
 * built earlier from the IDs queued with RegistCash; otherwise they come from a path load that is
 * polled each frame. In package mode, skinned renderers that lack a mesh or material, and the
 * shadow, get theirs from the bundle loaders. The last value a coroutine yields is the spawned
 * object, true, or false when a lookup fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// npc생성기. 게임의 스폰시스템으로 사용하는 기본 도구.
public class NpcGenerator : MonoBehaviour 
{	
	public GameObject[] m_NpcTypes;										// 개체생성에 사용될 오브젝트들 모아놨다.
	public GameObject[] m_NpcGroupTypes;								// 그룹단위로 찍어내는 npc를 조정할 수 있는 군단 목록
	
	[SerializeField] NpcManager m_NpcMgr;
	
	/// <summary>
	/// While true, CreateNpc clones from m_cashDict instead of loading by path. LoadCashAll does
	/// nothing while this is false.
	/// </summary>
	bool m_useCashMode = false;
	/// <summary>
	/// Type IDs queued by RegistCash for LoadAllCash to build. A duplicate ID makes that method's
	/// Dictionary.Add throw.
	/// </summary>
	List<int> m_cashList = new List<int>();
	/// <summary>
	/// Maps a type ID to an instance that is already initialized and has its materials set.
	/// CreateNpc clones it.
	/// </summary>
	Dictionary<int, GameObject> m_cashDict = new Dictionary<int, GameObject>();
	
	public bool useCashMode
	{
		get
		{
			return m_useCashMode;
		}
		set
		{
			m_useCashMode = value;
		}
	}
	
	void Start()
	{		
		// If nothing is assigned in the inspector, uses an NpcManager on the same GameObject.
		if(m_NpcMgr == null)
		{
			m_NpcMgr = GetComponent<NpcManager>();
		}
	}
	
	public IEnumerator CreateNpc(NpcLoadParameter loadVar)
	{
		GameObject npcGo = null;
		
		if(useCashMode)
		{
			// 캐쉬 모드인경우, 미리 로드확보된 레퍼런스를 이용.
			if(m_cashDict.ContainsKey(loadVar.NpcTypeID) == false)
			{
				DebugUtil.Error("NpcGenerator:CreateNpc Error uTypeID = " + loadVar.NpcTypeID);
				// Yielding false before the break makes false the coroutine's last Current value,
				// which is how the caller sees the failure.
				yield return false;
				yield break;
			}
			
			npcGo = (GameObject)Instantiate(m_cashDict[loadVar.NpcTypeID]);
		}
		else 
		{
			NpcListData listData;
			
			// The ID must exist in the NPC list, which also supplies the file name appended to the
			// folder chosen by GetNpcPath.
			if(m_NpcMgr.m_listLoader.GetData(loadVar.NpcTypeID, out listData) == false)
			{
				DebugUtil.Error("NpcGenerator:CreateNpc Error uTypeID = " + loadVar.NpcTypeID);
				yield return false;
				yield break;
			}

			// 비동기 로딩을 사용함으로써 얻는 이점.. : 로딩을 기다리며 Game로직은 계속 진행될 수 있다.
			ResourceLoadHadle loadinfo = 
		    	FileSystemUtil.Instance.PathLoad(GetNpcPath(loadVar.NpcTypeID) + listData.m_filepath);	

			// Waits one frame at a time until the asynchronous load has produced the object.
			while(loadinfo.ReturnObj == null)
				yield return new WaitForEndOfFrame();
			
			npcGo = loadinfo.ReturnObj;
		}
		
		npcGo.transform.position = loadVar.pos;
		npcGo.transform.rotation = loadVar.rot;
		// This parent holds only during initialization; once the NPC is ready it is moved under
		// this generator.
		npcGo.transform.parent = loadVar.parent;
		
		// When paramID is nonzero, the BaseCharInfo is cast to NpcInfo. A paramID of 0 keeps the
		// prefab's own parameters.
		BaseCharInfo info = npcGo.GetComponent<BaseCharInfo>();

		// param을 유효하게 설정함.
		if(loadVar.paramID != 0)
			((NpcInfo)info).SetParamID_All_MissionLevel(loadVar.paramID);
		
		// init이 끝남을 기다림.
		info.Initialize();
		// Initialize may finish over several frames, so the position in NpcManager and the
		// callbacks wait for ready.
		while(info.ready == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		npcGo.transform.parent = transform;
		
		// 패키지 모드인 경우 Asset Bundle로부터 머테리얼을 Setting. 
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		if(bundleSys.packageMode)
		{
			NpcListData bundleListData;
			// The list entry was found earlier, so the return value is not checked again.
			m_NpcMgr.m_listLoader.GetData(loadVar.NpcTypeID, out bundleListData);
			
			Animation aniHandle = info.actorCtrler.aniStateController.aniHandler.aniHandle;
			SkinnedMeshRenderer[] rendererList = aniHandle.GetComponentsInChildren<SkinnedMeshRenderer>();
						
			// 모든 rendererlist에 대해...
			for(int i = 0; i < rendererList.Length; i++)
			{
				SkinnedMeshRenderer r = rendererList[i];
				
				// 머테리얼이 이미 Setting되어있지 않은 상황에서만.
				if(r.sharedMaterial == null)
				{
					// The renderer index is passed with the file path, so the bundle's materials
					// and meshes pair with the renderers by the order GetComponentsInChildren
					// returns them.
					Material mat = bundleSys.sceneDataLoader.GetNpcMaterialByName(bundleListData.m_filepath, i);
					if(mat == null)
						Debug.LogError("Can't file mat filePath = " + bundleListData.m_filepath);

                    r.sharedMaterial = mat;
				}
				
				if(r.sharedMesh == null )
				{
					Mesh mesh = bundleSys.sceneDataLoader.GetNpcMeshByName(bundleListData.m_filepath, i);
					if(mesh == null)
						Debug.LogError("Can't file mesh filePath = " + bundleListData.m_filepath);
					r.sharedMesh = mesh;
				}

			}
			
			// 패키지 모드에서는 그림자 머테리얼 다시 쏴줌.
			SimpleShadow shadow = info.GetComponentInChildren<SimpleShadow>();
			// Needs a SimpleShadow somewhere under the NPC.
			shadow.renderer.sharedMaterial = bundleSys.shareDataLoader.GetShadowMaterial();
		}
		
		// cbBefroeAdd runs before NpcManager.Add and cbFunc runs after it; both get the caller's
		// boxingObj.
		if(loadVar.cbBefroeAdd != null)
			loadVar.cbBefroeAdd(npcGo, loadVar.boxingObj);
		
		m_NpcMgr.Add(info);
		if(loadVar.cbFunc != null) // 로딩 시점에 NpcManager에 넣지 않고, 콜백의 파라메터로 넘김.
			loadVar.cbFunc(npcGo, loadVar.boxingObj);
		
		yield return npcGo;
	}
	
	public IEnumerator CreateEnemyPc(EnemyPCLoadParameter loadVar)
	{
		// jobString gives "Cat", "Chipmunk" or "Bear"; any other job gives a path ending in
		// "Enemy_".
		string filePath = "Data/Common/Prefabs/Char/PC/Enemy/Enemy_" + loadVar.jobString;
		ResourceLoadHadle loadinfo = 
		   	FileSystemUtil.Instance.PathLoad(filePath);
		
		while(loadinfo.ReturnObj == null)
		    yield return new WaitForEndOfFrame();
		
		GameObject enemy = loadinfo.ReturnObj;
		
		enemy.transform.position = loadVar.pos;
		enemy.transform.rotation = loadVar.rot;
		enemy.transform.parent = loadVar.parent;
		
		BaseCharInfo info = enemy.GetComponent<BaseCharInfo>();
		
		// Unlike CreateNpc, this skips Initialize when the prefab is already ready, and it applies
		// no paramID and no package-mode materials.
		if(info.ready == false)
			info.Initialize();
		
		while(info.ready == false)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if(loadVar.cbBefroeAdd != null)
			loadVar.cbBefroeAdd(enemy, loadVar.boxingObj);
		
		m_NpcMgr.Add(info);
		if(loadVar.cbFunc != null) // 로딩 시점에 NpcManager에 넣지 않고, 콜백의 파라메터로 넘김.
			loadVar.cbFunc(enemy, loadVar.boxingObj);
				
		yield return enemy;
	}

	public IEnumerator CreateNpcGroup(NpcLoadParameter loadVar)
	{
		// Here NpcTypeID is an index into m_NpcGroupTypes, not a list ID. An index at or past its
		// length yields false.
		if(loadVar.NpcTypeID >= m_NpcGroupTypes.Length)
		{
			DebugUtil.Error("NpcGenerator:CreateNpcGroup Error uTypeID = " + loadVar.NpcTypeID);
			yield return false;
			yield break;
		}

		NpcGroup npcGroup = ((GameObject)Instantiate(m_NpcGroupTypes[loadVar.NpcTypeID], loadVar.pos, loadVar.rot)).GetComponent<NpcGroup>();
		// The group runs its own coroutine to spawn its members; this coroutine only waits for
		// m_bSubMobLoadComplete.
		npcGroup.StartCoroutine(npcGroup.CreateSubMob());
		
		while(npcGroup.m_bSubMobLoadComplete == false)
			yield return new WaitForEndOfFrame();
		
		// 그룹 자체를 caching할 필요 없이 우호적으로 변화된 이후엔 그룹의 덕을 볼 이유가 없음..
		npcGroup.transform.parent = transform;
		
		// 생성된 제반 npc의 개체에 대한 정보를 갱신하며, addto npcMgr
		BaseCharInfo info = null;
		// Children without a BaseCharInfo are skipped. Each other child is waited on in turn,
		// added, and passed to cbFunc; cbBefroeAdd is not used for groups.
		for(int i=0; i<npcGroup.transform.childCount; i++)
		{
			Transform child = npcGroup.transform.GetChild(i);
			info = child.gameObject.GetComponent<BaseCharInfo>();
			if(info == null)
				continue;

			while(info.ready == false)
			{
				yield return new WaitForEndOfFrame();
			}
			
			m_NpcMgr.Add(info);
			if(loadVar.cbFunc != null) // 로딩 시점에 NpcManager에 넣지 않고, 콜백의 파라메터로 넘김.
				loadVar.cbFunc(info.gameObject, loadVar.boxingObj);
			
		}
		
		yield return true;
	}
	
	void OnDestroy()
	{
		ClearCashAll();	
	}
	
	public void RegistCash(int NpcTypeID)
	{
		m_cashList.Add(NpcTypeID);
	}
	
	string GetNpcPath(int npcID)
	{
		// Integer division picks the folder. IDs from 100000 to 199999 use NPC/, for example
		// 123456 / 100000 = 1. Others, such as 99999 or 200000, use Mob/.
		if(npcID / 100000 == 1)
			return "Data/Common/Prefabs/Char/NPC/";
		else
			return "Data/Common/Prefabs/Char/Mob/";
	}
	
	public void LoadCashAll()
	{
		if(useCashMode == false)
			return;
		
		StartCoroutine(LoadAllCash());
	}

	IEnumerator LoadAllCash()
	{
		DebugUtil.Log("LoadAllCash start");
		
		// Waits until the NPC list is loaded, because every queued ID is looked up in it.
		while(m_NpcMgr.m_listLoader.loadState != XML_LOAD_STATE.LOADED)
		{
		    yield return new WaitForEndOfFrame();
		}
		
		GameObject go = null;
		GameObject gameObj = null;
		BaseCharInfo info = null;
		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		foreach(int key in m_cashList)
		{
			NpcListData listData;
			if(m_NpcMgr.m_listLoader.GetData(key, out listData) == false)
			{
				DebugUtil.Error("NpcGenerator:LoadCashAll Error uTypeID = " + key);
				// A missing list entry ends the whole pass and later IDs are not cached, while a
				// failed file load skips only that ID.
				yield break;
			}
			
			string path = GetNpcPath(key) + listData.m_filepath;
			if(FileSystemUtil.Instance.LoadGameObject(path, out go) == false)
			{
				DebugUtil.Error("Can't find file = " + path);
			}
			// 디버깅용 
			if(go == null)
			{
				DebugUtil.Error("LoadCashAll error path = " + path);
				continue;
			}
			
			// The new instance, not the loaded asset, is initialized and stored, and CreateNpc
			// clones this instance.
			gameObj = (GameObject)Instantiate(go) as GameObject;
			// 생성된 오브젝트는 manage대상이 아니므로 따로 init..
			info = gameObj.GetComponent<BaseCharInfo>();
			info.Initialize();
			while(info.ready == false)
				yield return new WaitForEndOfFrame();
			
			// 패키지 모드인 경우 Asset Bundle로부터 머테리얼을 Setting. 
			if(bundleSys.packageMode)
			{				
				AnimationHandler ctrl = info.actorCtrler.aniStateController.aniHandler;
				Animation aniHandle = ctrl.aniHandle;
				SkinnedMeshRenderer[] rendererList = aniHandle.GetComponentsInChildren<SkinnedMeshRenderer>();
							
				// 모든 rendererlist에 대해...
				for(int i = 0; i < rendererList.Length; i++)
				{
					SkinnedMeshRenderer r = rendererList[i];
					
					// 머테리얼이 이미 Setting되어있지 않은 상황에서만.
					if(r.sharedMaterial == null)
					{
						Material mat = bundleSys.sceneDataLoader.GetNpcMaterialByName(listData.m_filepath, i);
						if(mat == null)
						{
							Debug.LogError("Can't file mat filePath = " + listData.m_filepath);
						}
					    r.sharedMaterial = mat;
					}
					
					if(r.sharedMesh == null )
					{
						Mesh mesh = bundleSys.sceneDataLoader.GetNpcMeshByName(listData.m_filepath, i);
						if(mesh == null)
						{
							Debug.LogError("Can't file mesh filePath = " + listData.m_filepath);
						}
						r.sharedMesh = mesh;
					}
	
				}
				
				// 패키지 모드에서는 그림자 머테리얼 다시 쏴줌.
				SimpleShadow shadow = info.GetComponentInChildren<SimpleShadow>();
				shadow.renderer.sharedMaterial = bundleSys.shareDataLoader.GetShadowMaterial();
			}

			m_cashDict.Add(key, gameObj);
		}
		
		DebugUtil.Log("LoadAllCash End");
	}
	
	public void ClearCashAll()
	{
		// Empties the queue of IDs that LoadAllCash reads.
		m_cashList.Clear();
	}
}
