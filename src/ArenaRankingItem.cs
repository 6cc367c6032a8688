/*
 * Fills one row of the arena ranking list and handles its taps. The row shows a rank badge, names,
 * score, portrait and the ticket send/receive buttons, and raises ItemClicked, SendBtnClicked and
 * ReceiveBtnClicked. SetupData stores the row's uIdx, and the Account property looks the friend up
 * in the friends manager by that index, so Account and the ticket buttons depend on SetupData
 * having run. The localized strings are shared by all rows: StaticInit loads them once and reloads
 * them when the language changes. SetItemIndex sets the rank badge apart from the data.
 */
using UnityEngine;

public class ArenaRankingItem : MonoBehaviour 
{
	//type///////////////////////////////////
	public delegate void btnCB(ArenaRankingItem caller);
	
	//event///////////////////////////////////
	public event btnCB ReceiveBtnClicked;
	public event btnCB SendBtnClicked;
	public event btnCB ItemClicked;
	
	//field ////////////////////////////////////
	[SerializeField] private UIStateToggleBtn	m_rankingIcon;
	[SerializeField] private SpriteText			m_name;
	[SerializeField] private SpriteText			m_snsName;
	[SerializeField] private UIStateToggleBtn	m_score;
	[SerializeField] private UIStateToggleBtn   m_sendTicket;
	[SerializeField] private UIStateToggleBtn	m_recvTicket;
	[SerializeField] private UIStateToggleBtn   m_ticketBtnFrame;
	[SerializeField] private UIStateToggleBtn	m_cover;
	[SerializeField] private ListItemBackSelector	m_back;
	[SerializeField] private UIStateToggleBtn		m_selfHighlight;
	[SerializeField]    private KakaoImgDownLoader  m_kakaoImgDownLoader;
	[SerializeField]	private FbImgDownLoader		m_fbImgDownLoader;

	private ImgDownLoader m_imgDownLoader;
	
	private bool m_isUser;
	private long m_facebookID;
	/// <summary>
	/// Stays -1 until SetupData runs. Account looks the friend up by this index on every read.
	/// </summary>
	private int m_uIdx = -1;

    private static string s_normalFriendText;
    private static string s_rankingFmtText;
    const string c_recvOnText = "ON";
    const string c_recvOffText = "OFF";

    private ImgDownLoader imgDownLoader
    {
        get
        {
            if (m_imgDownLoader == null)
            {
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                {
                    m_imgDownLoader = m_kakaoImgDownLoader;
                }
                else
                {
                    m_imgDownLoader = m_fbImgDownLoader;
                }
            }

            return m_imgDownLoader;
        }
    }
    public int uIdx { get { return m_uIdx; } }
	public bool isUser { get { return m_isUser; } }
	public UserFriendList Account
	{
		get
		{
			FriendsManager friendsManager = SystemManager.Instance.userInfo.charInfoSystem.friendsManager;
			return friendsManager.GetAccount(m_uIdx);
		}
	}
	
	public long FacebookID { get { return m_facebookID; } }
	public string nickname { get { return m_name.text; } }

    /// <summary>
    /// Guards StaticInit so that the strings load, and the LanguageChanged handler is added, only
    /// once for the whole class.
    /// </summary>
    static bool s_init = false;
    static void StaticInit()
    {
        if (!s_init)
        {
            LoadString();
            SystemManager.Instance.multiLanguage.LanguageChanged += LoadString;
            s_init = true;
        }

    }
    static void LoadString()
    {
        ui_stringTbl uiStrTbl = DefaultDBAccessor.Instance.UIStringTable;

        s_normalFriendText = uiStrTbl.GetPreloadedRow(4204).text;
        s_rankingFmtText = uiStrTbl.GetPreloadedRow(4214).text;
    }

