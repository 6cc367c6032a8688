/*
 * Shows the hero's base attack point as a whole number and redraws only when the value changes.
 */
using UnityEngine;

public class HeroAttackPointText : PointText {

    float m_attackPoint = 0f;

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        float attackPoint = ((PcParameter)charInfo.parameter).AttackPointBase;

        if( m_attackPoint != attackPoint )
        {
            m_attackPoint = attackPoint;            
            // The cast truncates, so 12.8 shows as 12.
            m_UI_Text.Text = ((int)m_attackPoint).ToString();
        }
    }
}
