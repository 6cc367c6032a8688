/*
 * Shows the hero's attack range as a truncated whole number and redraws only when the value
 * changes.
 */
using UnityEngine;

public class HeroAttackRangeText : PointText {

    float m_attackRange = 0f;

    protected override void UpdateUI()
    {
        if( null == charInfo )
            return;

        if( m_attackRange != charInfo.parameter.attackRange )
        {
            m_attackRange = charInfo.parameter.attackRange;
            m_UI_Text.Text = ((int)m_attackRange).ToString();
        }
    }
}
