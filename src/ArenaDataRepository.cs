/*
 * Builds the arena opponent roster from a server start response and keeps the kill-count reward
 * table. OnReceiveArenaStart first clears earlier state and caches skill data in the user's skill
 * system. It then reads enemies keyed by cIdx and attaches skills and equipment through that key.
 * Finally it orders enemies by level into the public list, stores the log index and ticket count,
 * and rebuilds the reward table through SetupRewardInfos. The reward lookups read that sorted
 * table, so they see it empty until the first start response arrives.
 */
using UnityEngine;
using midetorJson;
using System.Collections.Generic;

/// <summary>
/// 보상 종류
/// </summary>
public class ArenaRewardInfo
{
	public enum Type
	{
		Key,
		Box1,
		Box2,
		Box3,
		SilverKey,
		GoldenKey,
		ArenaPoint,
		Caramel,
		Coin,
		PurplePotion,
		RedPotion,
	}

	public Type type;
	public int qty;

	public ArenaRewardInfo()
	{

	}
	
	public ArenaRewardInfo(Type paramType, int paramQty)
	{
		this.type = paramType;
		this.qty = paramQty;
	}
}

/// <summary>
/// 킬카운트에 따른 보상표
/// </summary>
public class RewardForRankingInfo
{
	public int rankUpperBound;
	public int rankLowerBound;
	public ArenaRewardInfo[] rewards;

	public RewardForRankingInfo()
	{
	}

	/// <summary>
	/// params lets callers list rewards inline; the resulting array is stored by reference, not
	/// copied.
	/// </summary>
	public RewardForRankingInfo(int upper, int lower, params ArenaRewardInfo[] infos)
	{
		this.rankUpperBound = upper;
		this.rankLowerBound = lower;
		this.rewards = infos;
	}
}

/// <summary>
/// 투기장의 적 캐릭터 정보를 관리한다.
/// </summary>
public class ArenaDataRepository : MonoBehaviour
{
	/// <summary>
	/// Taken from the first ticket entry of the latest start response; 0 until one arrives.
	/// </summary>
	long m_logIdx = 0;

	string m_errString = string.Empty;

	/// <summary>
	/// Refilled on every start response in ascending level order, with equal levels kept in the
	/// order they were numbered during sorting.
	/// </summary>
	List< ArenaEnemyPcInfo > m_genEnemyPcInfoList = new List<ArenaEnemyPcInfo>();

	/// <summary>
	/// Holds the uIdx of each enemy whose name came back null or empty; IsGhostUser reads it.
	/// </summary>
	HashSet< int > m_ghostEnemyList = new HashSet<int>();

	/// <summary>
	/// Maps a kill-count threshold to its rewards; keys stay in ascending order, so
	/// GetNextRewardInfo can scan for the first threshold above a count.
	/// </summary>
	SortedDictionary< int, ArenaRewardInfo[] > m_killCountRewardDict = new SortedDictionary<int, ArenaRewardInfo[]>();
	
	/// <summary>
	/// 적 캐릭터 정보 리스트. 레벨 오름차순
	/// </summary>
	public List< ArenaEnemyPcInfo > enemyPcInfoList
	{
		// Returns the internal list itself, so a held reference sees it cleared and refilled on
		// the next start response.
		get{
			return m_genEnemyPcInfoList;	
		}
	}
	
	public long logIdx
	{
		get{
			return m_logIdx;
		}
	}
	
	public bool IsGhostUser(int uIdx)
	{
		return m_ghostEnemyList.Contains( uIdx );
	}
	
	#region Responsor
	
