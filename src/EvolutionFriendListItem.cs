/*
 * Shows one friend in the evolution help list, with the nickname, the SNS friend name and a
 * portrait. After a Yes/No confirmation it raises SendHelpTapped with the friend index and the SNS
 * ID. SetupData looks the friend up in the friends manager. The SNS ID is kept only for Kakao or
 * Facebook accounts with a nonzero ID; otherwise it is 0. Start wires the help button to
 * OnSendHelp.
 */
using UnityEngine;

public class EvolutionFriendListItem : MonoBehaviour 
{
	//types//////////////////////////////////
	public delegate void HelpCB(int friendIdx, long snsID);
	
	//event ////////////////////////////////
	public event HelpCB SendHelpTapped;
	
	// component /////////////////////////////////
    [SerializeField]    private PortraitLoader  m_portrait;
	[SerializeField]	private SpriteText			m_name;
	[SerializeField]	private SpriteText			m_snsName;
	[SerializeField]    private KakaoImgDownLoader  m_kakaoImgDownLoader;
	[SerializeField]	private FbImgDownLoader		m_fbImgDownLoader;
	private ImgDownLoader m_imgDownLoader;

	[SerializeField]	private UIButton			m_sendHelpBtn;
	
	// member/////////////////////
	private int m_friendIdx;
	private long m_snsID;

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

	//property ////////////////////////////
	public int FriendIdx
	{
		get { return m_friendIdx; }
	}
	
	//procedure //////////////////////////
	private void	Start()
	{
		// add callbacks
		m_sendHelpBtn.scriptWithMethodToInvoke = this;
		m_sendHelpBtn.methodToInvoke = "OnSendHelp";
	}
	
	//public procedure
	public void	SetupData(int friendIdx, string name, string picUrl)
	{
		SystemManager		sysMgr = SystemManager.Instance;
		FriendsManager		friendsMgr = sysMgr.userInfo.charInfoSystem.friendsManager;
		BaseSNSManager		snsMgr = sysMgr.socialNetworkSystem.snsManager;
		
		m_friendIdx = friendIdx;
		
		m_name.Text = name;
		SystemUtil.ReduceText(m_name, m_name.PixelSize.x, 10);
		
		UserFriendList	fd = friendsMgr.GetAccount(friendIdx);

		// When no account is found, the SNS name, the SNS ID and the portrait keep whatever they
		// held before.
		if(fd != null)
		{
			if(fd.FacebookID != 0)
			{
				string	friendName = snsMgr.appFriends.GetFriendName(fd.FacebookID);
				
				// An empty friend name leaves the previous SNS name text in place.
				if(string.IsNullOrEmpty(friendName) == false)
				{
					m_snsName.Text = string.Format ("({0})", friendName);
				}

                SystemUtil.ReduceText(m_snsName, m_snsName.PixelSize.x, 12);
			}
			else
			{
				m_snsName.Text = string.Empty;
			}
			
			if(fd.FacebookID != 0 
				&& (fd.accountType == AccountType.Kakao || fd.accountType == AccountType.Facebook))
			{
				m_snsID = fd.FacebookID;
				// The portrait loads only when the chosen downloader is assigned.
				if(imgDownLoader)
				{
					imgDownLoader.ApplyPortrait(m_snsID);
				}
			}
			else
			{
				// Guests and every other account type send 0 as the SNS ID.
				m_snsID = 0;
			}
		}
	}
	
	private	void	OnSendHelp()
	{
		MessageController messageBox = GlobalUIManager.instance.MessageBox;
		
        MessageController.BuiltText message = MessageController.BuildFormatMessage(7018, m_name.Text);
		
		messageBox.Popup(message, MSG_BTN_STYLE.Yes_No, new MsgBtnCB(OnSendHelpConfirmed), null);
	}
	
	private void	OnSendHelpConfirmed()
	{
		// Nothing happens when no handler is attached.
		if (SendHelpTapped != null)
		{
			SendHelpTapped(m_friendIdx, m_snsID);
		}
	}
}
