/*
 * Shows the hero's base max MP as a truncated whole number, refreshed at the Moderate interval,
 * and redraws only when it changes.
 */
using UnityEngine;

public class HeroMaxMpText : PointText {

    uint m_maxMP = 0;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if (null == charInfo)
            return;

        if( m_maxMP != (uint)charInfo.parameter.maxMP_Base )
        {
            m_maxMP = (uint)charInfo.parameter.maxMP_Base;
            m_UI_Text.Text = m_maxMP.ToString();
        }
    }
}
