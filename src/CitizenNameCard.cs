/*
 * Adds a level label and a portrait to the bubble text name card. ReadyForPicture stores the
 * account type, SNS id, picture URL and user index. It must run before InitializeUI, which chooses
 * how to apply the portrait from that account type. The downloader is picked on first use from the
 * current service's SNS type. Hide switches the renderers of the portrait and level together with
 * the base card.
 */
using UnityEngine;

public class CitizenNameCard : BubbleTextNameCard
{
    [SerializeField]
    private SpriteText m_level;
    [SerializeField]
    private PortraitLoader m_portrait;
    [SerializeField]
    private KakaoImgDownLoader m_kakaoImgDownLoader;
    [SerializeField]
    private FbImgDownLoader m_fbImgDownLoader;

    private ImgDownLoader m_imgDownLoader;
    private string m_picURL;
    private long m_snsID;
    private int m_uIdx;
    private AccountType m_userType;

    /// <summary>
    /// KakaoTalk selects m_kakaoImgDownLoader and any other SNS type selects m_fbImgDownLoader; the
    /// choice is cached and never re-evaluated.
    /// </summary>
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

    public string portraitURL { get { return m_picURL; } }
    public long snsID { get { return m_snsID; } }

    // 플레이어 정보를 받아놓기
    public void ReadyForPicture(Friend data)
    {
        m_userType  = data.m_accountType;
        m_snsID    = data.m_facebookCode;
        m_picURL   = data.m_imageURL;
        m_uIdx     = data.m_uIdx;
    }

    // 다운로드 없이 캐싱된 사진을 이용한다.
    public override void InitializeUI(BaseCharInfo linkChar, string strName)
    {
        base.InitializeUI(linkChar, strName);

        m_level.Text = "Lv. " + linkChar.Level;

        imgDownLoader.m_startName = "CitizenNameCard";   // Friend에서 사용하니까..

        // Account types without a case leave the portrait untouched.
        switch (m_userType)
        {
        case AccountType.Kakao:
            // Friends apply the portrait by SNS id alone.
            imgDownLoader.ApplyPortrait(m_snsID);
            break;
        case AccountType.KakaoNonfriend:
            // Non-friends apply their URL only when one is present and the service is KakaoTalk.
            imgDownLoader.portraitID = m_snsID;

            if (!string.IsNullOrEmpty(m_picURL))    // kakao면 caching을 한다.
            {
                imgDownLoader.guestID = m_uIdx;
                if (SystemManager.Instance.serviceMgr.currentSetting.snsType == SNSType.KakaoTalk)
                {
                    imgDownLoader.ApplyPortrait(m_picURL);
                }
            }
            break;
        case AccountType.Guest:
            // Guests use the negated user index as portrait id, so index 42 gives -42; their URL
            // is applied when present.
            imgDownLoader.portraitID = (-m_uIdx);

            if (!string.IsNullOrEmpty(m_picURL))
            {
                imgDownLoader.guestID = m_uIdx;
                imgDownLoader.ApplyPortrait(m_picURL);
            }
            break;
        }
    }

    public override void Hide(bool value)
    {
        base.Hide(value);

        // m_portrait may be unassigned, but m_level must always be assigned.
        if (m_portrait != null)
        {
            foreach (Renderer each in m_portrait.GetComponentsInChildren<Renderer>())
            {
                each.enabled = (!value);
            }
        }

        foreach (Renderer each in m_level.GetComponentsInChildren<Renderer>())
        {
            each.enabled = (!value);
        }
    }
}