	/// <summary>
	/// 경기 시작 응답
	/// </summary>
	/// <param name="recvEnemydata"></param>
	public void OnReceiveArenaStart(ReceiveEnemyData recvEnemydata)
	{		
		// Both collections are reset first so a new match never carries enemies or ghost flags
		// over from the previous one.
		m_genEnemyPcInfoList.Clear();
		m_ghostEnemyList.Clear();
		
		var sysMgr = SystemManager.Instance;
		
		// 캐릭터 스킬 정보로 캐싱함.
		RecvSkillInfoData[] _r = midetorJSON.MapToObject<RecvSkillInfoData[]>(recvEnemydata.uSkill);
		
		CharInfoSystem recvCharInfoSystem = sysMgr.userInfo.charInfoSystem;
		// The skill data is handed to the shared skill system before any enemy is built.
		recvCharInfoSystem.skillInfoSystem.OnSkillDataReceive( _r );
		
		// Make ArenaInfo Dictionary
		Dictionary< int, ArenaEnemyPcInfo > cIdx2EnemyDict = new Dictionary<int, ArenaEnemyPcInfo>();
		
		// 적정보 추가
		RecvEnemyInfo[] rEnemyInfo = midetorJSON.MapToObject<RecvEnemyInfo[]>(recvEnemydata.enemy);
		// Each enemy is registered under its cIdx, which later skill and item entries use to find
		// it; a repeated cIdx in the response makes Dictionary.Add throw.
		foreach( RecvEnemyInfo enemy in rEnemyInfo )
		{
			ArenaEnemyPcInfo pcInfo = new ArenaEnemyPcInfo();
			pcInfo.m_job = enemy.job;
			pcInfo.m_level = enemy.level;
			pcInfo.m_name = enemy.name;
			pcInfo.m_uIdx = enemy.uIdx;

			pcInfo.m_imageURL = enemy.img;
			cIdx2EnemyDict.Add( enemy.cIdx, pcInfo );

			// An enemy without a name is treated as a ghost: its uIdx is recorded and its name is
			// replaced with a string-table text.
			if( string.IsNullOrEmpty(pcInfo.m_name)==true )
			{
				if( m_ghostEnemyList.Contains( enemy.uIdx ) == false )
					m_ghostEnemyList.Add( enemy.uIdx );

				// ghost user
				pcInfo.m_name = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4209).text;	// default text = "Ghost User"
			}
		}
		
		// 적정보에 스킬 추가
		FriendProfileSkill[] profSkill = midetorJSON.MapToObject<FriendProfileSkill[]>(recvEnemydata.skill);
		SkillListXmlLoader skillList = sysMgr.SkillList;
		
		foreach( FriendProfileSkill prof in profSkill )
		{
			// Skill entries whose cIdx matches no enemy are logged and skipped rather than failing
			// the whole response.
			if( cIdx2EnemyDict.ContainsKey(prof.cIdx)==false )
			{
				DebugUtil.Warning( "skill key is invalid! key = " + prof.cIdx, false );
				continue;
			}
			
			// The profile entry carries only code and level, so the skill type comes from the
			// local skill list.
			Skill_Info skillInfo = skillList.GetSkillDataInfo( prof.code );
			
			var skillData = new RecvSkillInfoData();
			skillData.code = prof.code;
			skillData.level = prof.level;
			skillData.sType = skillInfo.m_type;
			
			cIdx2EnemyDict[prof.cIdx].m_skills.Add(skillData);
		}
		
		// 적 정보에 아이템 추가
		FriendItemData[] profItems = midetorJSON.MapToObject<FriendItemData[]>(recvEnemydata.equip);
		// Equipment is attached the same way as skills: unknown cIdx values are logged and
		// skipped.
		foreach( FriendItemData item in profItems )
		{
			if( cIdx2EnemyDict.ContainsKey(item.cIdx)==false )
			{
				DebugUtil.Warning( "item key is invalid! key = " + item.cIdx, false );
				continue;
			}
			
			cIdx2EnemyDict[item.cIdx].m_items.Add(item);
		}
		
		
		// 마지막으로 레벨 순으로 정렬해서 최종 리스트에 등록
		
		SortedList< float, ArenaEnemyPcInfo > tempEnemyPcInfoList = new SortedList<float, ArenaEnemyPcInfo>();

		// Sorting by Level
		int seq = 0;
		// SortedList rejects duplicate keys, so each key gets level + seq*0.00001. Example: two
		// level-12 enemies at seq 0 and 3 get keys 12.0 and 12.00003, so they sort by seq instead
		// of throwing.
		foreach( ArenaEnemyPcInfo info0 in cIdx2EnemyDict.Values )
		{
			// 동일 레벨이 있을 경우 순서대로 소팅되도록 의미 없이 작은 수를 더함
			float key = info0.m_level + ((float)seq*0.00001f);
			tempEnemyPcInfoList.Add( key , info0 );
			seq++;
		}
		
