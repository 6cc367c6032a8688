/*
 * Runs a boss-rush mission scene. Once the NPC manager is ready, it spawns each listed boss at its
 * indexed position and adds it to the defeat-list rule. In package mode, the boss and subordinate
 * resources are queued and loaded first. It then loads one subordinate NPC and clones it into a
 * pool, dealt round-robin across platoon queues. Each frame after the pool exists, it drops one
 * queued subordinate onto the field while fewer than m_fieldCount are out, tracked by instance ID.
 * A subordinate that disappears is resurrected and requeued, and once the time limit passes the
 * bosses are buffed every interval.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossEventSceneMain : MissionSceneMain
{
	/// <summary>
	/// Mission rule cast once in Init; every boss is added to its list as it loads.
	/// </summary>
	Defeat_List_Rule m_listRule;

	[SerializeField]
	Transform[] m_bossPositions;

	[SerializeField]
	Transform[] m_subordinatesPosition;

	[SerializeField]
	Transform[] m_dropPosition;


	[SerializeField]
	SubordinatePlatoon[] m_subordinateCompany;

	[SerializeField]
	private float m_subordinateFindRange = 7.0f;

	[SerializeField]
	private int m_subordinateCashCount = 20;

	[SerializeField]
	private int m_fieldCount = 10;

	/// <summary>
	/// Starts at -1 so the first GetNextPlatoon call returns platoon 0.
	/// </summary>
	private int m_curPlatoonID = -1;

	/// <summary>
	/// Subordinates currently on the field, keyed by GameObject instance ID; its count against
	/// m_fieldCount decides whether another one spawns.
	/// </summary>
	private Dictionary<int, SubordinateInfo> m_fieldSubordinates = new Dictionary<int, SubordinateInfo >();

	[SerializeField]
	private float m_timeLimit = 180;		// 제한시간

	[SerializeField]
	private float m_timeLimitEffectInterval = 10;	//버프 효과 발동

	[SerializeField]
	private float m_timeLimitAttackPointUp = 1.2f;	//공격력 상승 효과치

	[SerializeField]
	private float m_timeLimitSizeValue = 1.2f;		//크기효과

	/// <summary>
	/// Upper bound for the attack multiplier computed on repeat buffs in UpdateTimeLimit.
	/// </summary>
	[SerializeField]
	private float m_timeLimitAP_Max = 3;

	[SerializeField]
	private float m_timeLimitSize_Max = 2;
	


	private List<NpcInfo> m_bossNpcs = new List<NpcInfo>();

	/// <summary>
	/// Parallel to m_bossNpcs by index; a null entry means that boss has not been buffed yet.
	/// </summary>
	private List<BaseBuffEffect> m_bossBufs = new List<BaseBuffEffect>();

	/// <summary>
	/// Set only after the subordinate pool is built; until then UpdateSceneMain neither spawns nor
	/// checks the time limit.
	/// </summary>
	private bool m_spawnReady = false;

	/// <summary>
	/// UpdateTimeLimit overwrites this with seconds elapsed since mission start, which it compares
	/// with m_timeLimit.
	/// </summary>
	[SerializeField] private float m_timeRemain = 0;
	private float m_missionStartTime;
	/// <summary>
	/// Starts at 0, so once the limit has passed the first buff fires immediately if Time.time is
	/// at least the interval (e.g. at 180s with interval 10).
	/// </summary>
	[SerializeField] private float m_lastUpdateTime;

	protected override void Init()
	{
		base.Init();

		// The cast throws InvalidCastException if the rule is any other type.
		m_listRule = (Defeat_List_Rule)m_RuleMgr.rule;

		if( SystemManager.Instance.bundleLoadSystem.packageMode )
		{
			StartCoroutine( PrepareResource() );
		}
		else
		{
			StartCoroutine( LoadData() );
		}
	}

	IEnumerator PrepareResource()
	{
		// NPC list lookups below need the manager's loader to be ready.
		while( npcMgr.ready == false )
			yield return new WaitForEndOfFrame();

		BundleLoadSystem bundleSys = SystemManager.Instance.bundleLoadSystem;
		BossRushData selectData = SystemManager.Instance.bossRushData.GetBossRushData( SceneController.Instance.m_select_mCode );

		for( int i = 0; i < selectData.bossList.Length; ++i )
		{
			NpcListData listData = null;
			// Bosses with no list entry are skipped and get no resources queued.
			if( npcMgr.m_listLoader.GetData( selectData.bossList[i].id, out listData ) == false )
				continue;

			string npcName = listData.m_filepath;
			bundleSys.sceneDataLoader.MakeNpcResourceListByNpcName( npcName );
		}

		NpcListData sub_listData = null;
		if( npcMgr.m_listLoader.GetData( selectData.subordinate.id, out sub_listData ) == true )
		{
			string npcName = sub_listData.m_filepath;
			bundleSys.sceneDataLoader.MakeNpcResourceListByNpcName( npcName );
		}			
		// When loading finishes, OnNpcPackdataLoaded runs LoadData, so both paths end in the same
		// spawn step.
		bundleSys.sceneDataLoader.StartNpcResourceLoadForCash( OnNpcPackdataLoaded );
	}

	public void OnNpcPackdataLoaded()
	{
		Debug.Log( "OnNpcPackdataLoaded");
		StartCoroutine( LoadData() );
	}

	IEnumerator LoadData()
	{
		while( npcMgr.ready == false )
			yield return new WaitForEndOfFrame();

		BossRushData selectData = SystemManager.Instance.bossRushData.GetBossRushData( SceneController.Instance.m_select_mCode );

		for( int i = 0; i < selectData.bossList.Length; ++i )
		{
			// Boss i uses m_bossPositions[i], so there must be at least as many positions as
			// bosses.
			CreateBoss( selectData.bossList[i].id, i, selectData.bossList[i].paramCode );
		}

		InitSubordinates( selectData.subordinate.id , selectData.subordinate.paramCode );

		// The mission clock starts here, while boss and subordinate creation may still be running
		// as coroutines.
		m_missionStartTime = Time.time;
		m_timeRemain = m_timeLimit;
	}

	public void CreateBoss( int type, int index, int paramID )
	{
		NpcLoadParameter param = new NpcLoadParameter();
		param.NpcTypeID = type;
		param.pos = m_bossPositions[index].position;
		param.rot = m_bossPositions[index].rotation;
		param.cbBefroeAdd = BossLoadCompleteBeforeAdd;
		param.parent = npcMgr.transform;
		param.paramID = paramID;
		// The index travels with the request as boxingObj; BossLoadCompleteBeforeAdd does not read
		// it.
		param.boxingObj = index;
		npcMgr.m_Generator.StartCoroutine("CreateNpc", param );
	}
	public void BossLoadCompleteBeforeAdd( GameObject obj, object boxingObj )
	{
		NpcInfo npc = obj.GetComponent<NpcInfo>();

		m_listRule.AddList( npc );
		m_bossNpcs.Add(npc);
	}
	
	// only one time
	void InitSubordinates( int type, int paramID )
	{
		// With no positions there are no platoons, no subordinate load, and m_spawnReady stays
		// false.
		if( m_subordinatesPosition.Length == 0 )
			return;

		// Replaces any serialized platoons with one empty platoon per subordinate position.
		m_subordinateCompany = new SubordinatePlatoon[m_subordinatesPosition.Length];
		Vector3 pos = Vector3.zero;
		for( int i = 0; i < m_subordinateCompany.Length;++i )
		{
			m_subordinateCompany[i] = new SubordinatePlatoon();
			pos = m_subordinatesPosition[i].position;
			pos.y = -1000.0f;
		}
	

		NpcLoadParameter param = new NpcLoadParameter();
		param.NpcTypeID = type;
		param.cbBefroeAdd = SubordinateLoadCompleteCB;
		param.paramID = paramID;
		npcMgr.m_Generator.StartCoroutine("CreateNpc", param );
	}
	
	public void SubordinateLoadCompleteCB( GameObject obj, object boxingObj )
	{
		SubordinateInfo info = null;
		GameObject new_obj = null;
		int platoonId = -1;
		// The loaded object is reused as entry 0; the others are clones of it.
		for ( int i = 0; i < m_subordinateCashCount ; ++i )
		{
			info = new SubordinateInfo();
			if( i == 0 )
				new_obj = obj;
			else
				new_obj = (GameObject)Instantiate( obj );

			// Round-robin by index: 20 clones over 3 platoons gives 7, 7 and 6 entries.
			platoonId = i % m_subordinateCompany.Length;
			info.m_char = new_obj.GetComponent<NpcInfo>();
					
			if( info.m_char.ready == false )
				info.m_char.Initialize();

			if( info.m_char == null )
			{
				DebugUtil.Error("something wrong~", false);
				continue;
			}
			info.m_char.name = info.m_char.name + "_" + i;
			info.m_char.transform.position = m_subordinatesPosition[platoonId].position;
			info.m_char.transform.rotation = m_subordinatesPosition[platoonId].rotation;
			// Queued subordinates wait parented under their platoon's position.
			info.m_char.transform.parent = m_subordinatesPosition[platoonId];

			// Disappearance is routed to DisappearCallBack, which recycles the character into a
			// queue.
			info.m_char.fsmAgent.disappearCB = DisappearCallBack;
			info.m_char.fsmAgent.findRange = m_subordinateFindRange;
			m_subordinateCompany[platoonId].m_queSubordinate.Enqueue( info );

			// Kept off while queued; nothing in this class turns it back on.
			info.m_char.fsmAgent.autoAttack = false;
		}

		m_spawnReady = true;
	}

	int GetNextPlatoon()
	{
		m_curPlatoonID++;

		// Wraps around, e.g. with 3 platoons it cycles 0, 1, 2, 0.
		if( m_curPlatoonID >= m_subordinateCompany.Length )
			m_curPlatoonID = 0;

		return m_curPlatoonID;
	}

	public void DoSubordinateSpawn()
	{
		int platoonId = GetNextPlatoon();

		// The chosen platoon's queue must hold an entry; Queue.Dequeue throws
		// InvalidOperationException when empty.
		SubordinateInfo info = m_subordinateCompany[platoonId].m_queSubordinate.Dequeue();
		info.m_char.actorCtrler.aniStateController.PlayAni( CHAR_ANI_INDEX.HIT );

		DropshipJumpTracer tracer = info.m_char.gameObject.AddComponent<DropshipJumpTracer>();
		tracer.startFrame = 0;
		tracer.endFrame = 20;
		tracer.lobTime = 0.3f;
		tracer.lobHeightValue = 2.0f;
		// Random offset within a 0.5 radius, flattened to the ground plane so characters land
		// spread around the drop point.
		Vector3 randPos = UnityEngine.Random.insideUnitSphere * 0.5f;


		randPos.y = 0.0f;
		// m_dropPosition is indexed by platoon, so it needs an entry for every platoon.
		randPos += m_dropPosition[platoonId].position;

		tracer.StartFly( randPos );
		int id = info.m_char.gameObject.GetInstanceID();
		// Dictionary.Add throws if this instance ID is already on the field.
		m_fieldSubordinates.Add( id, info );
	}

	//return : isPreventDestory
	public bool DisappearCallBack( BaseCharInfo charInfo )
	{
		int id = charInfo.gameObject.GetInstanceID();
		if( m_fieldSubordinates.ContainsKey( id ) == false )
		{
			DebugUtil.Error("DisappearCallBack: can't find", false);
			// Unknown characters are left alone and return true.
			return true;
		}
		SubordinateInfo info = m_fieldSubordinates[ id ];
		m_fieldSubordinates.Remove( id );
		int minIndex = 0;

		// Picks the platoon with the fewest queued entries, lower index winning ties: counts
		// [3,1,1] give index 1.
		int count = m_subordinateCompany[minIndex].m_queSubordinate.Count;
		for( int i = 1; i < m_subordinateCompany.Length; ++i )
		{
			if(count > m_subordinateCompany[i].m_queSubordinate.Count)
			{
				minIndex = i;
				count = m_subordinateCompany[minIndex].m_queSubordinate.Count;
			}
		}
			
		info.m_char.transform.position = m_subordinatesPosition[minIndex].position;
		info.m_char.transform.rotation = m_subordinatesPosition[minIndex].rotation;
		info.m_char.transform.parent = m_subordinatesPosition[minIndex];
		info.m_char.fsmAgent.autoAttack = false;

		// Revived and enqueued at the back, so it spawns again only after the others queued there.
		info.m_char.DoResurrect();
		m_subordinateCompany[minIndex].m_queSubordinate.Enqueue( info );
		return false;
	}

	protected override void UpdateSceneMain()
	{
		base.UpdateSceneMain();

		if( m_spawnReady == false )
			return;

		// At most one subordinate spawns per frame, so the field fills gradually.
		if( m_fieldCount  > m_fieldSubordinates.Count )
		{
			DoSubordinateSpawn();
		}

		UpdateTimeLimit();
	}

	void UpdateTimeLimit()
	{
		float curTime = Time.time;

		m_timeRemain = curTime - m_missionStartTime;
		if( m_timeLimit > m_timeRemain )
			return;
	
		//패널티
		if( m_timeLimitEffectInterval > (curTime - m_lastUpdateTime ) )
			return;


		//처리
		float ap_effect = m_timeLimitAttackPointUp;
		float size_effect = m_timeLimitSizeValue;

		BaseBuffEffect newBuf = null;
		for( int i = 0; i < m_bossNpcs.Count; ++i )
		{
			// Grows the buff list so its indices match m_bossNpcs.
			if( m_bossBufs.Count <= i )
				m_bossBufs.Add( null );

			// Destroyed or disabled bosses keep their slot but receive no buff.
			if( m_bossNpcs[i] == null || m_bossNpcs[i].enabled == false )
				continue;

			//처음
			if( m_bossBufs[i] == null )
			{
				ap_effect = m_timeLimitAttackPointUp;
				size_effect = m_timeLimitSizeValue;

				// A boss's first buff uses the base attack and size values.
				newBuf = BaseBuffEffect.Affect( 100.0f, m_bossNpcs[i], BUFF_Type.AP_UP, ap_effect, size_effect );
				if( newBuf == null )
				{
					Debug.LogError( "UpdateTimeLimit error" );
					// Stops buffing the remaining bosses this round; m_lastUpdateTime is still
					// updated below.
					break;
				}

				m_bossBufs[i] = newBuf;

				continue;
			}


			// 이미 버프가 붙어있다면
			ap_effect = m_timeLimitAttackPointUp * m_bossBufs[i].bufValue;
			size_effect = m_timeLimitSizeValue * m_bossBufs[i].sizeEffect.sizeValue;

			if( size_effect > m_timeLimitSize_Max )
				size_effect = m_timeLimitSize_Max;

			if( ap_effect > m_timeLimitAP_Max )
				ap_effect = m_timeLimitAP_Max;

			// The returned buff is not stored, so m_bossBufs[i] keeps pointing at the first one.
			BaseBuffEffect.Affect( 100.0f, m_bossNpcs[i], BUFF_Type.AP_UP, ap_effect, size_effect );
		}


		m_lastUpdateTime = curTime;
	}
}
