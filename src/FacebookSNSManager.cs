using UnityEngine;
using System.Collections;
using System.Collections.Generic;



// Downloader 요청에 사용되는 데이터.
public class FB_Iamge_RequestInfo
{
    /// <summary>
    /// Graph path, e.g. "12345/picture".
    /// </summary>
    public string m_send; // FB Picture URL..
    public Dictionary<string, object> m_photoOption;
    public FB_PhotoRequest_Info m_info;
    public FB_MessageType m_msgType;
} 

// FB 사용자 정보.
public class FB_UserInfo : SNS_LocalUserInfo
{
    /// <summary>
    /// Empty and -1 mean the profile has not been loaded.
    /// </summary>
    public string m_strUser_id = string.Empty;
    public long m_user_id = -1;
    public string name = string.Empty;
    public string gender = string.Empty;
    public string locale = string.Empty;
    public string photoURL = string.Empty;
}

// FB 친구정보.
public class FB_Friend : SNSFriend
{
}

// FB 관리자 인터페이스
public class FacebookSNSManager : BaseSNSManager
{
    /// <summary>
    /// Set in the Inspector.
    /// </summary>
    [SerializeField]
    private string m_appId;

    [SerializeField]
    private string m_appSecret;

	// Login 처리 자동 진행 여부.
    [SerializeField]
    protected bool m_autoLogin = true;

 	/// <summary>
 	/// Shared by every request type, so only one response can be attributed at a time.
 	/// </summary>
 	protected FB_MessageType m_message;
	
    // Download Que..
    protected Queue<FB_Iamge_RequestInfo> m_downloadQue = new Queue<FB_Iamge_RequestInfo>();
    /// <summary>
    /// Non-null while a picture lookup is in flight. The picture response handlers and the error
    /// reply clear it.
    /// </summary>
    protected FB_PhotoRequest_Info m_curImgaeRequestInfo;

    public string appId
    {
        get { return m_appId; }
    }

    public string appSecret
    {
        get { return m_appSecret; }
    }

    //---------------------------------------------
    // 네트워크 초기화
    protected override void Connect()
    {
        // Started by name, so StopCoroutine("UpdateQue") can stop it.
        base.StartCoroutine("UpdateQue");
    }

    // PortraitManager.
    public override LocalPortraitManager CreatePortraitManager()
    {
        return new FbLocalPortraitManager();
    }

    //---------------------------------------------
	// 사용자 이미지 요청
    public virtual void RequestUserPicture(FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
    {
    }

    //---------------------------------------------
	// 사용자 이미지 요청
    public virtual void RequestFriendPicture(long fbID, FbImgDownLoader imgChanger, int imgWidth, int imgHeight)
    {
    }

    //---------------------------------------------
    // Private Method
    protected IEnumerator UpdateQue()
    {
        while (true)
        {
            // 1 프레임 대기.
            yield return new WaitForEndOfFrame();

            // 처리중인 내용이 없다.
            if (m_downloadQue.Count == 0)
            {
                continue;
            }

            // 입력한 Request가 처리중이다.
            if (m_curImgaeRequestInfo != null)
            {
                continue;
            }

            // Download 횟수 제한.
            if (SystemManager.Instance.socialNetworkSystem.portraitDownloadMgr.GetQueCount() != 0)
            {
                continue;
            }

            // 요청을 처리한다.
            FB_Iamge_RequestInfo info = m_downloadQue.Dequeue();
			RequestGraphImage(info);
        }
    }

	// 이미지 요청.
	protected virtual void RequestGraphImage(FB_Iamge_RequestInfo info) {
	}
}
