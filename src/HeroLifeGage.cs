/*
 * Keeps the HP gauge at current HP over max HP, refreshed at the Fast interval. When the gauge has
 * a text, it also shows "cur / max".
 */
using UnityEngine;

public class HeroLifeGage : Gage {

    protected override void InitializeUI ()
    {
        base.InitializeUI ();

        this.UpdateInterval = StatUpdateInterval.Fast;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        PcParameter pcParam = (PcParameter)charInfo.parameter;

        float calcPercent = pcParam.curHP / pcParam.maxHP;

        // Skipped when the ratio equals the gauge's value, so the text is rewritten only on a
        // change. For example, 30 of 120 HP gives 0.25.
        if (calcPercent != m_Progress.Value) 
        {
            UpdateGageValue( calcPercent );

            if( null != m_Progress.spriteText )
            {
                string strHP = pcParam.curHP.ToString() + " / " + pcParam.maxHP.ToString();
                m_Progress.spriteText.Text = strHP;
            }
        }
    }
}
