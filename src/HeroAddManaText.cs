/*
 * Shows the equipment mana bonus as "+N" and redraws only when the bonus changes.
 */
using UnityEngine;

public class HeroAddManaText : PointText {

    float m_addMana = 0f;
    EquipAddedParam m_addParam = null;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        m_UI_Text.Text = "+ 0";

        // Needs charInfo to be set before this runs. Later updates read this cached object, not a
        // fresh lookup.
        m_addParam = ((PcParameter)charInfo.parameter).equipAdded;
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        if( m_addMana != m_addParam.m_mana )
        {
            m_addMana = m_addParam.m_mana;
            m_UI_Text.Text = "+" + ((int)m_addMana).ToString();
        }
    }
}
