/*
 * Holds the signed-in player's session state for the client: account fields, currencies, tutorial
 * and arena flags, the server character list keyed by cIdx, the selected character and its
 * inventory and equipment. uIdx and cIdx have static backing fields, so every instance shares
 * them. The character dictionary is filled by InsertCharData and InsertEquipData and read back by
 * key, or by stepping through it with CharaterDictLoopReady followed by GetNextCharData. Each
 * frame Update compares the current PcInfo's alive flag with the previous frame's and runs the
 * registered dead or resurrection callbacks on a change.
 */
using UnityEngine;
using midetorJson;
using System;
using System.Collections.Generic;

/// <summary>
/// 유저 정보를 담고 있는 클래스
/// </summary>
public class UserInfoSystem : MonoBehaviour 
{
	/// <summary>
	/// Static, so the value outlives any single UserInfoSystem and is the same for every instance;
	/// -1 marks "not set".
	/// </summary>
	static int m_uIdx = -1;
	static int m_cIdx = -1;
	
	public int uIdx{ get{ return m_uIdx;} set{ m_uIdx = value;} } // 추가 유저 정보
	public int cIdx{ get{ return m_cIdx;} set{ m_cIdx = value;} }

	long m_Hero_logIdx = -1;
	public long Hero_logIdx{ get{ return m_Hero_logIdx;} set{ m_Hero_logIdx = value; } }

	RecvTownJoinInfoData m_selectedChar = null;
	public RecvTownJoinInfoData selectedChar
	{
		get { return m_selectedChar;}
		set { m_selectedChar = value; }
	}

	////////////////////////////////////////////////////////
	// Character Properties
	////////////////////////////////////////////////////////
	public PC_JOB m_seletedJob = PC_JOB.FIGHTER;	// 캐릭터 생성시 선택한 직업

	[SerializeField] private PcInfo m_user = null;	// userVO
	
	public PcInfo user
	{
		get { return m_user;}
	}

	ServerItemData[] m_invenItems = null;

	public ServerItemData[] invenItems
	{
		get { return m_invenItems;}
		set { m_invenItems = value;}
	}
	
	ServerItemData[] m_selected_equipItems = null;

	public ServerItemData[] selected_equipItems
	{
		get { return m_selected_equipItems;}
		set { m_selected_equipItems = value;}
	}

	bool m_lastUserAlive = true;
	
	////////////////////////////////////////////////////////
	// UserInfo Properties
	////////////////////////////////////////////////////////
	long m_sessionKey = -1;
	
	string m_accountname = string.Empty;
	
	public long sessionKey{ get{ return m_sessionKey;} set{ m_sessionKey = value;}}
	
	int m_caramel = 0;
	DESInteger m_leaf;
	
	public int caramel{ get{ return m_caramel;} set{ m_caramel = value;}}
	public int leaf{ get{ return m_leaf;} set{ m_leaf.value = value;}}
	
	public string accountName{ get{ return m_accountname;} set{ m_accountname = value;}} // SNS에서 받아온 정보..
	
	int m_tutorialStateServer = 0; // 서버에서 받은 튜토리얼 진행 상황
	int m_tutorialDie = 0;
	
	public int tutorialStateFromServer { get{ return m_tutorialStateServer; } set{ m_tutorialStateServer = value; } }
	/// <summary>
	/// Stored as an int: the getter is true only for exactly 1, so a raw value of 2 set through
	/// tutorialDiedOnce_Raw reads as false.
	/// </summary>
	public bool tutorialDiedOnce { get{ return m_tutorialDie == 1; } set{ m_tutorialDie = value ? 1 : 0; } }
	public int tutorialDiedOnce_Raw { get{ return m_tutorialDie ; } set{ m_tutorialDie = value ; } }
	
	int m_arenaKey = 0;
	public int arenaKey { get{ return m_arenaKey; } set{ m_arenaKey = value; } }
	
	int m_ticket = 0;
	public int ticket { get{ return m_ticket; } set{ m_ticket = value; } }
	
	int m_arenaPoint = 0;
	public int arenaPoint { get{ return m_arenaPoint; } set{ m_arenaPoint = value; } }
	
	bool m_arenaRewardAvailable_Global = false;
	public bool arenaRewardAvailable_Global { get{ return m_arenaRewardAvailable_Global; } set{ m_arenaRewardAvailable_Global = value; } }
	
	bool m_arenaRewardAvailable_Friend = false;
	public bool arenaRewardAvailable_Friend { get{ return m_arenaRewardAvailable_Friend; } set{ m_arenaRewardAvailable_Friend = value; } }
	
