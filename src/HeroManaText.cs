/*
 * Shows the hero's base MP as a whole number and redraws only when it changes.
 */
using UnityEngine;

public class HeroManaText : PointText {

    uint m_Mana = 0;

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        float mana = ((PcParameter)charInfo.parameter).MP_Base;

        // Compares after truncation, so 40.9 shows as 40.
        if( m_Mana != (uint)mana )
        {
            m_Mana = (uint)mana;
            m_UI_Text.Text = m_Mana.ToString();
        }
    }
}
