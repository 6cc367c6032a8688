/*
 * Shows the hero's base max HP as a truncated whole number, refreshed at the Moderate interval,
 * and redraws only when it changes.
 */
using UnityEngine;

public class HeroMaxHPText : PointText {

    uint m_maxHP = 0;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if (null == charInfo)
            return;

        if (m_maxHP != (uint)charInfo.parameter.maxHP_Base)
        {
            m_maxHP = (uint)charInfo.parameter.maxHP_Base;
            m_UI_Text.Text = m_maxHP.ToString();
        }
    }
}
