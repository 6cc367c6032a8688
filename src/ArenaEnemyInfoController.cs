/*
 * Shows a fighting enemy player's name, level, portrait and HP/MP gauges on a panel. ShowEnemyInfo
 * attaches an ArenaEnemyInfoObserver to this GameObject and registers it with the enemy, so that
 * enemy's combat notifications call SwitchTo again. SwitchTo reloads the portrait and brings the
 * panel in only when the enemy differs from the current one, but it always refreshes the text and
 * gauges. The portrait downloader is chosen lazily from the current SNS setting, and HideEnemyInfo
 * dismisses the panel.
 */
using System;
using UnityEngine;

public class ArenaEnemyInfoController : MonoBehaviour
{
    const float c_infoUpdateInterval = 0.05f;

    [SerializeField]
    SpriteText m_name;
    [SerializeField]
    SpriteText m_level;
    [SerializeField]
    UIProgressBar m_hpGauge;
    [SerializeField]
    UIProgressBar m_mpGauge;
    [SerializeField]
    PortraitLoader m_portrait;

    [SerializeField]
    KakaoImgDownLoader m_kakaoImgDownLoader;

    [SerializeField]
    FbImgDownLoader m_fbImgDownLoader;

    ImgDownLoader m_imgDownLoader;

    [SerializeField]
    UIPanel m_panel;

    EnemyPCInfo m_curEnemy;

    /// <summary>
    /// Resolved on first access and then cached, so a later change of the SNS setting does not
    /// switch downloaders. KakaoTalk picks the Kakao loader; any other SNS type picks the Facebook
    /// one.
    /// </summary>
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

    void Awake()
    {
    }
    
    public void ShowEnemyInfo(EnemyPCInfo enemy)
    {
        // Each call adds another observer component to this GameObject, and each observer destroys
        // itself once it is successfully unregistered.
        ArenaEnemyInfoObserver observer = gameObject.AddComponent<ArenaEnemyInfoObserver>();
        observer.infoPanel = this;
        observer.enemyPCInfo = enemy;
        enemy.addObserver(observer);
        SwitchTo(enemy);
    }

    public void SwitchTo(EnemyPCInfo enemy)
    {
        if(enemy != m_curEnemy)
        {
            m_curEnemy = enemy;

            string url = enemy.pictureURL;
            // An empty or null picture URL falls back to the default picture instead of
            // downloading.
            if(String.IsNullOrEmpty(url))
            {
                m_portrait.SetDefaultPicture();
            }
            else
            {
                // The portrait ID is the negated enemy uIdx; for example, uIdx 42 gives -42.
                imgDownLoader.portraitID = -enemy.uIdx;
                imgDownLoader.ApplyPortrait(enemy.pictureURL);
            }

            m_panel.BringIn();
        }

        m_name.Text = m_curEnemy.charName;
        m_level.Text = "Lv. " + m_curEnemy.Level;

        UpdateInfo(m_curEnemy);
    }

    void UpdateInfo(EnemyPCInfo enemy)
    {
        BaseActorParameter param = enemy.parameter;
        // Each gauge value is the current amount divided by the maximum.
        m_hpGauge.Value = param.curHP / param.maxHP;
        m_mpGauge.Value = param.curMP / param.maxMP;
    }

    public void HideEnemyInfo()
    {
        CancelInvoke("UpdateInfo");
        m_panel.Dismiss();
    }
}
