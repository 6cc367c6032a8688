/*
 * Shows the user's caramel count and rewrites the text only when the count changes.
 */
using UnityEngine;

public class HeroCaramelText : PointText {

    UserInfoSystem userInfo;
    /// <summary>
    /// Starts at 0, so a count of 0 leaves the existing text untouched until the count changes.
    /// </summary>
    int m_caramel = 0;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();
        userInfo = SystemManager.Instance.userInfo;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        int currenyCaramel = userInfo.caramel;

        if( m_caramel != currenyCaramel )
        {
            m_caramel = currenyCaramel;
            m_UI_Text.Text = m_caramel.ToString();
        }
    }
}
