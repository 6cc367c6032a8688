/*
 * Shows the equipment defence point bonus as "+N" and redraws only when the bonus changes.
 */
using UnityEngine;

public class HeroAddDefencePointText : PointText {

    float m_addDefencePoint = 0f;
    EquipAddedParam m_addParam = null;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        m_UI_Text.Text = "+ 0";

        // Needs charInfo to be set before this runs. The cached reference sees later changes made
        // to this same EquipAddedParam object.
        m_addParam = ((PcParameter)charInfo.parameter).equipAdded;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        if( m_addDefencePoint != m_addParam.m_defencePoint )
        {
            m_addDefencePoint = m_addParam.m_defencePoint;
            m_UI_Text.Text = "+" + ((int)m_addDefencePoint).ToString();
        }
    }
}