    public void SetupData(RankingData data, bool globalRanking)
	{
		StaticInit();

		SystemManager sysMgr = SystemManager.Instance;
		UserInfoSystem userInfo = sysMgr.userInfo;
		BaseSNSManager snsMngr = sysMgr.socialNetworkSystem.snsManager;
		
		m_uIdx = data.uIdx;
		//name
		m_name.Text = data.name;
        SystemUtil.ReduceText(m_name, m_name.PixelSize.x, 10);
		
		// The row is the player's own when its uIdx matches the logged-in user's uIdx.
		m_isUser = data.uIdx == userInfo.uIdx;
		
		UserFriendList fd = Account;
		long fbID = 0;
		bool snsUser = false;
		
		// How the portrait is chosen. A friend account with a nonzero SNS ID uses that ID, except
		// Kakao non-friends, who use their image URL and only under KakaoTalk; snsUser becomes
		// true only in the non-non-friend case. The player's own row uses the SNS login ID unless
		// the player is a guest. A stranger in the global ranking uses the record's image, with
		// the negated uIdx as the portrait ID.
		if(fd != null)
		{
			fbID = fd.FacebookID;
			if(imgDownLoader && fbID != 0)
			{
				if(fd.accountType == AccountType.KakaoNonfriend)
				{
					DebugUtil.Log(fd.UserNickname + " is not sns friend!", false);

					imgDownLoader.portraitID = fbID;

					if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
					{
						imgDownLoader.ApplyPortrait(fd.imageURL);
					}
				}
				else
				{
					imgDownLoader.ApplyPortrait(fbID);

					snsUser = true;
				}
			}
		}
		else if(m_isUser)
		{
			if(imgDownLoader && !snsMngr.guestLogin && userInfo.userLoginType != UserLoginType.Guest)
			{
				imgDownLoader.ApplyPortrait(snsMngr.userLongID);
			}
		}
		else if(globalRanking && !SystemUtil.StringIsNullOrEmpty(data.img))
		{
			imgDownLoader.portraitID = -data.uIdx;
			imgDownLoader.ApplyPortrait(data.img);
		}
		
		
		m_facebookID = fbID;
		
		//score
		m_score.Text = (data.score == 0) ? "No Score" : data.score + "";
		
		//ticket
		SelectPortalButton(m_isUser, snsUser && !globalRanking);

		// accountType only picks the background state below. It is Kakao for a Kakao friend
		// account or a logged-in player, and Guest in every other case, including Facebook
		// accounts.
		AccountType accountType = AccountType.Guest;

		if(!m_isUser)
		{	
			if( Account != null )
			{
				// Another player with an account gets a send button showing whether a ticket was
				// sent, enabled by the record's ticketYN flag. A row without an account gets a
				// disabled send button.
				UpdateTicketSendBtn();
				accountType = Account.accountType;
				m_sendTicket.controlIsEnabled = data.ticketYN;
			
			}
			else
			{
				m_sendTicket.controlIsEnabled = false;
				accountType = AccountType.Guest;
			}
		}
		else
		{
			UpdateTicketReceiveBtn();
			accountType = (userInfo.userLoginType == UserLoginType.Guest) ? AccountType.Guest : AccountType.Kakao;
		}
		
		//name
		string friendName = string.Empty;
		
		if(m_isUser)
		{
			friendName = (userInfo.userLoginType == UserLoginType.Guest) ? 
				string.Empty : snsMngr.userNickName;
		}
		else if(fd != null)
		{
			// Guest and Kakao non-friend accounts show the shared generic friend text. Kakao
			// friends show their SNS friend name. Any other account type leaves the name empty.
			switch(fd.accountType)
			{
			case AccountType.Guest:
				friendName = s_normalFriendText;
				break;
			
			case AccountType.KakaoNonfriend: 
				friendName = s_normalFriendText;
				break;
			
			case AccountType.Kakao:			   
				friendName = snsMngr.appFriends.GetFriendName(fbID);
				break;
			}
		}
		else if(globalRanking)
		{
			friendName = string.Empty;			
		}
		// A non-empty name is wrapped in parentheses, so Tom becomes (Tom). An empty name stays
		// empty.
		string friendNameFormat = string.IsNullOrEmpty(friendName) ? "{0}" : "({0})";
		
		m_snsName.Text = string.Format(friendNameFormat, friendName);
		
		//highlight self
		m_selfHighlight.SetToggleState(m_isUser ? 0 : 1, true);
		
		SystemUtil.SetLayerRecursively(m_selfHighlight, m_isUser? TagLayerID.h3DBoard : TagLayerID.h3DBottomObject);
		
		//snsPortal Usable
		switch(accountType)
		{
		case AccountType.Kakao:
			{
				m_back.normalState = "Kakao";
			}
			break;
		default:
			{
				m_back.normalState = "Guest";
			}
			break;
		}
		
		m_back.UnSelect();
		
		//click callback
		m_cover.scriptWithMethodToInvoke = this;
		m_cover.methodToInvoke = "OnClick";
		
		//ticket callback
		m_recvTicket.scriptWithMethodToInvoke = this;
		m_recvTicket.methodToInvoke = "OnReceiveTicketBtn";
		
		m_sendTicket.scriptWithMethodToInvoke = this;
		m_sendTicket.methodToInvoke = "OnSendTicketBtn";
	}

