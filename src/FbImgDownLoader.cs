/*
 * Starts portrait loads for a renderer. Given an ID, it asks the Facebook manager for a picture at
 * the render target's texture size. Given a URL, it queues a PortraitDownloadInfo on the shared
 * portrait download manager. ApplyPortrait(string) and RequestDownload run the same steps. Before
 * queueing, both name the game object after the friend, or replace an ID equal to the negated user
 * index with the local user's SNS ID. FB_PhotoRequest_Info pairs a request ID with a loader.
 */
using UnityEngine;

public class FB_PhotoRequest_Info
{
    public long reqID;
    public FbImgDownLoader imgChanger;
}

public class FbImgDownLoader : ImgDownLoader
{
    [SerializeField]
    private Renderer m_portraitRenderer;

    /// <summary>
    /// Falls back to the component's own renderer when no portrait renderer is assigned in the
    /// inspector.
    /// </summary>
    public Renderer renderTarget
    {
        get
        {
            if (m_portraitRenderer != null)
                return m_portraitRenderer;

            return renderer;
        }
    }

    public override void ApplyPortrait(long snsID)
    {
        m_portraitID = snsID;
        DebugUtil.Log("FbImgDownLoader:ApplyPortrait id = " + m_portraitID + " url = " + m_imageURL);
        ReqesetPhotoURL();
    }

    public override void ApplyPortrait(string url)
    {
        m_imageURL = url;
        DebugUtil.Log("FbImgDownLoader:ApplyPortrait id = " + m_portraitID + " url = " + m_imageURL);

        // With no render target, the URL is stored but nothing is queued, so no download happens.
        if (renderTarget != null)
        {
            SystemManager sm = SystemManager.Instance;
            UserInfoSystem uis = sm.userInfo;

            if (m_portraitID != sm.socialNetworkSystem.snsManager.userLongID)
            {
                // An ID equal to the negated user index is treated as the local user and swapped
                // for the SNS user ID, so the download and cache entry are keyed under that ID.
                if (m_portraitID != -uis.uIdx)
                {
                    // 이름 짖기.. 게임 객체에 이름을 붙이기 위한 용도
                    name = sm.socialNetworkSystem.snsManager.GetFriendName(m_portraitID);
                }
                else
                {
                    m_portraitID = sm.socialNetworkSystem.snsManager.userLongID;
                }
            }

            PortraitDownloadInfo info = new PortraitDownloadInfo();
            info.m_downloadCaller = this;
            info.m_imageURL = m_imageURL;
            info.m_portraitID = m_portraitID;
            // The owner name stays empty; the download manager uses it only in its log lines.
            info.m_ownerName = string.Empty;
			info.m_guestID = m_guestID;
            SystemManager.Instance.socialNetworkSystem.portraitDownloadMgr.Push(info);
        }
    }

    public void RequestDownload(string url)
    {
        m_imageURL = url;
        DebugUtil.Log("FbImgDownLoader:RequestDownload: id = " + m_portraitID + " url = " + m_imageURL);

        if (renderTarget != null)
        {
            SystemManager sm = SystemManager.Instance;
            UserInfoSystem uis = sm.userInfo;

            if (m_portraitID != SystemManager.Instance.socialNetworkSystem.snsManager.userLongID)
            {
                if (m_portraitID != -uis.uIdx)
                {
                    // 이름 짖기.. 게임 객체에 이름을 붙이기 위한 용도
                    string name = SystemManager.Instance.socialNetworkSystem.snsManager.GetFriendName(m_portraitID);
                    DebugUtil.Log("FbImgDownLoader:RequestDownload name = " + name);
                    this.name = name;
                }
                else
                {
                    m_portraitID = SystemManager.Instance.socialNetworkSystem.snsManager.userLongID;
                }
            }

            PortraitDownloadInfo info = new PortraitDownloadInfo();
            info.m_downloadCaller = this;
            info.m_imageURL = m_imageURL;
            info.m_portraitID = m_portraitID;
            info.m_ownerName = string.Empty;
			info.m_guestID = m_guestID;
            SystemManager.Instance.socialNetworkSystem.portraitDownloadMgr.Push(info);
        }
    }

    public virtual void ReqesetPhotoURL()
    {
        DebugUtil.Log("FbImgDownLoader:ReqesetPhotoURL");

        // The picture is requested at the width and height of the material's current _MainTex, so
        // the material must already hold a main texture.
        Texture portraitTexture = renderTarget.material.GetTexture("_MainTex");

        ((FacebookSNSManager)SystemManager.Instance.socialNetworkSystem.snsManager).RequestUserPicture(this, portraitTexture.width, portraitTexture.height);
    }
}
