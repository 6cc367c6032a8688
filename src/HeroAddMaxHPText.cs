   /*
    * Shows the equipment max HP bonus as "+N" from an EquipAddedParam cached at init.
    */
   using UnityEngine;

public class HeroAddMaxHPText : PointText {

    float m_addMaxHP = 0f;
    EquipAddedParam m_addParam = null;

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        m_UI_Text.Text = "+ 0";

        m_addParam = ((PcParameter)charInfo.parameter).equipAdded;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        // Compares against the truncated value, so a bonus moving from 10.2 to 10.8 does not
        // trigger a redraw.
        if( m_addMaxHP != (int)m_addParam.m_MaxHP )
        {
            m_addMaxHP = (int)m_addParam.m_MaxHP;
            m_UI_Text.Text = "+" + ((int)m_addMaxHP).ToString();
        }
    }
}