    /// <summary>
    /// Hides a ticket button by translating it 1000 units along its forward axis, not by
    /// deactivating it. The send button shows only for a logged-in player viewing an SNS friend in
    /// the friend ranking. The receive button shows only on the player's own row when logged in.
    /// The frame takes state 0 when either button is shown.
    /// </summary>
    void SelectPortalButton(bool isUser, bool isKakao)
    {
		bool	loginYN = SystemManager.Instance.userInfo.userLoginType != UserLoginType.Guest;
		
		if(!loginYN)
			isKakao = false;
		
		bool				showsend = isKakao && !isUser && (loginYN);
		bool				showRecv = isUser && (loginYN);
		
		float				sendUp = showsend ? 0f : 1000f;
		float				recvUp = showRecv ? 0f : 1000f;
		
		m_sendTicket.transform.Translate(Vector3.forward * sendUp);
		m_recvTicket.transform.Translate(Vector3.forward * recvUp);		
		
		m_ticketBtnFrame.SetToggleState(showsend || showRecv ? 0 : 1, true);	
	}
	
	public void SetItemIndex(int index)
	{
		StaticInit();

		// Indexes 0–2 each get their own badge state, and every later rank shares state 3. The
		// label shows the 1-based rank: index 4 gives state 3 and rank 5 through the format
		// string.
		int numLevelToggle = (index < 3) ? index : 3;
		
		m_rankingIcon.SetToggleState(numLevelToggle);
		m_rankingIcon.Text = string.Format(s_rankingFmtText, index + 1);
	}

    public void UpdateTicketSendBtn()
    {
        // State 1 marks a ticket already sent to this account and 0 one not yet sent. Account must
        // be non-null here.
        m_sendTicket.SetToggleState(Account.ArenaTicketSent ? 1 : 0);
    }

	public void UpdateTicketReceiveBtn()
	{
        m_recvTicket.Text = SystemManager.Instance.userInfo.ticketReceive ? c_recvOnText : c_recvOffText;
    }
	
    public void SetSendButtonDisabled()
    {
        m_sendTicket.controlIsEnabled = false;
    }
	private void OnClick()
	{
		if(ItemClicked != null)
		{
			ItemClicked(this);
		}
	}
	
	private void OnReceiveTicketBtn()
	{
		if(ReceiveBtnClicked != null)
		{
			ReceiveBtnClicked(this);
		}
	}
	
	private void OnSendTicketBtn()
	{
        // A repeat send to an account already marked as sent is only logged. The button state is
        // re-read from Account either way, so it reflects any change the SendBtnClicked handler
        // made.
        if (Account.ArenaTicketSent)
        {
			DebugUtil.Log("Cannot send more tickets to this user", false);
        }
		else
		{
            if (SendBtnClicked != null)
            {
                SendBtnClicked(this);
            }
		}
        UpdateTicketSendBtn();
	}
}
