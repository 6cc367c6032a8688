/*
 * Base for social-network login components: Unity lifecycle callbacks are forwarded to empty
 * virtual hooks, and the account, login, logout, friend-request and messaging members are virtual
 * stubs that only log and return null, empty or -1 until a subclass overrides them. Friend data
 * lives in two lists, app friends and normal friends. The non-virtual lookups at the end always
 * consult the app list first and fall back to the normal list.
 */
using UnityEngine;


public class BaseSNSManager : MonoBehaviour
{
	/// <summary>
	/// Backs hasToken and stays false here, since only a subclass can change it.
	/// </summary>
	protected bool m_hasToken = false;

	/// <summary>
	/// Both lists are created with the component, so the lookups below never meet a null list
	/// unless a subclass reassigns these protected fields.
	/// </summary>
	protected SNSFriendList m_appFriends = new SNSFriendList();
	protected SNSFriendList m_nomalFriends = new SNSFriendList();
	
	public virtual bool hasToken
	{
		get { return m_hasToken; }
	}
	
	public virtual SNS_LocalUserInfo localUserInfo
	{ 
		get {   
			DebugUtil.Log("BaseSNSManager:localUserInfo is called! this is not work"); 
			return null;  
		}
	}

	public virtual string userID
	{ 
		get {   
			DebugUtil.Log("BaseSNSManager:user_id is called! this is not work"); 
			return string.Empty;  
		}
	}

	public virtual long userLongID
	{ 
		get {   
			DebugUtil.Log("BaseSNSManager:user_id is called! this is not work"); 
			return (-1);  
		}
	}

	public virtual string userNickName
	{ 
		get {   
			DebugUtil.Log("BaseSNSManager:userNickName is called! this is not work"); 
			return string.Empty;  
		}
	}
	
	public virtual string	photoimage_url
	{ 
		get {   
			DebugUtil.Log("BaseSNSManager:photoimage_url is called! this is not work");
			return string.Empty;  
		}
	}

	public virtual SNSFriendList appFriends
	{
		get {   
			return m_appFriends;  
		}
	}
	
	public virtual SNSFriendList nomalFriends
	{	
		get {   
			return m_nomalFriends;  
		}
	}
	
	public virtual bool guestLogin
	{
		get {
			return false;
		}
	}

	
	/// <summary>
	/// Awake runs before Start, so Initialize always precedes Connect for a subclass.
	/// </summary>
	void Awake()
	{
		Initialize();
	}
	
	void Start()
	{
		Connect();
	}
	
	void Update()
	{
		UpdateProc();
	}
	
	void OnDestroy()
	{
		Disconnet();
	}
	
	void OnEnable()
	{
		EnableProc();
	}
	
	void OnDisable()
	{
		DisableProc();
	}
	
	protected virtual void Initialize()
	{
	}
	
	protected virtual void Connect()
	{
	}
	
	protected virtual void Disconnet()
	{
	}
	
	protected virtual void UpdateProc()
	{
	}
	
	protected virtual void EnableProc()
	{
	}

	protected virtual void DisableProc()
	{
	}
	
	public virtual void LogIn()
	{
		DebugUtil.Warning("BaseSNSManager:LogIn is called! this is not worked");
	}

	public virtual void LogOut()
	{
		DebugUtil.Warning("BaseSNSManager:LogOut is called! this is not worked");
	}
	
	public virtual LocalPortraitManager CreatePortraitManager()
	{
		return null;
	}
	
	public virtual void RequestFriends ()
	{
		DebugUtil.Warning("BaseSNSManager:RequestFriends is called! this is not worked");
	}

	/// <summary>
	/// An app-friend name that is null or empty counts as not found, so an app entry with an empty
	/// name falls through to the normal list's name for the same id.
	/// </summary>
	public string GetFriendName(long user_id)
	{
		string user_name = m_appFriends.GetFriendName(user_id);
		if(string.IsNullOrEmpty(user_name) == false) return user_name;
		
		return m_nomalFriends.GetFriendName(user_id);
	}
	
	public bool ContainFriends(long user_id)
	{
		if(m_appFriends.Contain(user_id)) return true;
		
		return m_nomalFriends.Contain(user_id);
	}
	
	/// <summary>
	/// The list is chosen by membership, so an id present in the app list is answered only from
	/// that list, even when the normal list also holds it.
	/// </summary>
	public string GetFriendImgURL(long user_id)
	{
		if(m_appFriends.Contain(user_id))
		{
			return m_appFriends.GetFriendImgURL(user_id);
		}
		return m_nomalFriends.GetFriendImgURL(user_id);
	}
	
	/// <summary>
	/// Writes go to the same list GetFriendImgURL reads from, so a URL set here is the one read
	/// back; the bool is whatever that list's SetFriendImgURL reports.
	/// </summary>
	public bool SetFriendImgURL(long user_id, string url)
	{
		if(m_appFriends.Contain(user_id))
		{
			return m_appFriends.SetFriendImgURL(user_id, url);
		}
		return m_nomalFriends.SetFriendImgURL(user_id, url);
	}


	public virtual void SendSNSMessage(string receiverID, string message, SendMsg_type msgType)
	{
		DebugUtil.Warning("BaseSNSManager:SendMessage is called! this is not worked");
	}
}
