/*
 * In-game arena HUD panel that forwards values to its child views. Remaining seconds go to
 * ArenaCountdownView, the score is shown as plain text, and buff icons and pause toggles go to a
 * BuffIconList. BuffIconTest is a coroutine that builds three sample buff icons and shows them on
 * a fixed schedule, re-showing each of them later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaInfoPanelController : BasePanelController
{
    [SerializeField]
    ArenaCountdownView m_timeLeft;
    [SerializeField]
    UIStateToggleBtn m_score;

    [SerializeField]
    BuffIconList m_buffIconList;

    [SerializeField]
    PortraitLoader m_friendPortrait;

    protected override void OnInitPanelCtrl()
    {
        base.OnInitPanelCtrl();
    }

    public void ShowTimeLeft(int seconds)
    {
        // The countdown view ignores a value equal to the last one, so calling this with the same
        // number every frame changes nothing.
        m_timeLeft.ShowTimeLeft(seconds);
    }

    public void ShowScore(int score)
    {
        // The score is shown as a bare integer with no formatting.
        m_score.Text = score.ToString();
    }

    public void ShowBuffIcon(BuffIconInfo iconInfo)
    {
        m_buffIconList.ShowBuffIcon(iconInfo, true);
    }

    void OnSummonFriend()
    {
        DebugUtil.Log("OnSummonFriend");
    }

    /// <summary>
    /// Icons appear 4, 8, 12, 15, 17 and 18 seconds after the coroutine starts. The later showings
    /// of icons 2, 1 and 3 reuse the same info objects with the same IDs.
    /// </summary>
    IEnumerator BuffIconTest()
    {
        BuffIconInfo info1 = new BuffIconInfo();
        info1.ID = 1;
        info1.path = "Data/Common/Textures/UI/Icon/Skill/big/new/active_001";
        info1.showTime = 10f;
        info1.alertTime = 5f;
        info1.injuryTime = 2f;

        BuffIconInfo info2 = new BuffIconInfo();
        info2.ID = 2;
        info2.path = "Data/Common/Textures/UI/Icon/Skill/big/new/active_002";
        info2.showTime = 12.5f;
        info2.alertTime = 5f;
        info2.injuryTime = 2f;

        BuffIconInfo info3 = new BuffIconInfo();
        info3.ID = 3;
        info3.path = "Data/Common/Textures/UI/Icon/Skill/big/new/active_003";
        info3.showTime = 7f;
        info3.alertTime = 3.5f;
        info3.injuryTime = 1f;

        yield return new WaitForSeconds(4f);
        ShowBuffIcon(info1);       

        yield return new WaitForSeconds(4f);
        ShowBuffIcon(info2);

        yield return new WaitForSeconds(4f);
        ShowBuffIcon(info3);

        yield return new WaitForSeconds(3f);
        ShowBuffIcon(info2);

        yield return new WaitForSeconds(2f);
        ShowBuffIcon(info1);

        yield return new WaitForSeconds(1f);
        ShowBuffIcon(info3);
    }

    public void GamePause()
    {
        // Passes the pause toggle on to the buff icon list.
        m_buffIconList.GamePause();
    }
}
