/*
 * Shows the hero's attack speed as a truncated whole number and redraws only when the value
 * changes.
 */
using UnityEngine;

public class HeroAttackSpeedText : PointText {

    float m_attackSpeed = 0f;

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        if( m_attackSpeed != charInfo.parameter.attackSpeed )
        {
            m_attackSpeed = charInfo.parameter.attackSpeed;
            m_UI_Text.Text = ((int)m_attackSpeed).ToString();
        }
    }
}
