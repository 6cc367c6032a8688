/*
 * Shows the user's arena key count, prefixed with "x", and rewrites the text only when the value
 * read from the user info system changes.
 */
using UnityEngine;

public class ArenaKeyText : PointText {

    UserInfoSystem userInfo;
    /// <summary>
    /// Starts at -1, so the first update writes the text even when the count is 0.
    /// </summary>
    int m_key = -1;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();
        userInfo = SystemManager.Instance.userInfo;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

	protected override void UpdateUI () 
    {
        int arenaKey = userInfo.arenaKey;

        if( arenaKey != m_key )
        {
            m_key = arenaKey;
            m_UI_Text.Text = "x" + m_key.ToString();
        }
	}
}
