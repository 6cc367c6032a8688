/*
 * Shows the user's arena points, prefixed with "x", and rewrites the text only when the value read
 * from the user info system changes.
 */
using UnityEngine;

public class ArenaPointText : PointText {

    UserInfoSystem userInfo;
    /// <summary>
    /// Starts at -1, so the first update writes the text even when the points are 0.
    /// </summary>
    int m_point = -1;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();
        userInfo = SystemManager.Instance.userInfo;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

	protected override void UpdateUI () 
    {
        int arenaPoint = userInfo.arenaPoint;

        if( arenaPoint != m_point )
        {
            m_point = arenaPoint;
            m_UI_Text.Text = "x" + m_point.ToString();
        }
	}
}
