/*
 * Shows the hero's base HP as a whole number and redraws only when it changes.
 */
using UnityEngine;

public class HeroHealthText : PointText {

    uint m_HP = 0;

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        float hp = ((PcParameter)charInfo.parameter).HP_Base;

        // Compares after truncation, so 99.7 shows as 99.
        if( m_HP != (uint)hp )
        {
            m_HP = (uint)hp;
            m_UI_Text.Text = m_HP.ToString();
        }
    }
}
