/*
 * Serialises portrait loads. Loaders push PortraitDownloadInfo entries, and a coroutine started in
 * Start takes one entry per pass after the frame ends. It tries the caller's local cache first;
 * otherwise it downloads the URL, registers the result in the local portrait cache and hands the
 * texture back through SetTexture. Only one download runs at a time, because the coroutine waits
 * for each to finish before taking the next entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PortraitDownloadInfo
{
    public ImgDownLoader m_downloadCaller;
    public string m_imageURL;
    public long m_portraitID;
	public long m_guestID; 
    public string m_ownerName;
}

public class PortraitDownLoadManager : MonoBehaviour
{
    Queue<PortraitDownloadInfo> m_downloadQue = new Queue<PortraitDownloadInfo>();

    public void Push(PortraitDownloadInfo info)
    {
        // The log line reads the caller's name, so info.m_downloadCaller must not be null when
        // pushed.
        DebugUtil.Log("PortraitDownLoadManager:Push from id = " + info.m_portraitID + ", url = " + info.m_imageURL + ", caller = " + info.m_downloadCaller.name + ", m_startName = " + info.m_downloadCaller.m_startName);

        m_downloadQue.Enqueue(info);
    }

    void Start()
    {
        StartCoroutine( "UpdateQue" );
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public int GetQueCount()
    {
        return m_downloadQue.Count;
    }

    IEnumerator UpdateQue()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (m_downloadQue.Count == 0)
                continue;

            PortraitDownloadInfo info = m_downloadQue.Dequeue();

            // A caller destroyed while queued compares false under Unity's object equality, so its
            // entry is dropped.
            if (info.m_downloadCaller)
            {
                DebugUtil.Log("PortraitDownLoadManager:UpdateQue from id = " + info.m_portraitID + ", url = " + info.m_imageURL + ", caller = " + info.m_downloadCaller.name + ", m_startName = " + info.m_downloadCaller.m_startName);
                
                Texture loadedTexture = null;
                bool isOkToSetTexture = false;

				loadedTexture = info.m_downloadCaller.CheckLocalPortrait ();

				if (loadedTexture == null)
				{
					{
						long id = info.m_portraitID;
						
						// A zero portrait ID uses the guest ID as the cache key, matching
						// CheckLocalPortrait.
						if ( id == 0 )
							id = info.m_guestID;
						
						DebugUtil.Log ( "PortraitDownLoadManager: download start " + info.m_ownerName + ", id = " + id + ", url = " + info.m_imageURL );
						
						if ( string.IsNullOrEmpty(info.m_imageURL) )
						{
							DebugUtil.Warning ( "PortraitDownLoadManager: invalid URL id = " + id + ", url = " + info.m_imageURL );
							// The continue returns to the loop top, which waits for the frame end
							// before taking another entry.
							continue;
						}
						
						TexturDownloadHandle handle = TextureDownLoader.Instance.Download ( info.m_imageURL );
						
						while ( handle.state == WWWDownloadState.IN_PROGRESS )
						{
							yield return new WaitForEndOfFrame ();
						}
						
						if ( handle.error != null )
						{
							DebugUtil.Log(handle.error);
							continue;
						}
						else
						{
							string filePath = handle.uri.ToString();
                            
							int startPos = filePath.LastIndexOf ( '/' ) + 1;
							string fileName = filePath.Substring ( startPos, filePath.Length - startPos );
							
							SystemManager.Instance.socialNetworkSystem.localPortraitMgr.RegistPortrait ( id, fileName, handle );
							
							loadedTexture = handle.texture;
						
							DebugUtil.Log ( "PortraitDownLoadManager: download end " + info.m_ownerName + ", id = " + id + ", fileName = " + fileName );
							isOkToSetTexture = true;
						}
						
					}
				}
				else
				{
					isOkToSetTexture = true;
				}
				
				// The caller is checked again because it may have been destroyed during the frames
				// spent waiting on the download.
				if ( info.m_downloadCaller && isOkToSetTexture )
				{
					info.m_downloadCaller.SetTexture ( loadedTexture );
				}
            }
        }
    }
}
