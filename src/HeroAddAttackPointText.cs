/*
 * Shows the equipment attack point bonus as "+N" and redraws only when the bonus changes.
 */
using UnityEngine;

public class HeroAddAttackPointText : PointText {

    float m_addAttackPoint = 0f;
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

        if( m_addAttackPoint != m_addParam.m_attackPoint )
        {
            m_addAttackPoint = m_addParam.m_attackPoint;
            m_UI_Text.Text = "+" + ((int)m_addAttackPoint).ToString();
        }
    }
}
