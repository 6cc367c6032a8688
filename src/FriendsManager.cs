/*
 * Keeps per-account local state on the device as JSON, holds a character's skills split into
 * active and passive lists, and tracks friend accounts and their characters received from the
 * server. LocalUserInfoSystem.Load must run before its other members, because it creates the
 * collections that Save later turns back into nested JSON strings. FriendsManager rebuilds its
 * account and character dictionaries from a friend-list packet. In the town scene it then queues
 * up to ten characters and spawns them one at a time, each load callback starting the next. After
 * the last spawn it requests their profiles and adds name cards. It also holds the companion
 * chosen for a mission and places its loaded prefab behind the player, while UserFriendList groups
 * flat friend records into one object per account.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using midetorJson;

/// <summary>
/// The object that is saved for each account. Its raw string fields hold JSON produced by Save from
/// the live collections, and Save serializes the whole object only after it has refreshed them.
/// </summary>
public class LocalUserInfo
{
	/// <summary>
	/// A JSON int array written from m_ticketList by Save and parsed back into a HashSet by Load.
	/// </summary>
	public string ticketList_raw = string.Empty;
	public int ticketListTime;
	public int recentMail_Idx;
	public string charInfo_raw = string.Empty;
	public string recentFriend_raw = string.Empty;

	public string lastReviewClientVer = string.Empty;
}

/// <summary>
/// One entry per character, keyed by cIdx in m_charInfoDict. Entries created by AddNewCharacterInfo
/// start at chapter 1, stage 1, extra chapter 1 and extra stage 1.
/// </summary>
public class LocalCharacterInfo
{
	public int cIdx;
	public int mission_new_played;
	public int ex_new_played;

	/// <summary>
	/// 마지막으로 들어간 챕터
	/// </summary>
	public int select_chapter = 1;
	/// <summary>
	/// 마지막으로 들어간 스테이지
	/// </summary>
	public int select_stage = 1;
	public int select_exchapter = 1;
	public int select_exstage = 1;
}

/// <summary>
/// Holds the local data of the account loaded last. Switching accounts through Load saves the
/// previous account first, so each account's data stays under its own storage key.
/// </summary>
public class LocalUserInfoSystem : MonoBehaviour
{
	/// <summary>
	/// The storage key is this prefix followed by the account index. For example, account 42 uses
	/// "localUserInfo42".
	/// </summary>
	private const string c_keyPrefix = "localUserInfo";

	private const int c_recentFriendCount = 5;


	private midetorJSON m_json = new midetorJSON();

	/// <summary>
	/// -1 means no account is loaded. In that state Save does nothing and Load skips saving the
	/// previous account.
	/// </summary>
	private int m_uIdx = -1;

	private LocalUserInfo m_localUserInfo;

	private HashSet<int> m_ticketList;
	private Dictionary<int, LocalCharacterInfo> m_charInfoDict;

	/// <summary>
	/// Ordered newest first, because AddRecentFriend puts each id it is given at the front.
	/// </summary>
	private List<int> m_recentFriendList;


	public int uIdx
	{
		get { return m_uIdx; }
	}


	public LocalUserInfo Info 
	{
		get { return m_localUserInfo; }
	}

	public HashSet<int> ticketList
	{
		get { return m_ticketList; }
	}

	/// <summary>
	/// Returns a copy, so changing the array does not change the stored list.
	/// </summary>
	public int[] recentFriendList
	{
		get { return m_recentFriendList.ToArray(); }
	}

	/// <summary>
	/// Needs Load to have run, since the dictionary is created there. The getter also adds a
	/// default entry for a current character that has none, so reading it can add to the saved
	/// data.
	/// </summary>
	public LocalCharacterInfo CurrentCharInfo
	{
		get
		{
			int cIdx = SystemManager.Instance.userInfo.cIdx;
			if (cIdx <= 0)
			{
				return null;
			}
			if (!m_charInfoDict.ContainsKey(cIdx))
			{
				AddNewCharacterInfo(cIdx);
			}
			return m_charInfoDict[cIdx];
		}
	}


	// 해당 account로부터 로드 해옴
	public void Load(int uIdx)
	{
		// Persists the outgoing account before its fields are replaced below.
		if (m_uIdx != -1)
		{
			Save();
		}

		// An empty result means nothing is stored for this account, and the code below then builds
		// fresh empty state.
		string jsonString = PlistReadWriter.GetDecodeString(LocalUserInfoSystem.c_keyPrefix + uIdx, string.Empty);
		
		// Set before parsing, so even a reset state is later saved under this account's key.
		m_uIdx = uIdx;

		bool needReset = false;
		DebugUtil.Log("LocalUserInfoSystem.Load json string : " + jsonString);
		if(!string.IsNullOrEmpty(jsonString))
		{
			// A null result means the stored JSON did not map to the type, and the state is reset
			// below.
			m_localUserInfo = m_json.MappingToObject<LocalUserInfo>(jsonString);
			DebugUtil.Log("LocalUserInfoSystem.Load m_localUserInfo complete : " + m_localUserInfo);
			if(m_localUserInfo == null)
			{
				needReset = true;
			}
			else
			{
				// Each raw field is a JSON string nested inside the outer JSON, so it is parsed on
				// its own.
				int[] ticketList = m_json.MappingToObject<int[]>(m_localUserInfo.ticketList_raw);
				m_ticketList = new HashSet<int>(ticketList);

				m_charInfoDict = new Dictionary<int, LocalCharacterInfo>();
				LocalCharacterInfo[] charInfoList = m_json.MappingToObject<LocalCharacterInfo[]>(m_localUserInfo.charInfo_raw);
				if(charInfoList != null)
				{
					for(int i = 0, i_max = charInfoList.Length; i < i_max; ++i)
					{
						// The indexer is used rather than Add, so a duplicate cIdx in the saved
						// data keeps the last entry instead of throwing.
						m_charInfoDict[charInfoList[i].cIdx] = charInfoList[i];
					}
				}

				int[] recentFriendArray = m_json.MappingToObject<int[]>(m_localUserInfo.recentFriend_raw);
				// Missing recent-friend data becomes an empty list rather than a null one.
				if(recentFriendArray == null)
				{
					recentFriendArray = new int[0];
				}
				m_recentFriendList = new List<int>(recentFriendArray);

				// Runs only when saved JSON parsed. CurrentCharInfo creates an entry for the
				// current cIdx when none was saved, so this line adds it to the dictionary. It
				// returns null when no character is current (cIdx zero or negative, as at a login
				// to an account without one), and the chapter is then left as it was.
				if (CurrentCharInfo != null)
					m_lastChapterForEvent = CurrentCharInfo.select_chapter;
			}
		}
		else
		{
			needReset = true;
		}
		// The reset replaces all four collections with empty ones. m_lastChapterForEvent is left
		// as it was.
		if (needReset)
		{
			DebugUtil.Log("LocalUserInfoSystem.Load needReset");
			m_localUserInfo = new LocalUserInfo();	
			m_ticketList = new HashSet<int>();
			m_charInfoDict = new Dictionary<int, LocalCharacterInfo>();
			m_recentFriendList = new List<int>();
		}
	}

	// 해당 계정으로 저장함
	public void Save()
	{
		// Does nothing before the first Load.
		if(m_uIdx != -1)
		{
			// The set is saved as an int array, the same type Load parses it back into. The order
			// follows the set's enumeration.
			int[] ticketList = new int[m_ticketList.Count];
			m_ticketList.CopyTo(ticketList);
			m_localUserInfo.ticketList_raw = m_json.MappingToJson(ticketList);

			LocalCharacterInfo[] charInfoList = new LocalCharacterInfo[m_charInfoDict.Count];
			m_charInfoDict.Values.CopyTo(charInfoList, 0);
			m_localUserInfo.charInfo_raw = m_json.MappingToJson(charInfoList);

			int[] recentFriendArray = m_recentFriendList.ToArray();
			m_localUserInfo.recentFriend_raw = m_json.MappingToJson(recentFriendArray);

			// The three raw fields above must be refreshed before this line, since the outer
			// object is serialized with whatever strings they hold.
			string jsonString = m_json.MappingToJson(m_localUserInfo);
			PlistReadWriter.SetEncodeString(c_keyPrefix + m_uIdx, jsonString);
			DebugUtil.Log("LocalUserInfoSystem.Save json string : " + jsonString);
		}
	}

	public void ResetTicketList()
	{
		m_ticketList.Clear();
	}

	public void AddToTicketList(int id)
	{
		m_ticketList.Add(id);
	}

	public bool InTicketList(int id)
	{
		return m_ticketList.Contains(id);
	}

	/// <summary>
	/// Moves cIdx to the front and keeps the other ids in their old order, dropping any earlier
	/// copy of cIdx. Example: [7,3,9] with 3 gives [3,7,9], and then adding 5 gives [5,3,7,9].
	/// </summary>
	public void AddRecentFriend(int cIdx)
	{
		int[] old = m_recentFriendList.ToArray();

		m_recentFriendList.Clear();
		m_recentFriendList.Add(cIdx);
		for (int i = 0, i_max = old.Length; 
			i < i_max; 
			++i)
		{
			if (cIdx != old[i])
			{
				m_recentFriendList.Add(old[i]);
			}
		}
	}

	/// <summary>
	/// Replaces any existing entry for this cIdx with defaults.
	/// </summary>
	public void AddNewCharacterInfo(int cIdx)
	{
		m_charInfoDict[cIdx] = new LocalCharacterInfo();
		m_charInfoDict[cIdx].cIdx = cIdx;
	}
	
	/// <summary>
	/// Stores the chapter that ReleaseEventChapter restores. SetEventChapter saves the current
	/// chapter and zeroes it, so call it once before ReleaseEventChapter; a second call would save
	/// the 0 it wrote. All three chapter methods need a current character with cIdx above zero.
	/// </summary>
	private int m_lastChapterForEvent;
	public void SetEventChapter()
	{
		m_lastChapterForEvent = this.CurrentCharInfo.select_chapter;
		this.CurrentCharInfo.select_chapter = 0;
	}

	public void ReleaseEventChapter()
	{
		this.CurrentCharInfo.select_chapter = m_lastChapterForEvent;
	}

	/// <summary>
	/// Zeroes the chapter without saving the old value, so a later ReleaseEventChapter restores
	/// whatever SetEventChapter stored last.
	/// </summary>
	public void SetTutorialChapter()
	{
		this.CurrentCharInfo.select_chapter = 0;
	}
}

/// <summary>
/// Splits received skills into an active list and a passive list, which callers read by index.
/// </summary>
[Serializable]
public class SkillInfoSystem
{
    private List<RecvSkillInfoData> m_activeSkills = new List<RecvSkillInfoData>();
    private List<RecvSkillInfoData> m_passiveSkills = new List<RecvSkillInfoData>();

    public void OnSkillDataReceive(RecvSkillInfoData[] SkillList)
    {
        // Both lists are cleared first, so each receive replaces the previous data instead of
        // adding to it.
        m_activeSkills.Clear();
        m_passiveSkills.Clear();

        foreach (RecvSkillInfoData data in SkillList)
        {
            switch (data.sType)
            {
                case Skill_Type.ACTIVE:
                    m_activeSkills.Add(data);
                    break;
                case Skill_Type.PASSIVE:
                    m_passiveSkills.Add(data);
                    break;
                // On an unknown type it logs and returns. Skills added before that record stay in
                // the lists, and the records after it are dropped.
                default:
                    DebugUtil.Error("SkillInfoSystem:SkillDataInitialize type error! code = " + data.code + ", level = " + data.level + ", type = " + data.sType);
                    return;
            }
        }
    }

    /// <summary>
    /// Converts list records, casting their numeric sType to Skill_Type. RecvSkillInfoData is a
    /// struct, which is why info can be filled field by field without new.
    /// </summary>
    public void OnSkillDataReceive(RecvSkillListData[] skillListData)
    {
        m_activeSkills.Clear();
        m_passiveSkills.Clear();

        foreach (RecvSkillListData data in skillListData)
        {
            RecvSkillInfoData info;
            info.code = data.code;
            info.level = data.level;
            info.sType = (Skill_Type)data.sType;

            switch (info.sType)
            {
                case Skill_Type.ACTIVE:
                    m_activeSkills.Add(info);
                    break;
                case Skill_Type.PASSIVE:
                    m_passiveSkills.Add(info);
                    break;
                default:
                    DebugUtil.Error("SkillInfoSystem:SkillDataInitialize type error! code = " + info.code + ", level = " + info.level + ", type = " + info.sType);
                    return;
            }
        }
    }

    public int GetActiveSkillCount()
    {
        return m_activeSkills.Count;
    }

    /// <summary>
    /// index must be in the range 0 to GetActiveSkillCount() - 1, or the List indexer throws.
    /// </summary>
    public RecvSkillInfoData GetActiveSkillInfo(int index)
    {
        return m_activeSkills[index];
    }

    public int GetPassiveSkillCount()
    {
        return m_passiveSkills.Count;
    }

    public RecvSkillInfoData GetPassiveSkillInfo(int index)
    {
        return m_passiveSkills[index];
    }
}

/// <summary>
/// Holds every friend character by cIdx and every friend account by uIdx. It also drives the
/// spawning of friends as town citizens and holds the companion chosen for a mission.
/// </summary>
[Serializable]
public class FriendsManager
{
    public const int c_guestFriendMax = 20;


    /// <summary>
    /// Account index mapped to its UserFriendList. m_friendsDict flattens the characters of all
    /// accounts by cIdx, and AddAccount and RemoveAccount keep the two dictionaries in step.
    /// </summary>
    protected Dictionary<int, UserFriendList> m_accountDict = new Dictionary<int, UserFriendList>();
    protected Dictionary<int, Friend> m_friendsDict = new Dictionary<int, Friend>();
    /// <summary>
    /// Character indices waiting to be spawned in town. LoadTownAppearFriends takes out one per
    /// call.
    /// </summary>
    protected System.Collections.Generic.Queue<int> m_townAppearFriendQue = new Queue<int>();

    private string m_FriendPfRootPath = "Data/Common/Prefabs/Char/PC/Friend/";
    /// <summary>
    /// Prefab names indexed by job minus one and appended to the root path. For example, a job
    /// value of 2 uses entry 1.
    /// </summary>
    [UnityEngine.SerializeField]
    private string[] m_FriendsPf_Path;
    private string m_citizenPfRootPath = "Data/Common/Prefabs/Char/PC/Citizen/";
    [UnityEngine.SerializeField]
    private string[] m_citizenPf_Path;


    /// <summary>
    /// Dictionary.Enumerator is a struct, so the friendsDict_etor getter returns a copy. Advancing
    /// that copy does not move this field, which only GetNextData advances.
    /// </summary>
    private Dictionary<int, Friend>.Enumerator m_friendsDict_etor;

    public Dictionary<int, Friend>.Enumerator friendsDict_etor
    {
        get { return m_friendsDict_etor; }
    }

    private Friend m_selectFriend = null;
    /// <summary>
    /// 선택한 친구 캐릭터
    /// </summary>
    public Friend selectFriend
    {
        get { return m_selectFriend; }
    }

    [UnityEngine.SerializeField]
    private SkillInfoSystem m_selectFriend_skillInfoSystem;
    /// <summary>
    /// -1 means nothing is selected. GetSelectedFriend also treats 0 as nothing selected.
    /// </summary>
    private int m_selectFriend_cIdx = -1;
    /// <summary>
    /// 선택한 친구 캐릭터 키 값
    /// </summary>
    public int selectFriend_cIdx
    {
        set { m_selectFriend_cIdx = value; }
        get { return m_selectFriend_cIdx; }
    }

    /// <summary>
    /// 선택한 친구 캐릭터 스킬 정보
    /// </summary>
    public SkillInfoSystem selectFriend_skillInfoSystem
    {
        get { return m_selectFriend_skillInfoSystem; }
    }

    /// <summary>
    /// When set, GetFriend stays quiet about a missing key.
    /// </summary>
    private bool m_selectFriend_isRandom = false;

    public bool IsSelectFriendRandom
    {
        get { return m_selectFriend_isRandom; }
        set { m_selectFriend_isRandom = value; }
    }

    private Dictionary<int, CitizenCharInfo> m_citizenCharDict = new Dictionary<int, CitizenCharInfo>();
    private Dictionary<int, FriendProfileChunk> m_citizenProfileDict = new Dictionary<int, FriendProfileChunk>();


    private FriendInfo m_friendPcInfo = null;
    public FriendInfo friendPcInfo
    {
        get { return m_friendPcInfo; }
    }

    private RandomTransformProvider m_citizenPosProvider = null;
    /// <summary>
    /// Cached on first use from the scene main, which is cast to TownSceneMain. The first read must
    /// therefore happen while the town scene is active, and the cached provider is reused after
    /// that.
    /// </summary>
    private RandomTransformProvider citizenPosProvider
    {
        get
        {
            if (m_citizenPosProvider == null)
            {
                TownSceneMain tsMain = (TownSceneMain)(SystemManager.Instance.sceneMain);
                m_citizenPosProvider = tsMain.citizenPosProvider;
            }
            return m_citizenPosProvider;
        }
    }


    public int[] UserIdxList
    {
        get
        {
            // Returns a new array of the account keys.
            int count = m_accountDict.Keys.Count;
            int[] keys = new int[count];
            m_accountDict.Keys.CopyTo(keys, 0);
            return keys;
        }
    }

    /// <summary>
    /// Counts every account whose type is not AccountType.Kakao, so Facebook accounts are counted
    /// along with Guest accounts.
    /// </summary>
    public int GuestAccountCount
    {
        get
        {
            int count = 0;
            foreach (UserFriendList accounts in m_accountDict.Values)
            {
                if (accounts.accountType != AccountType.Kakao)
                {
                    ++count;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Only the first element of the received array is read. Both dictionaries are rebuilt from it.
    /// </summary>
    public void OnReceiveFriendList(object recvData, int resultCode)
    {
        DebugUtil.Log("OnReceiveFriendList");

        RecvFriendList[] recvFriendList = (RecvFriendList[])recvData;

        UserFriendList[] uflist = UserFriendList.BuildFromRecvPacket(recvFriendList[0], false);

        List<int> friendList = new List<int>();
        UserFriendList userList = null;

        DebugUtil.Log("OnREceiveFriendList - parse end");

        // Cleared first because AddAccount uses Dictionary.Add, which would throw on keys that are
        // already present.
        m_accountDict.Clear();
        m_friendsDict.Clear();
        for (int i = 0, i_max = uflist.Length; i < i_max; ++i)
        {
            userList = uflist[i];
            AddAccount(userList);
            friendList.AddRange(userList.cIdxList);
        }

        // Town citizens are prepared only when the friend list arrives while the Town scene is
        // current.
        if (SceneController.Instance.cursceneid == SCENE_ID.Town)
        {
            PrepareTownAppearFriends(friendList);
        }

        DebugUtil.Log("OnReceiveFriendList end");
    }

    /// <summary>
    /// Fills the queue in three phases, removing each pick from friendList so that later phases
    /// cannot pick it again. With 12 friends: 3 random picks from the first 5 under the level
    /// comparer leave 9, then 2 picks from the first 5 under the item-level comparer leave 7, then
    /// 5 random picks make 10 queued. With 4 friends the phases queue 3, then 1, then 0.
    /// </summary>
    private void PrepareTownAppearFriends(List<int> friendList)
    {
        int randomIndex = -1;
        m_townAppearFriendQue.Clear();

        friendList.Sort(new Friend.FriendLevelComparer());
        List<int> tempList = new List<int>();
        for (int i = 0; i < friendList.Count && i < 5; ++i)
        {
            tempList.Add(friendList[i]);
        }
        for (int i = 0; tempList.Count > 0 && i < 3; ++i)
        {
            randomIndex = UnityEngine.Random.Range(0, tempList.Count);
            m_townAppearFriendQue.Enqueue(tempList[randomIndex]);
            // List.Remove deletes by value, so the chosen id leaves friendList and tempList by
            // matching, not by position.
            friendList.Remove(tempList[randomIndex]);
            tempList.Remove(tempList[randomIndex]);
        }

        friendList.Sort(new Friend.FriendItemLevelComparer());
        tempList.Clear();
        for (int i = 0; i < friendList.Count && i < 5; ++i)
        {
            tempList.Add(friendList[i]);
        }
        for (int i = 0; tempList.Count > 0 && i < 2; ++i)
        {
            randomIndex = UnityEngine.Random.Range(0, tempList.Count);
            m_townAppearFriendQue.Enqueue(tempList[randomIndex]);
            friendList.Remove(tempList[randomIndex]);
            tempList.Remove(tempList[randomIndex]);
        }

        for (int i = 0; friendList.Count > 0 && i < 5; ++i)
        {
            randomIndex = UnityEngine.Random.Range(0, friendList.Count);
            m_townAppearFriendQue.Enqueue(friendList[randomIndex]);
            friendList.Remove(friendList[randomIndex]);
        }

        // TownFriend Appear 준비
        m_citizenCharDict.Clear();
        // Starts a chain in which each load callback calls this method again, so citizens spawn
        // one after another.
        LoadTownAppearFriends();
    }


    /// <summary>
    /// Must be called before GetNextData. Changing m_friendsDict afterwards makes the enumerator
    /// throw on its next MoveNext.
    /// </summary>
    public void LoopReady()
    {
        m_friendsDict_etor = m_friendsDict.GetEnumerator();
    }

    /// <summary>
    /// LoopReady 함수를 호출하고 나서 이 함수를 호출하여 데이터를 인출 해 간다
    /// </summary>
    /// <param name="key"></param>
    /// <param name="rData"></param>
    /// <returns></returns>
    public bool GetNextData(out int key, out Friend rData)
    {
        bool isResult = m_friendsDict_etor.MoveNext();
        if (isResult)
        {
            key = m_friendsDict_etor.Current.Key;
            rData = m_friendsDict_etor.Current.Value;
        }
        else
        {
            // At the end, rData is a new empty Friend rather than null, and key is -1.
            key = -1;
            rData = new Friend();
        }
        return isResult;
    }

    /// <summary>
    /// Key값으로 특정 데이터를 얻을 때 사용 한다.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="rData"></param>
    /// <returns></returns>
    public bool GetFriend(int key, out Friend rData)
    {
        // A missing key returns false together with a new empty Friend, so callers never receive
        // null from this method.
        if (!m_friendsDict.ContainsKey(key))
        {
            if (!m_selectFriend_isRandom)
            {
                DebugUtil.Warning("GetFriend error key = " + key);
            }
            rData = new Friend();
            return false;
        }

        rData = m_friendsDict[key];
        return true;
    }

    /// <summary>
    /// Dictionary.Add throws if the uIdx, or any of its cIdx values, is already held. After a
    /// successful add, the arena panel's cached list is invalidated.
    /// </summary>
    public void AddAccount(UserFriendList uflist)
    {
        m_accountDict.Add(uflist.uIdx, uflist);
        foreach (int cIdx in uflist.cIdxList)
        {
            m_friendsDict.Add(cIdx, uflist.GetCharacter(cIdx));
        }

        ArenaPanelController.InvalidateCachedList();
    }

    public void RemoveAccount(int uIdx)
    {
        // The indexer throws for an unknown uIdx. HasAccount can check first.
        UserFriendList uflist = m_accountDict[uIdx];
        foreach (int cIdx in uflist.cIdxList)
        {
            m_friendsDict.Remove(cIdx);
        }

        m_accountDict.Remove(uIdx);
        ArenaPanelController.InvalidateCachedList();
    }

    public UserFriendList GetAccount(int uIdx)
    {
        if (m_accountDict.ContainsKey(uIdx))
        {
            return m_accountDict[uIdx];
        }
        return null;
    }

    public bool HasAccount(int uIdx)
    {
        return m_accountDict.ContainsKey(uIdx);
    }

    /// <summary>
    /// Builds the companion from mission-start data instead of the friend dictionary. In the editor
    /// with dashTestMode on, the job and the skills are replaced with fixed values.
    /// </summary>
    public void SetSelectedFriend(RecvMissionStartData data, RecvSkillInfoData[] friend_skillList, FriendItemData[] friend_itemListRaw)
    {
        m_selectFriend = new Friend();
        m_selectFriend_cIdx = data.fcIdx;
        if (UnityEngine.Application.isEditor && SystemManager.Instance.dashTestMode)
        {
            m_selectFriend.job = PC_JOB.DASHER;
        }
        else
        {
            m_selectFriend.job = (PC_JOB)data.fJob;
        }
        m_selectFriend.level = data.fLevel;
        m_selectFriend.nick = data.fName;

        if (UnityEngine.Application.isEditor && SystemManager.Instance.dashTestMode)
        {
            var dashActiveSkillTestData = new RecvSkillInfoData[1];
            dashActiveSkillTestData[0] = new RecvSkillInfoData();
            dashActiveSkillTestData[0].code = 1101;
            dashActiveSkillTestData[0].level = 1;
            dashActiveSkillTestData[0].sType = Skill_Type.ACTIVE;

            selectFriend_skillInfoSystem.OnSkillDataReceive(dashActiveSkillTestData);
        }
        else
        {
			selectFriend_skillInfoSystem.OnSkillDataReceive(friend_skillList);
        }

        ItemContainer equipItems = new ItemContainer();
        // Every raw item record is wrapped as a ClientItemData in a new container, which replaces
        // the companion's equipment.
        for (int i = 0, i_max = friend_itemListRaw.Length; i < i_max; ++i)
        {
            equipItems.Add(new ClientItemData(friend_itemListRaw[i]));
        }
        selectFriend.m_equipItems = equipItems;
    }

    /// <summary>
    /// m_selectFriend takes priority. Otherwise the friend is looked up by selectFriend_cIdx, and
    /// an index that is not in the dictionary throws from the indexer.
    /// </summary>
    public Friend GetSelectedFriend()
    {
        if (m_selectFriend != null)
        {
            return m_selectFriend;
        }

        if (selectFriend_cIdx == -1 || selectFriend_cIdx == 0)
        {
            return null;
        }

        return m_friendsDict[selectFriend_cIdx];
    }

    /// <summary>
    /// Resets every piece of selection state, including the loaded companion's FriendInfo.
    /// </summary>
    public void ClearSelectedFriend()
    {
        selectFriend_cIdx = -1;
        m_selectFriend_isRandom = false;
        m_friendPcInfo = null;
        m_selectFriend = null;
    }

    /// <summary>
    /// Returns true once the asynchronous load has started, not when it has finished. The prefab is
    /// chosen by job minus one, as in m_FriendsPf_Path.
    /// </summary>
    public bool CheckAndLoadSelectedFriend()
    {
        Friend friend = GetSelectedFriend();
        if (friend == null)
        {
            return false;
        }
        string path = m_FriendPfRootPath + m_FriendsPf_Path[(int)friend.job - 1];
        // The cIdx passed here comes back as loadval in LoadSelectedFriendCB.
        FileSystemUtil.Instance.CoInstanceLoadGameObj(path, LoadSelectedFriendCB, selectFriend_cIdx);

        return true;
    }

    /// <summary>
    /// Places the companion one unit behind the player, facing the same way. For a player at
    /// (0,0,5) facing +z, it appears at (0,0,4).
    /// </summary>
    public void LoadSelectedFriendCB(ResourceLoadHadle handle, object loadval)
    {
        int cIdx = (int)loadval;

        Transform userTran = SystemManager.Instance.userInfo.user.transform;
        Vector3 position = userTran.position;
        Vector3 dir = userTran.forward.normalized * -1f;
        handle.ReturnObj.transform.position = position + dir;
        handle.ReturnObj.transform.rotation = userTran.rotation;

        // 케릭생성시 FriendInfo정보를 가지고 옴
        m_friendPcInfo = handle.ReturnObj.GetComponent<FriendInfo>();
        m_friendPcInfo.cIdx = cIdx;
        // 동료 스킬 레벨 적용
        if (UnityEngine.Application.isEditor && SystemManager.Instance.dashTestMode)
        {

            ((NpcFSMAgent)(m_friendPcInfo.fsmAgent)).insideSkillPercent = 100;
            ((NpcFSMAgent)(m_friendPcInfo.fsmAgent)).outsideSkillPercent = 100;
        }
        // The same friend CheckAndLoadSelectedFriend found: m_selectFriend, or the dictionary
        // friend when only the cIdx was set.
        Friend rData = GetSelectedFriend();
        m_friendPcInfo.name = rData.nick;
        m_friendPcInfo.charName = rData.nick;
        m_friendPcInfo.Level = rData.level;

        ((PcParameter)m_friendPcInfo.parameter).exp = rData.exp;
        // Initialize runs after the name, level and exp are set. The item manager is then set up
        // from this info, and the parameters are reset last.
        m_friendPcInfo.Initialize();

        // player 정보 reset
        BaseReactor reactor = friendPcInfo.reactor;
        ItemManager myitem = reactor.itemMgr;
        myitem.InitializeFromUserInfo(m_friendPcInfo);

        m_friendPcInfo.ResetParameter();
    }

    /// <summary>
    /// Each call dequeues and loads one citizen. Once the queue is empty, it requests profiles for
    /// all spawned citizens in one call, and it does nothing when no citizen was spawned.
    /// </summary>
    public void LoadTownAppearFriends()
    {
        if (m_townAppearFriendQue.Count == 0)
        {
            if (m_citizenCharDict.Count > 0)
            {
                int count = m_citizenCharDict.Keys.Count;
                int[] keys = new int[count];
                m_citizenCharDict.Keys.CopyTo(keys, 0);
                RequestTownFriendProfile(keys);
            }
            return;
        }

        int cIdx = m_townAppearFriendQue.Dequeue();
        Friend rData;
        GetFriend(cIdx, out rData);
        if (rData == null)
        {
            DebugUtil.Error("LoadTownAppearFriends error id = " + cIdx);
            return;
        }
        // The citizen prefab is picked by job minus one, the same way as the companion prefab.
        string path = m_citizenPfRootPath + m_citizenPf_Path[(int)rData.job - 1];
        FileSystemUtil.Instance.CoInstanceLoadGameObj(path, LoadTownAppearFriendsCB, cIdx);
    }

    /// <summary>
    /// Positions the new citizen from the provider, registers it, copies the friend's nick and
    /// level onto it, and then continues the chain. Dictionary.Add throws if this cIdx was already
    /// spawned since the last clear.
    /// </summary>
    public void LoadTownAppearFriendsCB(ResourceLoadHadle handle, object loadval)
    {
        int cIdx = (int)loadval;

        Transform citizenTran = handle.ReturnObj.transform;
        citizenPosProvider.RandomPop(ref citizenTran);

        CitizenCharInfo citizenCharInfo = handle.ReturnObj.GetComponent<CitizenCharInfo>();
        citizenCharInfo.Initialize();
        citizenCharInfo.cIdx = cIdx;

        m_citizenCharDict.Add(cIdx, citizenCharInfo);

        Friend rData;
        GetFriend(cIdx, out rData);
        citizenCharInfo.name = rData.nick;
        citizenCharInfo.Level = rData.level;

        // player 정보 reset
        BaseReactor reactor = citizenCharInfo.reactor;
        ItemManager myitem = reactor.itemMgr;
        myitem.InitializeFromUserInfo(citizenCharInfo);

        // The chain ends when this call finds the queue empty and sends the profile request
        // instead.
        LoadTownAppearFriends();
    }

    /// <summary>
    /// If the FriendProfile packet cannot be obtained, no request is sent and no name cards are
    /// added.
    /// </summary>
    private void RequestTownFriendProfile(int[] friendids)
    {
        PacketDef outSr;
        if (SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendProfile, out outSr))
        {
            var sr = (FriendProfileSR)outSr;
            sr.RequestFriendProfile(ResponseTownFriendProfileCB, friendids);
        }
    }

    /// <summary>
    /// A result code of 0 is success. Profiles are grouped into chunks by cIdx, skills are attached
    /// to their chunk, and then each spawned citizen gets its profile and a name card. Any other
    /// code shows a global error popup.
    /// </summary>
    private void ResponseTownFriendProfileCB(object recvData, int resultCode)
    {
        if (resultCode == 0)
        {
            NpcManager npcMgr = ((CharacterSceneMain)(SystemManager.Instance.sceneMain)).npcMgr;
            FriendProfileData fdata = (FriendProfileData)recvData;
            int count = fdata.fProfile.Length;
            for (int i = 0; i < count; ++i)
            {
                FriendProfileChunk chunk = new FriendProfileChunk();
                chunk.profile = fdata.fProfile[i];
                chunk.skill = new LinkedList<FriendProfileSkill>();
                m_citizenProfileDict.Add(chunk.profile.cIdx, chunk);
            }

            foreach (FriendProfileSkill friendProfileSkill in fdata.fSkill)
            {
                // The indexer throws if a skill names a cIdx with no profile in this response.
                // Skills keep their received order.
                m_citizenProfileDict[friendProfileSkill.cIdx].skill.AddLast(friendProfileSkill);
            }

            for (int i = 0; i < count; ++i)
            {
                int key = fdata.fProfile[i].cIdx;
                FriendProfileChunk fpc = m_citizenProfileDict[key];
                CitizenCharInfo cci = m_citizenCharDict[key];
                Friend fd = null;
                GetFriend(cci.cIdx, out fd);
                cci.SetProfile(fpc.profile, fpc.skill);
                npcMgr.AddCitizenNameCard(cci, cci.name, fd);
            }
            // Cleared so the next response can add the same cIdx values without a duplicate-key
            // exception.
            m_citizenProfileDict.Clear();
        }
        else
        {
            GlobalUIManager.instance.MessageBox.PopupGlobalError(resultCode, true, true);
            DebugUtil.Warning(string.Format("Error with FriendProfileData (code : {0})", resultCode));
        }
    }

    /// <summary>
    /// Updates shortest and shortestDist with the nearest citizen that reacts to the menu and
    /// intersects the bound. Because both are passed by ref, a caller can merge them with results
    /// from other sources. Example: starting at 3, hits at 5 and then 2 leave 2; a null shortest
    /// takes the first hit whatever its distance.
    /// </summary>
    public void GetIntersectListForMenu(
        BoundCheck chekBound
    , ref BaseCharInfo shortest
    , ref float shortestDist
    )
    {
        Dictionary<int, CitizenCharInfo>.Enumerator etor = m_citizenCharDict.GetEnumerator();

        float dist = 0f;
        CitizenCharInfo citizen = null;
        while (etor.MoveNext())
        {
            citizen = etor.Current.Value;
            if (citizen == null || !citizen.menuReactable)
            {
                continue;
            }
            if (!chekBound.Intersect(citizen, out dist))
            {
                continue;
            }
            else
            {
                if (shortest == null ||
                    dist < shortestDist)
                {
                    shortest = citizen;
                    shortestDist = dist;
                }
            }
        }
    }
}

// 계정 별 친구 관계
public class UserFriendList
{
    int m_uIdx = -1;
    /// <summary>
    /// This account's characters, keyed by cIdx.
    /// </summary>
    Dictionary<int, Friend> m_friendIdDict = new Dictionary<int, Friend>();
    long m_facebookCode;
    AccountType m_accountType = AccountType.Guest;
    bool m_arenaTicketSent = false;
    string m_imageURL = string.Empty;

    public int uIdx
    {
        get { return m_uIdx; }
    }

    public ICollection<int> cIdxList
    {
        get { return m_friendIdDict.Keys; }
    }

    public ICollection<Friend> CharList
    {
        get { return m_friendIdDict.Values; }
    }

    /// <summary>
    /// Returns the nick of whichever character the dictionary enumerates first, or null when the
    /// account has no characters.
    /// </summary>
    public string UserNickname
    {
        get
        {
            if (m_friendIdDict.Count > 0)
            {
                IEnumerator<Friend> enu = m_friendIdDict.Values.GetEnumerator();
                enu.MoveNext();
                return enu.Current.nick;
            }
            return null;
        }
    }

    public long FacebookID
    {
        get { return m_facebookCode; }
    }

    /// <summary>
    /// True while the friends manager holds this account's uIdx.
    /// </summary>
    public bool FollowedByCurrentUser
    {
        get
        {
            FriendsManager friendsMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
            return friendsMgr.HasAccount(m_uIdx);
        }
    }

    /// <summary>
    /// Once the flag is true, setting it to true again only logs a warning. Setting it to false
    /// always takes effect.
    /// </summary>
    public bool ArenaTicketSent
    {
        set
        {
            if (m_arenaTicketSent && value)
            {
                DebugUtil.Warning("Cannot send more tickets!");
            }
            else
            {
                m_arenaTicketSent = value;
            }
        }
        get
        {
            return m_arenaTicketSent;
        }
    }

    public AccountType accountType
    {
        get { return m_accountType; }
    }

    public string imageURL
    {
        get { return m_imageURL; }
    }

    /// <summary>
    /// Registers the account only in the local manager, through AddAccount, which throws if the
    /// account is already held.
    /// </summary>
    public void FollowLocal()
    {
        FriendsManager friendsMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
        friendsMgr.AddAccount(this);
    }

    public void UnFollowLocal()
    {
        FriendsManager friendsMgr = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
        friendsMgr.RemoveAccount(m_uIdx);
    }

    /// <summary>
    /// The indexer throws for a cIdx that is not in this account.
    /// </summary>
    public Friend GetCharacter(int cIdx)
    {
        return m_friendIdDict[cIdx];
    }

    /// <summary>
    /// Groups flat friend records into one list per uIdx and attaches equipment to each character
    /// by cIdx. usingRecvFriend_Search selects which record format to parse, and sr defaults to the
    /// FriendList packet.
    /// </summary>
    public static UserFriendList[] BuildFromRecvPacket(RecvFriendList recvData, bool usingRecvFriend_Search = true, PacketDef sr = null)
    {
        DebugUtil.Log("BuildFromRecvPacket start");

        Dictionary<int, UserFriendList> uflist_dict = new Dictionary<int, UserFriendList>();
        Dictionary<int, Friend> frienddict = new Dictionary<int, Friend>();

        if (sr == null)
        {
            SystemManager.Instance.networkSRMgr.GetPacket(Packet_id.FriendList, out sr);
        }

        RecvFriend[] friend = null;

        if (usingRecvFriend_Search)
        {
            // RecvFriend_Search형식으로 받아서 RecvFriend형식으로 변환한다
            var refriend_search = sr.MappingToObject<RecvFriend_Search[]>(recvData.friend);
            int length = refriend_search.Length;
            friend = new RecvFriend[length];
            for (int i = 0; i < length; ++i)
            {
                friend[i] = refriend_search[i].ToRecvFriend();
            }
        }
        else
        {
            friend = sr.MappingToObject<RecvFriend[]>(recvData.friend);
        }
        DebugUtil.Log("BuildFromRecvPacket jsonParsingEnd : " + recvData.friend);

        if (friend == null)
        {
            return new UserFriendList[0];
        }

        UserFriendList uflist;
        foreach (RecvFriend data in friend)
        {
            // Account fields come from the first record seen for each uIdx. Later records for the
            // same account only add characters.
            if (!uflist_dict.ContainsKey(data.uIdx))
            {
                DebugUtil.Log("uflist parsing : " + data.uIdx);
                uflist = new UserFriendList();
                uflist.m_uIdx = data.uIdx;
                uflist.m_imageURL = data.img;
                // An empty fbCode becomes 0. long.Parse throws on text that is not numeric.
                long fbCode = SystemUtil.StringIsNullOrEmpty(data.fbCode) ? 0 : long.Parse(data.fbCode);
                // A nonzero fType gives AccountType.Kakao. Otherwise fbCode decides: for example,
                // fType 0 with fbCode "0" gives Guest, and a positive code gives Facebook.
                if (data.fType != 0)
                {
                    uflist.m_accountType = AccountType.Kakao;
                    uflist.m_facebookCode = fbCode;
                }
                else
                {
                    uflist.m_accountType = (fbCode > 0) ? AccountType.Facebook : AccountType.Guest;
                    uflist.m_facebookCode = fbCode;
                }
                uflist_dict.Add(data.uIdx, uflist);
            }
            else
            {
                DebugUtil.Log("uflist from UserDict : " + data.uIdx);
                uflist = uflist_dict[data.uIdx];
            }
            DebugUtil.Log("uflist got, adding friend to friendDict");
            Friend frienddata = new Friend(data);
            frienddata.m_accountType = uflist.m_accountType;
            frienddata.m_facebookCode = uflist.m_facebookCode;

            // Dictionary.Add throws if a cIdx appears twice in the packet.
            uflist_dict[data.uIdx].m_friendIdDict.Add(data.cIdx, frienddata);
            frienddict.Add(data.cIdx, frienddata);
            DebugUtil.Log("uflist one cycle end");
        }

        //중장비 정보 관련
        FriendItemData[] equipItemInfo = sr.MappingToObject<FriendItemData[]>(recvData.equip);
        foreach (FriendItemData equipinfo in equipItemInfo)
        {
            if (!frienddict.ContainsKey(equipinfo.cIdx))
            {
                DebugUtil.Error("UserFriendList : No user with cIdx " + equipinfo.cIdx);
                continue;
            }

            frienddict[equipinfo.cIdx].m_equipItems.AddData(new ClientItemData(equipinfo));
        }

        DebugUtil.Log("BuildFromRecvPacket items set");


        // The order of the returned array follows the dictionary's enumeration.
        UserFriendList[] result = new UserFriendList[uflist_dict.Count];
        uflist_dict.Values.CopyTo(result, 0);

        return result;
    }
}

/// <summary>
/// Copies an equipment code and its level from a login record.
/// </summary>
public class ClientLoginCharItem
{
    public int code;
    public int lv;

    public ClientLoginCharItem(RecvEquip data)
    {
        this.code = data.code;
        this.lv = data.lv;
    }
}

public class ClientLoginCharData
{
    // "nick":"닉네임"
    public string nick;
    // "job":계열,
    public PC_JOB job;
    // "exp":현재 경험치
    public int exp;
    // "lv":레벨
    public int level;
    // "equip":[중장비 정보, ..]
    public List<ClientLoginCharItem> m_equip;

    public ClientLoginCharData() { }

    /// <summary>
    /// The nick comes from the current account name rather than from data, and this constructor
    /// leaves the equipment list empty.
    /// </summary>
    public ClientLoginCharData(RecvLoginData data)
    {
        nick = SystemManager.Instance.userInfo.accountName;
        job = (PC_JOB)data.job;
        exp = data.exp;
        level = data.level;

        m_equip = new List<ClientLoginCharItem>();

    }
}
