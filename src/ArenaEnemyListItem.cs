/*
 * One row of the arena enemy list. SetupData copies an enemy's uIdx, name and level into the row,
 * stores a callback and wires the add-friend button to pass this row to it. A portrait is fetched
 * only when an image URL exists. On KakaoTalk it is downloaded by URL under the negated uIdx;
 * otherwise it is loaded by uIdx, and only if the SNS manager lists that uIdx as a friend.
 */
using System;
using UnityEngine;

public class ArenaEnemyListItem : MonoBehaviour
{
    public delegate void AddFriendCB(ArenaEnemyListItem caller);

    [SerializeField]
    PortraitLoader m_portrait;

    [SerializeField]
    KakaoImgDownLoader m_kakaoImgDownLoader;

    [SerializeField]
    FbImgDownLoader m_fbImgDownLoader;

    ImgDownLoader m_imgDownLoader;

    ImgDownLoader imgDownLoader
    {
        get
        {
            if(m_imgDownLoader == null)
            {
                if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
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

    [SerializeField]
    SpriteText m_name;

    [SerializeField]
    SpriteText m_level;

    [SerializeField]
    UIButton m_addFriendBtn;

    string m_username;
    int m_uIdx;

    AddFriendCB m_addFriendCB;

    public int uIdx
    {
        get
        {
            return m_uIdx;
        }
    }

    public string username
    {
        get
        {
            return m_username;
        }
    }

    public void SetupData(ArenaEnemyPcInfo info, AddFriendCB callback)
    {
        m_uIdx = info.m_uIdx;
        m_username = info.m_name;
        m_name.Text = m_username;
        m_level.Text = "Lv. " + info.m_level;

        m_addFriendCB = callback;

        // The button invokes its method by name, so OnAddFriendBtn must keep exactly that name
        // even though it is private.
        m_addFriendBtn.scriptWithMethodToInvoke = this;
        m_addFriendBtn.methodToInvoke = "OnAddFriendBtn";

        string url = info.m_imageURL;
        if(!String.IsNullOrEmpty(url))
        {
            if(SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
            {
                imgDownLoader.portraitID = -info.m_uIdx;
                imgDownLoader.ApplyPortrait(url);
            }
            else
            {
                // Outside KakaoTalk the URL itself is not used, and non-friends keep whatever
                // portrait the row already shows.
                if(SystemManager.Instance.socialNetworkSystem.snsManager.ContainFriends(info.m_uIdx))
                {
                    // The long overload loads the portrait by uIdx rather than by URL.
                    imgDownLoader.ApplyPortrait((long)info.m_uIdx);
                }
            }
        }
    }

    /// <summary>
    /// The stored callback is invoked without a null check, so SetupData must run before the button
    /// can be pressed.
    /// </summary>
    void OnAddFriendBtn()
    {
        m_addFriendCB(this);
    }

}
