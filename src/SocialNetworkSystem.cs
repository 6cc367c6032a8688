/*
 * Central access point for social network features. It picks the SNS manager from the current
 * service setting and owns the portrait download and local portrait cache managers. It relays
 * login, friends, logout, unregister and message-send completion to optional delegates, and holds
 * a pending friend add/delete list. The local portrait cache is created in Start from whichever
 * SNS manager is active then, so localPortraitMgr is null before Start and the SNS type must be
 * set by then.
 */
using UnityEngine;
using System.Xml.Serialization;
using Mono.Xml;

public class SocialNetworkSystem : MonoBehaviour
{
    [SerializeField]
    private KakaoAndroidManager m_kakaoAndManager = null;

    [SerializeField]
    private KakaoIosManager m_kakaoiOSManager = null;

    [SerializeField]
    private FacebookSNSAndroidManager m_facebookAndManager = null;

    [SerializeField]
    private FacebookSNSiOSManager m_facebookiOSManager = null;

    [SerializeField]
    private PortraitDownLoadManager m_portraitDownloadMgr = null;

    private LocalPortraitManager m_localPortraitMgr = null;

    public LoginSuccessCB m_LoginSuccessCB;

    public GetFriendsCB m_GetFriendsCB;

    public CompleatLogOutCB m_CompleatLogOutCB;

    public CompleatUnregistCB m_CompleatUnregistCB;

    public CompleteMessageSend m_CompleteMessageSend;

    private bool m_updateSNSFrndReady = false;

    private reqUpdateSNSFriend m_updateSNSFrnd;

    public KakaoManager kakaoManager
    {
        get
        {
            return m_kakaoAndManager;
        }
    }

    protected FacebookSNSManager facebookManager
    {
        get
        {
                return m_facebookAndManager;
        }
    }

    /// <summary>
    /// Any SNS type other than KakaoTalk or Facebook gives null.
    /// </summary>
    public BaseSNSManager snsManager
    {
        get
        {
            SNSType type = SystemManager.Instance.serviceMgr.currentSetting.snsType;
            if (type == SNSType.KakaoTalk)
            {
                return kakaoManager;
            }
            else if (type == SNSType.Facebook)
            {
                return facebookManager;
            }

            return null;
        }
    }

    public PortraitDownLoadManager portraitDownloadMgr
    {
        get
        {
            return m_portraitDownloadMgr;
        }
    }

   public LocalPortraitManager localPortraitMgr
    {
        get
        {
            return m_localPortraitMgr;
        }
    }

    public bool updateSNSFrndIsReady
    {
        get
        {
            return m_updateSNSFrndReady;
        }
    }

    /// <summary>
    /// Logs an error when no list is pending, but still returns the stored value.
    /// </summary>
    public reqUpdateSNSFriend updateSNSFrnd
    {
        get
        {
            if (!m_updateSNSFrndReady)
            {
                DebugUtil.Error("m_updateSNSFrns is not ready!");
            }
            return m_updateSNSFrnd;
        }
    }

	void Start ()
    {
        m_localPortraitMgr = snsManager.CreatePortraitManager();
	}
	
	void Update ()
    {
	}

    /// <summary>
    /// Each Proc method calls its delegate once when set, and otherwise only logs, so a missing
    /// callback does not stop the caller.
    /// </summary>
    public void ProcLoginSuccessCB()
    {
        if (m_LoginSuccessCB == null)
        {
            DebugUtil.Warning("Social Login CB is not exist!");
            return;
        }

        m_LoginSuccessCB();
    }

    public void ProcFriendsSuccessCB()
    {
        if(m_GetFriendsCB == null)
        {
            DebugUtil.Error("Can't Find Social Friends CB");
            return;
        }

        m_GetFriendsCB();
    }

    public void ProcLogOutCompleatCB()
    {
        if (m_CompleatLogOutCB == null)
        {
            DebugUtil.Warning("Social LogOut CB is not exist!");
            return;
        }

        m_CompleatLogOutCB();
    }

    public void ProcUnregistCompleatCB()
    {
        if (m_CompleatUnregistCB == null)
        {
            DebugUtil.Warning("Social Unregist CB is not exist!");
            return;
        }

        m_CompleatUnregistCB();
    }

    public void ProcMessageSendCompleteCB(int resultCode, string message)
    {
        if (m_CompleteMessageSend == null)
        {
            DebugUtil.Warning("Message send CB is not exist!");
            return;
        }

        m_CompleteMessageSend(resultCode, message);
    }

    /// <summary>
    /// Joins each array with commas, e.g. {"1","2"} and {} give "1,2" and "". The list stays ready
    /// until ResetFriendsUpdateList clears it.
    /// </summary>
    public void SetFriendsUpdateList(string[] add, string[] del)
    {
        m_updateSNSFrnd.add = string.Join(",", add);
        m_updateSNSFrnd.del = string.Join(",", del);

        DebugUtil.Log(string.Format("SetFriendUpdateList : {0} / {1}", m_updateSNSFrnd.add, m_updateSNSFrnd.del));

        m_updateSNSFrndReady = true;
    }

    public void ResetFriendsUpdateList()
    {
        m_updateSNSFrnd.add = string.Empty;
        m_updateSNSFrnd.del = string.Empty;

        m_updateSNSFrndReady = false;
    }
}
