/*
 * Shows the hero's base defence point as a whole number and redraws only when the value changes.
 */
using UnityEngine;

public class HeroDefencePointText : PointText {

    float m_defencePoint = 0f;

    protected override void UpdateUI()
    {
        if( null == charInfo )
            return;

        float defencePoint = ((PcParameter)charInfo.parameter).DefencePointBase;

        if( m_defencePoint != defencePoint )
        {
            m_defencePoint = defencePoint;
            // The cast truncates, so 7.6 shows as 7.
            m_UI_Text.Text = ((int)m_defencePoint).ToString();
        }
    }
}