		// 최종 리스트에 추가
		foreach( KeyValuePair< float, ArenaEnemyPcInfo> sortedInfo in tempEnemyPcInfoList)
		{
			// SortedList enumerates in ascending key order, which gives the level-ascending final
			// list.
			m_genEnemyPcInfoList.Add( sortedInfo.Value );
		}

		// 로그 기록용 인덱스, 티켓 갱신
		RecvTicketInfo[] ticketInfo = midetorJSON.MapToObject<RecvTicketInfo[]>(recvEnemydata.ticket);
		// Only the first ticket entry is read, for both the log index and the user's ticket count.
		m_logIdx = ticketInfo[0].logIdx;
		sysMgr.userInfo.ticket = ticketInfo[0].dbTicket;
		// The recharge timer restarts after the ticket count has been updated.
		sysMgr.ticketRechargeTimer.StartTimer( false );

		// The reward table is rebuilt at the end of every start response.
		this.SetupRewardInfos();
	}
	#endregion

	void AddRewardInfo(int killCount, ArenaRewardInfo[] infos)
	{
		// The indexer overwrites an existing threshold instead of throwing, as Add would.
		m_killCountRewardDict[killCount] = infos;
	}

	public bool HasRewardInfoForKillCount(int killCount)
	{
		return m_killCountRewardDict.ContainsKey( killCount );
	}

	public ArenaRewardInfo[] GetRewardInfo(int killCount)
	{
		// A count with no entry throws KeyNotFoundException; callers check
		// HasRewardInfoForKillCount first.
		return m_killCountRewardDict[killCount];
	}

	public ArenaRewardInfo[] GetNextRewardInfo(int curKillCnt)
	{
		// Walks thresholds in ascending order and returns the first one strictly above curKillCnt.
		// Example: with 0,3,5,7,10, a count of 5 yields the rewards for 7, and 10 or more yields
		// null.
		SortedDictionary<int, ArenaRewardInfo[]>.Enumerator it = m_killCountRewardDict.GetEnumerator();
		int infoKey = -1;
		while( it.MoveNext() )
		{
			int infoKillCnt = it.Current.Key;
			if( infoKillCnt > curKillCnt)
			{
				infoKey = infoKillCnt;
				break;
			}
		}
		if( infoKey == -1 )
			return null;

		return m_killCountRewardDict[infoKey];
	}

	#region SetData
	void SetupRewardInfos()
	{
		// Refilled with five fixed thresholds, 0, 3, 5, 7 and 10, each later tier giving more keys
		// and arena points.
		m_killCountRewardDict.Clear();

		ArenaRewardInfo[] arrInfos = new ArenaRewardInfo[] { new ArenaRewardInfo(ArenaRewardInfo.Type.Key, 1) };
		this.AddRewardInfo(0, arrInfos);

		arrInfos = new ArenaRewardInfo[]
		{
			new ArenaRewardInfo(ArenaRewardInfo.Type.Key, 1),
			new ArenaRewardInfo(ArenaRewardInfo.Type.Box1, 3),
			new ArenaRewardInfo(ArenaRewardInfo.Type.ArenaPoint, 3),
		};
		this.AddRewardInfo(3, arrInfos);
		
		arrInfos = new ArenaRewardInfo[]
		{
			new ArenaRewardInfo(ArenaRewardInfo.Type.Key, 2),
			new ArenaRewardInfo(ArenaRewardInfo.Type.Box2, 3),
			new ArenaRewardInfo(ArenaRewardInfo.Type.ArenaPoint, 5),
		};
		this.AddRewardInfo(5, arrInfos);

		arrInfos = new ArenaRewardInfo[]
		{
			new ArenaRewardInfo(ArenaRewardInfo.Type.Key, 3),
			new ArenaRewardInfo(ArenaRewardInfo.Type.Box2, 5),
			new ArenaRewardInfo(ArenaRewardInfo.Type.ArenaPoint, 7),
		};
		this.AddRewardInfo(7, arrInfos);

		arrInfos = new ArenaRewardInfo[]
		{
			new ArenaRewardInfo(ArenaRewardInfo.Type.Key, 5),
			new ArenaRewardInfo(ArenaRewardInfo.Type.SilverKey, 1),
			new ArenaRewardInfo(ArenaRewardInfo.Type.ArenaPoint, 10),
		};
		this.AddRewardInfo(10, arrInfos);
	}
	#endregion
}