	int m_ticketRecv = 0;
	/// <summary>
	/// Same 0/1 encoding as tutorialDiedOnce; any raw value other than 1 reads as false.
	/// </summary>
	public bool ticketReceive { get{ return (m_ticketRecv == 1); } set{ m_ticketRecv = (value) ? 1 : 0; } }
	public int ticketReceive_Raw { get{ return (m_ticketRecv); } set{ m_ticketRecv = value; } }

	/// <summary>
	/// True for both null and "", so either counts as having no account name yet.
	/// </summary>
	public bool needAccountName{ get{ return ((m_accountname == null) || (m_accountname.Length == 0)); } } // 닉네임 체크

	bool m_checkTutorialSkip = true;

	public bool needToCheckTutorialSkip
	{
		get { return m_checkTutorialSkip; }
		set { m_checkTutorialSkip = value; }
	}

	public string tempSNSFriendData = null;

	protected Dictionary<int, ClientLoginCharData> m_charaterDict = new Dictionary<int, ClientLoginCharData>();
	/// <summary>
	/// The enumerator is kept between calls for GetNextCharData; it must be refreshed by
	/// CharaterDictLoopReady after any change to the dictionary.
	/// </summary>
	Dictionary<int, ClientLoginCharData>.Enumerator m_charaterDict_etor;

	List<UserDeadResurrectionCB> m_deadCBFuncs = new List<UserDeadResurrectionCB>();
	List<UserDeadResurrectionCB> m_resurrectionCBFuncs = new List<UserDeadResurrectionCB>();

	////////////////////////////////////////////////////////
	// UserInfo Methods
	////////////////////////////////////////////////////////
	public void UpdateSelection()
	{
		if(user == null) {
			// 선택된 캐릭터가 없다면 새로 생성
			SystemManager.Instance.charfactory.CreateChar(m_seletedJob);
		}
		else {
			// 선택된 PC에 장착된 아이템 정보 교체
			SystemManager.Instance.characterSceneMain.SelectUserChar( m_user, false );
		}	
	}

	bool m_dailyRewardCheck = false;
	int m_dailyRewardDay = 0;

	public bool dailyRewardCheck
	{
		get { return m_dailyRewardCheck; }
		set { m_dailyRewardCheck = value; }
	}

	public int dailyRewardDay
	{
		get { return m_dailyRewardDay; }
		set { m_dailyRewardDay = value; }
	}

	string m_userMessage = null;

	public string userMessage
	{
		get { return m_userMessage; }
		set { m_userMessage = value; }
	}
	
	bool m_picToPublic = false;
	string m_picURL = null;
	
	public bool showPicToPublic { get{ return m_picToPublic; } set{ m_picToPublic = value;} }
	public string pictureURL { get{ return m_picURL; } set{ m_picURL = value;} }

	int m_townCode = -1;

	public int townCode
	{
		get { return m_townCode; }
		set { m_townCode = value; }
	}

	/// <summary>
	/// The object is reparented under this transform before the PcInfo check, so on failure it
	/// stays reparented while false is returned.
	/// </summary>
	public bool SelectUserChar(GameObject go)
	{
		// Select 함수에서는 기존 캐릭터를 지우지 않음.(Down 시에 지운다)
		go.transform.parent = transform;
		
		PcInfo info = go.GetComponent<PcInfo>();
		if(info == null) {
			Debug.LogWarning("SelectUserChar failed");
			return false;
		}
		
		m_user = info;
		m_user.Initialize();
		SystemManager.Instance.characterSceneMain.SelectUserChar( info, true );
		return true;
	}
	
	/// <summary>
	/// Always returns true. The Unity bool test on m_user is also false for an already destroyed
	/// object, so Destroy is skipped then.
	/// </summary>
	public bool RemoveSelectedUserChar()
	{
		// 선택된 캐릭터를 삭제한다. 캐릭터 씬을 나갈때 삭제시킴
		selected_equipItems = null; // 장비 데이터 리셋
		invenItems = null; // 인벤 데이터 리셋
		
		CharPosSoundListener plistner = GetComponent<CharPosSoundListener>();
		if(plistner != null) {
			plistner.ReleaseListener();
		}

		if(m_user){ 
			Destroy(m_user.gameObject); 
			m_user = null;
		}
		
		return true;
	}
	
	/// <summary>
	/// Dictionary.Add throws on a cIdx that is already present, so the list must be cleared with
	/// ClearCharData before it is reloaded.
	/// </summary>
	public void InsertCharData(RecvLoginData data)
	{
		ClientLoginCharData convdata = new ClientLoginCharData(data);
		m_charaterDict.Add(data.cIdx, convdata);
	}

