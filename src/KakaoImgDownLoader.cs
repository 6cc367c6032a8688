/*
 * Loads Kakao portraits. Given an ID, it looks up the image URL of the local user or a friend and
 * forwards it. Given a URL, it queues a PortraitDownloadInfo on the portrait download manager.
 * byID records that the ID route was taken.
 */
using UnityEngine;

public class KakaoImgDownLoader : ImgDownLoader
{
    bool m_byID = false;

    public bool byID
    {
        get
        {
            return m_byID;
        }
    }

    public override void ApplyPortrait(long snsID)
    {
        BaseSNSManager snsMng = SystemManager.Instance.socialNetworkSystem.snsManager;

        // Without a local user nothing is set, so portraitID and byID keep their previous values.
        if (snsMng.localUserInfo == null)
        {
            return;
        }
        
        this.portraitID = snsID;
        m_byID = true;

        string url = string.Empty;

        if (this.portraitID == snsMng.userLongID)
        {
            url = snsMng.photoimage_url;
        }
        else
        {
            url = snsMng.GetFriendImgURL(snsID);
        }

        // An empty URL ends the call after logging, so no download is queued for that ID.
        if (string.IsNullOrEmpty(url))
        {
            DebugUtil.Log("ApplyPortrait: no imgURL name = " + snsMng.GetFriendName(snsID) + ", id = " + snsID);
            return;
        }

        ApplyPortrait(url);
    }

    public override void ApplyPortrait(string url)
    {
        m_imageURL = url;

        PortraitDownloadInfo info = new PortraitDownloadInfo();
        info.m_downloadCaller = this;
        info.m_imageURL = m_imageURL;
        info.m_portraitID = m_portraitID;
        info.m_ownerName = string.Empty;
		info.m_guestID = m_guestID;

        SystemManager.Instance.socialNetworkSystem.portraitDownloadMgr.Push( info );
    }
}
