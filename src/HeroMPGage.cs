/*
 * Keeps the MP gauge at current MP over max MP, refreshed at the Fast interval. When the gauge has
 * a text, it also shows "cur / max".
 */
using UnityEngine;

public class HeroMPGage : Gage {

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

        float calcPercent = pcParam.curMP / pcParam.maxMP;

        // Skipped when the ratio equals the gauge's value, so the text is rewritten only on a
        // change. For example, 45 of 60 MP gives 0.75.
        if (calcPercent != m_Progress.Value)
        {
            UpdateGageValue( calcPercent );
            if( null != m_Progress.spriteText )
            {
                string strMP = pcParam.curMP.ToString() + " / " + pcParam.maxMP.ToString();
                m_Progress.spriteText.Text = strMP;
            }
        }
    }
}