	/// <summary>
	/// Removes only the first entry whose nick matches. The loop breaks right after Remove, so the
	/// enumerator is never advanced over the changed dictionary.
	/// </summary>
	public bool DeleteCharData(string charNick)
	{
		if(string.IsNullOrEmpty(charNick)){
			DebugUtil.Error("DeleteCharData char name is empty", false);
			return false;
		}

		bool result = false;
		Dictionary<int, ClientLoginCharData>.Enumerator e = m_charaterDict.GetEnumerator();
		while(e.MoveNext()) {
			if(e.Current.Value.nick == charNick)
			{
				DebugUtil.Log("DeleteCharData ok", false);
				result = m_charaterDict.Remove(e.Current.Key);
				break;
			}
		}
		return result;
	}
	
	public void ClearCharData()
	{
		m_charaterDict.Clear();
	}
	
	public void CharaterDictLoopReady()
	{
		m_charaterDict_etor = m_charaterDict.GetEnumerator();
	}
	
	/// <summary>
	/// On the end of the sequence it returns false with key -1 and a new empty record.
	/// </summary>
	public bool GetNextCharData(out int key, out ClientLoginCharData rData)
	{
		bool result = m_charaterDict_etor.MoveNext();
		if(result == true){
			key = m_charaterDict_etor.Current.Key;
			rData = m_charaterDict_etor.Current.Value;
		}
		else {
			key = -1;
			rData = new ClientLoginCharData();
		}
		return result;
	}
	
	/// <summary>
	/// A missing cIdx returns false with a new empty record rather than null.
	/// </summary>
	public bool GetCharData(int cIdx, out ClientLoginCharData rData)
	{
		if(!m_charaterDict.ContainsKey(cIdx)){
			rData = new ClientLoginCharData();			
			return false;
		}
		rData = m_charaterDict[cIdx];
		return true;
	}
	
	// 캐릭터 리스트에서 장비 선택 시 초기화되며 서버에서 장비정보 받아오면 세팅해줌
	public bool InsertEquipData(RecvEquip data)
	{
		// m_equip is a List, a reference type, so adding through the retrieved record reaches the
		// stored entry.
		ClientLoginCharItem convdata = new ClientLoginCharItem(data);
		ClientLoginCharData charData;
		if(!GetCharData(data.cIdx, out charData)) {
			DebugUtil.Log("InsertEquipData: can' find id = " + data.cIdx, false);
			
			return false;
		}
		
		charData.m_equip.Add(convdata);
		
		return true;
	}
	
	// equip
	
	public bool GetEquipData(int cIdx, ref List<ClientLoginCharItem> list)
	{
		ClientLoginCharData charData;
		if(!GetCharData(cIdx, out charData)) {
			DebugUtil.Log("GetEquipData: can' find id = " + cIdx, false);
			return false;
		}
		
		// Hands out the stored list itself, not a copy, so changes the caller makes show up in the
		// dictionary.
		list = charData.m_equip;
		return true;
	}
	
	public void ClearEquipDataAll() 
	{
		// Only clears each list in place; the dictionary is not modified while it is being
		// enumerated.
		Dictionary<int, ClientLoginCharData>.Enumerator e = m_charaterDict.GetEnumerator();
		while(e.MoveNext()) {
			e.Current.Value.m_equip.Clear();
		}
	}
	
	/// <summary>
	/// Only the first packet's inven JSON is used. Null or empty input returns false and leaves the
	/// current items as they were.
	/// </summary>
	public bool SetupInvenItemsWithRecvPacket(ReceiveInvenList[] data) 
	{
		if(data == null||data.Length == 0) return false;
		var args = midetorJSON.MapToObject<ServerItemData[]>(data[0].inven);
		// 캐릭터 인벤토리
		m_invenItems = args;
		return true;
	}
	
	/// <summary>
	/// Same rule as above, but reads the slots JSON into the selected equipment.
	/// </summary>
	public bool SetupEquipItemsWithRecvPacket(ReceiveInvenList[] data) 
	{
		if(data == null||data.Length == 0) return false;
		var args = midetorJSON.MapToObject<ServerItemData[]>(data[0].slots);
		// 캐릭터
		m_selected_equipItems = args;
		return true;
	}
	
	private bool m_autoCharListReq = false;
	public bool autoCharListReq{get{return m_autoCharListReq;}set{m_autoCharListReq = value;}}
	
	private int m_invenMax = 0;
	public int invenMax{get{return m_invenMax;}set{m_invenMax = value;}}

	[SerializeField] CharInfoSystem m_charInfoSystem = null;

	public CharInfoSystem charInfoSystem
	{
		get { return m_charInfoSystem; }
	}

