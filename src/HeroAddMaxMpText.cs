/*
 * Shows the equipment max MP bonus as "+N" from an EquipAddedParam cached at init.
 */
using UnityEngine;

public class HeroAddMaxMpText : PointText {

    float m_addMaxMP = 0f;
    EquipAddedParam m_addParam = null;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        m_UI_Text.Text = "+ 0";

        m_addParam = ((PcParameter)charInfo.parameter).equipAdded;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        // Compares against the truncated value, so a bonus moving from 5.1 to 5.9 does not trigger
        // a redraw.
        if( m_addMaxMP != (int)m_addParam.m_MaxMP )
        {
            m_addMaxMP = (int)m_addParam.m_MaxMP;
            m_UI_Text.Text = "+" + ((int)m_addMaxMP).ToString();
        }
    }
}
