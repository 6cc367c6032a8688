/*
 * Shows the user's leaf count and rewrites the text only when the count changes.
 */
using UnityEngine;

public class HeroLeafText : PointText {

    /// <summary>
    /// Starts at -1, so the first update writes the text even when the count is 0.
    /// </summary>
    int m_leaf = -1;

    UserInfoSystem userInfo;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();
        userInfo = SystemManager.Instance.userInfo;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        int leaf = userInfo.leaf;
        if (m_leaf != leaf)
        {
            m_leaf = leaf;
            m_UI_Text.Text = m_leaf.ToString();
        }
    }
}