	// Selected User Char(from user info and character info)
	// pc : user info
	public void ReadSelectedChar(ref PcInfo userInfo)
	{
		userInfo.AddParameter();
		PcParameter param = userInfo.parameter as PcParameter;
		userInfo.charName = accountName;
		if(m_selectedChar.level != 0) {
			userInfo.Level = m_selectedChar.level;
			param.exp = m_selectedChar.exp;
			param.minXP = m_selectedChar.expMin;
			param.maxXP = m_selectedChar.expMax;
			param.MaxStamina = m_selectedChar.staminaMax;
		}
	}
	
	// Selected User Char(from user info and character info)
	// pc : user info
	public void WriteSelectedChar(PcInfo userInfo)
	{
		PcParameter param = userInfo.parameter as PcParameter;
		m_selectedChar.nick = userInfo.charName;
		m_selectedChar.level = userInfo.Level;
		m_selectedChar.exp = param.exp;
		m_selectedChar.expMin = param.minXP;
		m_selectedChar.expMax = param.maxXP;
		m_selectedChar.staminaMax = param.MaxStamina;
		m_selectedChar.stamina = param.stamina;
	}

	private Texture m_loadingTexture = null;

	public Texture loadingTexture
	{
		get { return m_loadingTexture;}
		set { m_loadingTexture = value; }
	}

	bool m_friendexpflag = false;

	public bool needToCheckFriendExp
	{
		get { return m_friendexpflag;}
		set { m_friendexpflag = value; }
	}

	/// <summary>
	/// m_lastUserAlive starts true, so a user that is already dead when first seen fires the dead
	/// callbacks once. While there is no user the last state is kept.
	/// </summary>
	private void Update()
	{	
		if(user)
		{
			if(m_lastUserAlive && !user.alive)
			{
				OnUserDead();
			}
			else if(!m_lastUserAlive && user.alive) 
			{
				OnUserResurrection();
			}
			m_lastUserAlive = user.alive;
		}
	}

	bool m_showArenaListOnStartup = false;

	public bool showArenaListOnStartup
	{
		get { return m_showArenaListOnStartup; }
		set { m_showArenaListOnStartup = value; }
	}

	bool m_showTreasureBoxOnStartup = false;

	public bool showTreasureBoxOnStartup
	{
		get { return m_showTreasureBoxOnStartup; }
		set { m_showTreasureBoxOnStartup = value; }
	}

	bool m_showRecommendItemOnStartup = false;

	public bool showRecommendItemOnStartup
	{
		get { return m_showRecommendItemOnStartup; }
		set { m_showRecommendItemOnStartup = value; }
	}

	int m_userType = -1;
	public int userLoginType
	{
		get { return m_userType; }
		set { m_userType = value; }
	}

	private string m_userLoginUID; // osp name
	public string loginUID
	{
		get { return m_userLoginUID; }
		set { m_userLoginUID = value; }
	}

	void OnUserDead()
	{
		// Callbacks get a null argument. A callback must not register or unregister during this
		// loop, since changing the list breaks the foreach.
		foreach (UserDeadResurrectionCB func in m_deadCBFuncs)
		{
			func(null);
		}
	}

	void OnUserResurrection()
	{
		foreach (UserDeadResurrectionCB func in m_resurrectionCBFuncs)
		{
			func(null);
		}
	}

	/// <summary>
	/// Uses delegate equality (same target and method), so registering the same handler twice adds
	/// it only once.
	/// </summary>
	public void RegistDeadCB(UserDeadResurrectionCB func)
	{
		foreach (UserDeadResurrectionCB fn in m_deadCBFuncs)
		{
			if (fn == func) { return; }
		}
		m_deadCBFuncs.Add(func);
	}

	public void RegistResurrectionCB(UserDeadResurrectionCB func)
	{
		foreach (UserDeadResurrectionCB fn in m_resurrectionCBFuncs)
		{
			if (fn == func) { return; }
		}
		m_resurrectionCBFuncs.Add(func);
	}

	/// <summary>
	/// Returns right after Remove so the loop does not continue over the changed list. An
	/// unregistered handler is ignored.
	/// </summary>
	public void UnregistDeadCB(UserDeadResurrectionCB func)
	{
		foreach (UserDeadResurrectionCB fn in m_deadCBFuncs)
		{
			if (fn == func) {
				m_deadCBFuncs.Remove(func);
				return;
			}
		}
	}

	public void UnregistResurrectionCB(UserDeadResurrectionCB func)
	{
		foreach (UserDeadResurrectionCB fn in m_resurrectionCBFuncs)
		{
			if (fn == func) {
				m_resurrectionCBFuncs.Remove(func);
				return;
			}
		}
	}
}
