/*
 * Keeps every NPC under one manager and splits the managed XZ area into a grid of Sector3D cells,
 * so that target queries only visit sectors whose state is active. Start loads the UI and drop
 * prefabs, builds the grid, then starts LoadXML. LoadXML waits for both XML loaders, registers the
 * child characters through ScanChild, and begins the 0.2 s sector update. The query methods either
 * walk the active sectors or scan the flat m_targetList directly. The drop and name-card helpers
 * instantiate the prefabs that Start loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
//
using Random = UnityEngine.Random;

public class NpcManager : MonoBehaviour
{
	/// <summary>
	/// Seconds between Update_LessFrequently calls, which move targets between sectors and refresh
	/// sector states.
	/// </summary>
	const float c_UpdateInterval = 0.2f;

	/// <summary>
	/// Set only after the XML loads, ScanChild and the repeating update have all started.
	/// </summary>
	bool m_ready;
	public bool ready
	{
		get{ return m_ready; }
	}
	
	//섹터 디버그 그리기 여부
	[SerializeField]
	bool m_sectorDraw = true;

	//자원 영역
	[SerializeField]
	Vector3 m_managed_start = new Vector3(-60.0f, 0.0f, -60.0f);
	[SerializeField]
	Vector3 m_managed_end = new Vector3(60.0f, 0.0f, 60.0f);
	[SerializeField]
	float m_infY = -10.0f;
	[SerializeField]
	float m_supY = 30.0f;


	//섹터 크기
	[SerializeField]
	Vector3 m_sector_size = new Vector3(10.0f, 10.0f, 10.0f);
	//섹터 카운트 영역
	Vector3 m_sector_count;
	
	//섹터의 네비그라운드 내부일 경우만 검출
	[SerializeField]
	bool m_useSectorCollide = true;
	//섹터의 집합
	Dictionary<int, Sector3D> m_sector = new Dictionary<int, Sector3D>();
	/// <summary>
	/// Guards ScanChild so that it runs once.
	/// </summary>
	npcScanState m_scanedChild;

	//모든 타겟
	HashSet<BaseCharInfo> m_targetList = new HashSet<BaseCharInfo>();
	/// <summary>
	/// Scratch set that each sector's UpdatePos fills with targets that left it. It is cleared at
	/// the start of every UpdateSectorList pass.
	/// </summary>
	HashSet<BaseCharInfo> m_outside_list = new HashSet<BaseCharInfo>();

	[SerializeField]
	SecterSearchingType m_searchingType;
	/// <summary>
	/// Reused by UpdateSectorState and reset with a fresh GetEnumerator on each call.
	/// </summary>
	Dictionary<int, Sector3D>.Enumerator m_sectorEnum;

	//hp ui
	[SerializeField]
	string m_npcHP_UI_Path;
	GameObject m_npcHP_UI_Instance;
	
	[SerializeField]
	string m_nameCard_UI_Path;
	GameObject m_nameCard_UI_Instance;
	[SerializeField]
	string m_menuNPCNameCard_UI_Path;
	GameObject m_menuNPCNameCard_UI_Instance;

	/// <summary>
	/// Holds citizen and menu NPC name cards alike, so HideNameCards reaches both kinds.
	/// </summary>
	LinkedList<NameCard> m_nameCardList = new LinkedList<NameCard>();
	/// <summary>
	/// Holds only menu NPC name cards, the ones whose lock state UpdateNameCardLock refreshes.
	/// </summary>
	LinkedList<MenuNPCNameCard> m_npcNameCardList = new LinkedList<MenuNPCNameCard>();

	// 재화 드랍 Object    //테스트용
	[SerializeField]
	string m_dropItemObjPath;
	GameObject m_dropItemObj_Instance;
	//코인 드랍.   drop item 초기화에서 코인도 초기화한다.
	[SerializeField]
	string[] m_dropCoinPath;
	GameObject[] m_dropCoin_Instance;

	// star 드랍 Object	 // 테스트용
	[SerializeField]
	string[] m_dropStarPaths;
	GameObject[] m_dropStars_Instance;


	//=============================
	//게임 생성시 게임 로직에 관련된 데이타 정보와 테이블에 관련된 정보
	public NpcGenerator m_Generator;
	public NpcParameterListXmlLoader m_parameterLoader;
	public NpcListLoader m_listLoader;

	void Start()
	{
		if( !string.IsNullOrEmpty(m_npcHP_UI_Path) )
		{
			m_npcHP_UI_Instance = FileSystemUtil.Load(m_npcHP_UI_Path) as GameObject;
			if( m_npcHP_UI_Instance == null )
			{
				DebugUtil.Error("NpcManager : file not exist path = " + m_npcHP_UI_Path);
			}
		}
		if (!string.IsNullOrEmpty (m_nameCard_UI_Path)) 
		{
			m_nameCard_UI_Instance = FileSystemUtil.Load(m_nameCard_UI_Path) as GameObject;
			if( m_nameCard_UI_Instance == null )
			{
				DebugUtil.Error("FriendsManager : file not exist path = " + m_nameCard_UI_Path);
			}
		}
		if (!string.IsNullOrEmpty (m_menuNPCNameCard_UI_Path)) 
		{
			m_menuNPCNameCard_UI_Instance = FileSystemUtil.Load(m_menuNPCNameCard_UI_Path) as GameObject;
			if( m_menuNPCNameCard_UI_Instance == null )
			{
				DebugUtil.Error("FriendsManager : file not exist path = " + m_menuNPCNameCard_UI_Path);
			}
		}

		// Drop prefabs are loaded here so that ProcessDrop, ProcessDropCoin and ProcessDropStar
		// can instantiate them later without loading.
		InitDropItem();
		InitDropCoin();		//코인드랍 초기화
		InitDropStar ();

		// The grid must exist before LoadXML reaches ScanChild, because Add looks each target up
		// by its sector key.
		MakeSector();

		StartCoroutine(LoadXML());
	}

	/// <summary>
	/// Runs the two loaders strictly in order. A loader already past NONE is not started again,
	/// only waited on while LOADING.
	/// </summary>
	IEnumerator LoadXML()
	{
		if(m_parameterLoader.loadState == XML_LOAD_STATE.NONE)
		{
			m_parameterLoader.Load();
		}
		while(m_parameterLoader.loadState == XML_LOAD_STATE.LOADING)
		{
			yield return new WaitForEndOfFrame();
		}
		if(m_listLoader.loadState == XML_LOAD_STATE.NONE)
		{
			m_listLoader.Load();
		}
		while(m_listLoader.loadState == XML_LOAD_STATE.LOADING)
		{
			yield return new WaitForEndOfFrame();
		}

		// NPCs are registered only after both tables are loaded, and the sector update starts
		// after that, so it never runs before targets exist.
		ScanChild();
		InvokeRepeating("Update_LessFrequently", 0, c_UpdateInterval);
		m_ready = true;
	}

	/// <summary>
	/// Worked count with the defaults: (60 - (-60)) / 10 = 12 columns on x and 12 on z. With start
	/// -55, end 55 and size 10, 110 / 10 = 11 and -55 % 10 = -5 is non-zero, so one column is
	/// added, giving 12. The y count is always 1.
	/// </summary>
	void MakeSector()
	{
		m_sector_count.y = 1;
		m_sector_count.x = (m_managed_end.x - m_managed_start.x)/m_sector_size.x;
		if(m_managed_start.x < 0 && (m_managed_start.x % m_sector_size.x) != 0)
		{
			 m_sector_count.x += 1;
		}
		
		m_sector_count.z = (m_managed_end.z - m_managed_start.z)/m_sector_size.z;
		if(m_managed_start.z < 0 && (m_managed_start.z % m_sector_size.z) != 0)
		{
			 m_sector_count.z += 1;
		}

		// Abs keeps the counts positive when end lies below start.
		m_sector_count.x = Mathf.Abs(m_sector_count.x);
		m_sector_count.y = Mathf.Abs(m_sector_count.y);
		m_sector_count.z = Mathf.Abs(m_sector_count.z);

		float x=0.0f, z=0.0f;
		Vector3 sectorMinPos = Vector3.zero;
		Vector3 sectorMaxPos = Vector3.one;
		int key = -1;

		// The int casts drop any fraction left in the counts, so a partial last cell is not built.
		for(int i=0; i<(int)m_sector_count.x; ++i)
		{
			for(int j=0; j<(int)m_sector_count.z; ++j)
			{
				x = m_managed_start.x + (i*m_sector_size.x);
				z = m_managed_start.z + (j*m_sector_size.z);
				sectorMinPos = new Vector3(x, m_infY, z);
				sectorMaxPos = new Vector3(x+m_sector_size.x, m_supY, z + m_sector_size.z);
				// With m_useSectorCollide set, a cell whose box from m_infY to m_supY does not
				// touch the ground layer is skipped. This leaves gaps in the key range, which
				// explains why lookups use TryGetValue or ContainsKey.
				if(m_useSectorCollide && SystemUtil.testCollideCapsule(sectorMinPos, sectorMaxPos, SystemManager.Instance.navAgentMgr.Ground_layerMask) == false)
				{
					continue;
				}

				// Row-major key, column i times the z count plus row j. In the 12 by 12 grid, cell
				// (6, 6) gets key 78.
				key = (int)((i*m_sector_count.z) + j);

				m_sector[key] = new Sector3D(sectorMinPos, sectorMaxPos, m_searchingType);
			}
		}
		
	}


	/// <summary>
	/// Maps a world point to the same key that MakeSector used. For example, (0, 0, 0) gives xNum 6
	/// and zNum 6, so key 6 * 12 + 6 = 78. The casts truncate, and y is ignored.
	/// </summary>
	int CalcSecterNumber(Vector3 point)
	{
		//섹터 가로의 번호
		int xNum = (int)((point.x - m_managed_start.x)/m_sector_size.x);
		//섹터 세로의 번호
		int zNum = (int)((point.z - m_managed_start.z)/m_sector_size.z);
		//전체 배열에서 해당 섹터의 인덱스
		return (int)((xNum*m_sector_count.z) + zNum);
	}

	/// <summary>
	/// Only drops the references to the loaded prefabs; nothing is destroyed here.
	/// </summary>
	void OnDestroy()
	{
		m_npcHP_UI_Instance = null;
		m_nameCard_UI_Instance = null;
		m_menuNPCNameCard_UI_Instance = null;
		m_dropItemObj_Instance= null;
	}

	/// <summary>
	/// Registers every BaseCharInfo under this object, including inactive ones, after calling
	/// Initialize on each.
	/// </summary>
	public void ScanChild()
	{
		if(m_scanedChild != npcScanState.none)
		{	
			return ;
		}
		m_scanedChild = npcScanState.scanning;
		BaseCharInfo[] childInfo = transform.GetComponentsInChildren<BaseCharInfo>(); //얘를 하이라키에 깔려있는 몬스터들이 불러온다

		// When nothing is found, the state stays scanning rather than none, so later calls also
		// return at the guard.
		if (childInfo == null || childInfo.Length == 0)
		{
			DebugUtil.Log("No Targets!");
			return;
		}
		foreach (BaseCharInfo target in childInfo)
		{
			target.Initialize();
			Add(target);
		}	
		m_scanedChild = npcScanState.scanned;
	}

	//관련된 타겟을 다 교차해서 받아갔다.
	public BaseCharInfo GetIntersectListForAttackRange(BaseCharInfo seeker, float range, HashSet<GameObject> exceptionList)
	{
		// targetNpc and distance are passed by ref through every active sector, so each sector
		// sees the best result left by the sectors before it. Which sector wins therefore depends
		// on the dictionary's enumeration order only through that shared state.
		BaseCharInfo targetNpc = null;
		float distance = 0.0f;
		
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			//state변수로 체크하기에는 state변수가 Manager에 의해 바뀌므로 불안정하다고 판단
			if(enumerator.Current.Value.state != SectorState.PC_Active && enumerator.Current.Value.state != SectorState.Cam_Active)
			{
				continue;
			}

			// Only sectors in PC_Active or Cam_Active state are searched.
			enumerator.Current.Value.GetIntersectListForAttackRange(seeker, range, exceptionList, ref targetNpc, ref distance);
		}


		return targetNpc;
	}

	public BaseCombatAgent GetIntersectListForAttackOne(Char_Identity callerIdentity, BoundCheck chekBound)
	{
		// startIntersect is called once before the sector walk, so every sector tests against the
		// same prepared bound.
		chekBound.startIntersect();
		BaseCharInfo targetNpc = null;
		float distance = 0.0f;
		
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value.state != SectorState.PC_Active)
			{
				continue;
			}

			// Unlike the range query, this one searches PC_Active sectors only.
			enumerator.Current.Value.GetIntersectListForAttackOne(callerIdentity, chekBound, ref targetNpc, ref distance);
		}

		if(targetNpc != null)
		{
			return targetNpc.m_combatAgent;
		}
		return null;
	}
	/// <summary>
	/// Clears the caller's set first, then lets each PC_Active sector add the agents it finds.
	/// </summary>
	public void GetIntersectListForAttack(Char_Identity callerIdentity, BoundCheck chekBound, HashSet<BaseCombatAgent> targetList)
	{
		targetList.Clear();
		chekBound.startIntersect();
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value.state != SectorState.PC_Active)
			{
				continue;
			}

			enumerator.Current.Value.GetIntersectListForAttack(callerIdentity, chekBound, targetList);
		}
	}

	/// <summary>
	/// shortest is not reset, so any value the caller passes in is the starting candidate. The
	/// returned distance is whatever the sectors leave in the shared ref, starting from 0.
	/// </summary>
	public float GetIntersectListForMenu(Vector3 srcPos, BoundCheck chekBound, ref BaseCharInfo shortest)
	{
		chekBound.startIntersect();
		float distance = 0;
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value.state != SectorState.PC_Active)
			{
				continue;
			}

			enumerator.Current.Value.GetIntersectListForMenu(chekBound, ref shortest, ref distance);
		}
		return distance;
	}
	/// <summary>
	/// The target always joins m_targetList. The HP bar, the sector check and the mission attack
	/// rule apply only in Mission and Town scenes. The method always returns true.
	/// </summary>
	public bool Add(BaseCharInfo target)
	{
		m_targetList.Add(target);
		// Outside these two scenes the target is listed but gets no HP bar and no sector lookup.
		if(SystemManager.Instance.sceneMain.sceneid == SCENE_ID.Mission || SystemManager.Instance.sceneMain.sceneid == SCENE_ID.Town)
		{
			AddNpcHP_UI( target );
			int key = CalcSecterNumber(target.transform.position);
			// No sector takes the target if it stands in a cell that was skipped for not touching
			// the ground, or if it stands outside the managed area.
			Sector3D sector;
			if(m_sector.TryGetValue(key, out sector) == false || sector.CheckInside(target) == false)
			{
				DebugUtil.Warning("Something wrong");
			}
			if(SystemManager.Instance.sceneMain.sceneid == SCENE_ID.Mission)
			{
				MissionSceneMain curScene = SystemManager.Instance.missionSceneMain;
				if(curScene.m_RuleMgr!=null && SystemManager.Instance.userInfo.user.CanAttackable(target.charIdentity))
				{
					curScene.m_RuleMgr.CheckValidAttackable(target);
				}
			}
		}
		// Always true; the sector warning does not change the result.
		return true;
	}

	/// <summary>
	/// Removal from m_targetList happens even when no sector matches the key.
	/// </summary>
	public bool Remove(BaseCharInfo charInfo)
	{
		// As in Add, the key is taken from the current position, so the character must still be
		// inside the sector the key names; a key with no sector is skipped.
		int key = CalcSecterNumber(charInfo.transform.position);
		Sector3D sector;
		if(m_sector.TryGetValue(key, out sector))
		{
			sector.Remove(charInfo);
		}
		m_targetList.Remove(charInfo);
		return true;
	}


	/// <summary>
	/// Sums GetCount over the sectors in PC_Active or Cam_Active state, so NPCs in inactive sectors
	/// are not counted.
	/// </summary>
	public int GetCount()
	{
		int count = 0;
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			//state변수로 체크하기에는 state변수가 Manager에 의해 바뀌므로 불안정하다고 판단
			if(enumerator.Current.Value.state != SectorState.PC_Active && enumerator.Current.Value.state != SectorState.Cam_Active)
			{
				continue;
			}

			count += enumerator.Current.Value.GetCount();
		}
		return count;
	}

	/// <summary>
	/// Walks all registered targets regardless of sector state. It skips null, menuable and dead
	/// ones. The set is not cleared, so results add to what the caller already holds.
	/// </summary>
	public void ScanInRange(Vector3 pos, float range, HashSet<BaseCombatAgent> targetList)
	{
		float distance = 0;
		foreach (BaseCharInfo target in m_targetList)
		{
			if(target == null)
			{
				continue;
			}
			if(target.menuable)
			{
				continue;
			}
			if(target.alive == false)
			{
				continue;
			}
			distance = Vector3.Distance(target.transform.position, pos);
			// Strictly less than, so a target at exactly range is left out.
			if (distance < range)
			{
				targetList.Add(target.m_combatAgent);
			}
		}
	}
	/// <summary>
	/// Same filter as the position overload, but measures to the point that the target's
	/// actorCollider reports for the caller instead of the target's pivot.
	/// </summary>
	public void ScanInRange(Transform callerTransform, float range, HashSet<BaseCombatAgent> targetList)
	{
		float distance = 0;
		Vector3 srcPos = callerTransform.position;
		Vector3 destPos = Vector3.zero;
		foreach (BaseCharInfo target in m_targetList)
		{
			if(target == null)
			{
				continue;
			}
			if(target.menuable)
			{
				continue;
			}
			if(target.alive == false)
			{
				continue;
			}
			destPos = target.actorCollider.GetLookPos(callerTransform);
			distance = Vector3.Distance(destPos, srcPos);

			if (distance < range)
			{
				targetList.Add(target.m_combatAgent);
			}
		}
	}
	/// <summary>
	/// Clears the set, then delegates to each sector in PC_Active or Cam_Active state.
	/// </summary>
	public void IntersectInRange(Transform callerTransform, BaseCharInfo seeker, float range, HashSet<BaseCombatAgent> targetList)
	{
		targetList.Clear();
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value.state != SectorState.PC_Active && enumerator.Current.Value.state != SectorState.Cam_Active)
			{
				continue;
			}

			enumerator.Current.Value.IntersectInRange(callerTransform, seeker, range, targetList);
		}
	}
	/// <summary>
	/// Collider-based variant of the sector walk above, with the same clearing and state filter.
	/// </summary>
	public void IntersectInRange(BaseCharInfo seeker, Collider callerCollider, HashSet<BaseCombatAgent> targetList)
	{
		targetList.Clear();
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			if(enumerator.Current.Value.state != SectorState.PC_Active && enumerator.Current.Value.state != SectorState.Cam_Active)
			{
				continue;
			}

			enumerator.Current.Value.IntersectInRange(seeker, callerCollider, targetList);
		}
	}
	/// <summary>
	/// Every registered target is told, including the dead one if it is still listed. A new
	/// CombatNotifyInfo is built for each target.
	/// </summary>
	public void ClearTargetByDead(BaseCombatAgent DeadTarget)
	{
		foreach (BaseCharInfo target in m_targetList)
		{
			CombatNotifyInfo info = new CombatNotifyInfo();
			info.notifyType = CombatNotifyType.OnTargetDie;
			info.caller = DeadTarget;
			info.damage = 0; // 상관없다.
			target.notifyObservers(info);
		}
	}

	/// <summary>
	/// Null targets are passed over silently. A target missing its controller, animation controller
	/// or handler only logs a warning and is not paused. Always returns true.
	/// </summary>
	public bool Pause(bool pause)
	{
		foreach (BaseCharInfo target in m_targetList)
		{
			if (target == null)
			{
			}
			else if (target.actorCtrler == null)
			{
				DebugUtil.Warning("can't pause 1");
			}
			else if (target.actorCtrler.aniStateController == null)
			{
				DebugUtil.Warning("can't pause 2");
			}
			else if (target.actorCtrler.aniStateController.aniHandler == null)
			{
				DebugUtil.Warning("can't pause 3");
			}
			else
			{
				// 애니메이션 포즈 
				target.actorCtrler.aniStateController.aniHandler.PauseAniAll(pause);

				// 이펙트 포즈
				target.reactor.gameEffectManager.GamePause();
			}
		}

		return true;
	}

	public void StopImmediate()
	{
		// One message object is pushed to the current state of every target.
		BaseGameMsg msg = new BaseGameMsg(GameMsgType.Msg_StopImmediate);
		ActorFSMState curState = null;
		foreach (BaseCharInfo target in m_targetList)
		{
			if (target == null)
			{
				continue;
			}
			else
			{
				// 패스 
				if (target.pathAgent != null)
				{
					target.pathAgent.StopPath();
				}
				// FSM즉시종료 
				if (target.fsmAgent != null)
				{
					curState = target.fsmAgent.GetCurState();
					curState.Push(msg);
					// The FSM is updated right after the push, so the stop is handled now instead
					// of on the target's next own update.
					target.fsmAgent.Update();
				}
			}
		}
	}

	/// <summary>
	/// Destroys each registered character, then empties the target and name-card lists. The sector
	/// dictionary is left as is.
	/// </summary>
	public void ClearListAll()
	{
		foreach (BaseCharInfo target in m_targetList)
		{
			if (target == null)
			{
				continue;
			}
			else
			{
				target.DestroySelf();
			}
		}

		m_targetList.Clear();
		m_nameCardList.Clear();
		m_npcNameCardList.Clear();
	}

	#region ACCESSORS

	/// <summary>
	/// Does nothing until Start has loaded the HP bar prefab. linkChar must be an NpcInfo, because
	/// the cast at the end throws otherwise.
	/// </summary>
	void AddNpcHP_UI(BaseCharInfo linkChar)
	{
		if( m_npcHP_UI_Instance == null )
		{
			return;
		}
		GameObject obj = GameObject.Instantiate( m_npcHP_UI_Instance ) as GameObject;
		NpcLifeGage script = obj.GetComponent<NpcLifeGage>() as NpcLifeGage;
		script.InitializeUI( linkChar );
		// Parenting the bar to the character makes it move with the character.
		obj.transform.parent = linkChar.transform;
		obj.name = linkChar.name + "'s " + obj.name;
		( ( NpcInfo )linkChar ).lifeUI = script;	// 다이렉트 접근을 위해서 추가한 코드..
	}

	#endregion

	#region MONO

	/// <summary>
	/// The sector debug drawing runs every frame, but only in the editor and while m_sectorDraw is
	/// on.
	/// </summary>
	void Update()
	{
		if (Application.isEditor && m_sectorDraw)
		{
			UpdateDebug();
		}
	}

	void Update_LessFrequently()
	{
		// Sector maintenance pauses during scene loading.
		if (SceneController.Instance.loading)
			return;


		// Targets are moved to their new sectors before the states are recomputed, so each state
		// reflects the current membership.
		UpdateSectorList();
		UpdateSectorState();
	}

	#endregion

	#region UPDATE

	
	void UpdateDebug()
	{
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			enumerator.Current.Value.Draw();
		}
	
	}
	
	void UpdateSectorState()
	{
		m_sectorEnum = m_sector.GetEnumerator();
		while(m_sectorEnum.MoveNext())
		{
			m_sectorEnum.Current.Value.UpdateState();
		}
	}
	
	/// <summary>
	/// For each sector, UpdatePos collects the targets that have left it. Each collected target is
	/// then added to the sector at its current position's key.
	/// </summary>
	void UpdateSectorList()
	{
		int key;
		m_outside_list.Clear();
			
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		Sector3D sector = null;
		while(enumerator.MoveNext())
		{
			sector = enumerator.Current.Value;
			sector.UpdatePos(m_outside_list );
			
			
			//타 섹터에서 검출된 타겟을 이동시키자
			foreach (BaseCharInfo target in m_outside_list)
			{
				//아예 검색 대상의 범위가 벗어난 녀석은 제외시킨다.
				key = CalcSecterNumber(target.transform.position);
				// A key with no sector means the target is outside the grid or in a skipped cell.
				// The error is logged and Debug.Break pauses the editor.
				if(m_sector.ContainsKey(key) == false)
				{
					DebugUtil.Error("this mob is invalid name = " + target.name);
					Debug.Break();
					continue;
				}
				
				//새로운 섹터로 위치를 변경해준다.
				m_sector[key].Add(target);
			}
		}

	}
	#endregion
	#region ATTACK	
	void InitDropItem()						//초기화 해주기.
	{
		if( !string.IsNullOrEmpty(m_dropItemObjPath) )
		{
			BundleLoadSystem bundleLoadSys = SystemManager.Instance.bundleLoadSystem;
			string path = m_dropItemObjPath;
			m_dropItemObj_Instance = FileSystemUtil.Load(path) as GameObject;
			if( m_dropItemObj_Instance == null )
			{
				DebugUtil.Error( "NpcManager : InitDropItem file not exist path = " + m_dropItemObjPath );
			}
		}
	}

	/// <summary>
	/// Requires InitDropItem to have loaded m_dropItemObj_Instance. The new object is placed at
	/// pos, given pocket_index, and then thrown.
	/// </summary>
	public DropItemTrigger ProcessDrop(int pocket_index, Vector3 pos)		// 한조각 드랍. 
	{
		GameObject obj = GameObject.Instantiate(m_dropItemObj_Instance) as GameObject;
		obj.transform.position = pos;
		DropItemTrigger script = obj.GetComponent<DropItemTrigger>();
		script.pocket_index = pocket_index;
		script.DoThrow();
		return script;
	}

	/// <summary>
	/// The instance array matches m_dropCoinPath one to one, so an empty path leaves a null slot at
	/// that coin_id.
	/// </summary>
	void InitDropCoin()						// 코인 초기화.
	{
		m_dropCoin_Instance = new GameObject[m_dropCoinPath.Length];
		BundleLoadSystem bundleLoadSys = SystemManager.Instance.bundleLoadSystem;

		for(int i=0;i<m_dropCoinPath.Length; i++)
		{
			if( string.IsNullOrEmpty(m_dropCoinPath[i]) ){
				continue;
			}
			string path = m_dropCoinPath[i];
			m_dropCoin_Instance[i] = FileSystemUtil.Load(path) as GameObject;
			if( m_dropCoin_Instance[i] == null )
			{
				DebugUtil.Error( "NpcManager : InitDropCoin file not exist path = " + m_dropCoinPath[i] );
			}
		}
	}

	public float GetCoinSize(int coin_id)						// 특정 코인의 사이즈 ( 화면 포지션 계산용 ) 
	{
		// sqrMagnitude of the bounds size is the squared diagonal, so a 1x1x1 collider gives 3,
		// not about 1.73.
		float size = m_dropCoin_Instance[coin_id].collider.bounds.size.sqrMagnitude;
		return size;
	}
	
	/// <summary>
	/// coin_id indexes the array built in InitDropCoin. Only the position is set here.
	/// </summary>
	public DropCoinTrigger ProcessDropCoin(int coin_id, Vector3 pos)			// 코인 떨구기.
	{
		GameObject obj = GameObject.Instantiate(m_dropCoin_Instance[coin_id]) as GameObject;
		obj.transform.position = pos;
		DropCoinTrigger script = obj.GetComponent<DropCoinTrigger>();
		return script;
	}

	/// <summary>
	/// Mirrors InitDropCoin, with one slot per entry of m_dropStarPaths and a null slot for each
	/// empty path.
	/// </summary>
	void InitDropStar()						// 초기화.
	{
		m_dropStars_Instance = new GameObject[m_dropStarPaths.Length];
		BundleLoadSystem bundleLoadSys = SystemManager.Instance.bundleLoadSystem;
		for(int i=0;i<m_dropStarPaths.Length; i++){
						if( string.IsNullOrEmpty(m_dropStarPaths[i]) ){
								continue;
						}
						string path = m_dropStarPaths[i];
						m_dropStars_Instance[i] = FileSystemUtil.Load(path) as GameObject;
						if( m_dropStars_Instance[i] == null )
						{
								DebugUtil.Error( "NpcManager : InitDropStar file not exist path = " + path );
						}
		}
	}

	/// <summary>
	/// Unlike GetCoinSize, this returns the diagonal itself, so a 1x1x1 collider gives about 1.73.
	/// </summary>
	public float GetStarSize(int star_id)						// 특정 별의 사이즈 ( 화면 포지션 계산용 ) 
	{
		float size = m_dropStars_Instance[star_id].collider.bounds.size.magnitude;			// magnitude + 직접 접근... 
		return size;
	}

	/// <summary>
	/// star_id indexes the array built in InitDropStar. Only the position is set here.
	/// </summary>
	public DropStarTrigger ProcessDropStar(int star_id, Vector3 pos)			// 별 떨구기.
	{
		GameObject obj = GameObject.Instantiate(m_dropStars_Instance[star_id]) as GameObject;
		obj.transform.position = pos;
		DropStarTrigger script = obj.GetComponent<DropStarTrigger>();
		return script;
	}
	#endregion

	#region UI_NameCard

	/// <summary>
	/// Requires linkChar to be a CitizenCharInfo, because the cast throws otherwise. The card's
	/// message comes from that citizen's profile, not from data.
	/// </summary>
	public void AddCitizenNameCard(BaseCharInfo linkChar, string strName, Friend data)
	{
		if( m_nameCard_UI_Instance == null )
		{
			return;
		}
		GameObject obj = GameObject.Instantiate( m_nameCard_UI_Instance ) as GameObject;
		CitizenNameCard script = obj.GetComponent<CitizenNameCard>() as CitizenNameCard;
		CitizenCharInfo citizen = (CitizenCharInfo)linkChar;
		FriendProfile friend = citizen.Profile;
		script.ReadyForPicture( data );
		script.InitializeUI( linkChar, strName );
		script.Message = friend.msg;
		obj.transform.parent = linkChar.transform;
		obj.name = linkChar.name + "'s " + obj.name;
		// Only m_nameCardList holds citizen cards, so UpdateNameCardLock skips them.
		m_nameCardList.AddLast( script );
	}
	public void AddMenuNPCNameCard(BaseCharInfo linkChar, Manuable menuable, string strName = "")
	{
		if( m_menuNPCNameCard_UI_Instance == null )
		{
			return;
		}

		GameObject obj = (GameObject)GameObject.Instantiate( m_menuNPCNameCard_UI_Instance );
		MenuNPCNameCard script = obj.GetComponent<MenuNPCNameCard>();
		script.InitializeUI( linkChar, strName );
		script.menuable = menuable;
		obj.transform.parent = linkChar.transform;
		obj.name = linkChar.name + "'s namecard";
		// The card goes into both lists, so it is both hidden with all cards and lock-updated with
		// the menu cards.
		m_nameCardList.AddLast( script );
		m_npcNameCardList.AddLast(script);
	}

	public void HideNameCards(bool value)
	{
		foreach(NameCard card in m_nameCardList)
		{
			card.Hide(value);
		}
	}
	
	public void UpdateNameCardLock()
	{
		foreach (MenuNPCNameCard card in m_npcNameCardList)
		{
			card.UpdateLock();
		}
	}
	
	#endregion


	/// <summary>
	/// Only sectors in PC_Active or Cam_Active state have their NPC AI stopped.
	/// </summary>
	public void StopNpcAIAll()
	{
		Dictionary<int, Sector3D>.Enumerator enumerator = m_sector.GetEnumerator();
		while(enumerator.MoveNext())
		{
			//state변수로 체크하기에는 state변수가 Manager에 의해 바뀌므로 불안정하다고 판단
			if(enumerator.Current.Value.state != SectorState.PC_Active && enumerator.Current.Value.state != SectorState.Cam_Active)
			{
				continue;
			}

			enumerator.Current.Value.StopNpcAIAll();
		}
	
	
	}

}
