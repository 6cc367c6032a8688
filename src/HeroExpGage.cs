/*
 * Fills a gauge with the hero's progress through the current level's experience range.
 */
using UnityEngine;

public class HeroExpGage : Gage {

    protected override void InitializeUI ()
    {
        base.InitializeUI ();
        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI ()
    {
        if( null == charInfo )
            return;

        PcParameter pcParam = (PcParameter)charInfo.parameter;

        // For example, minXP 100, maxXP 300 and exp 150 give 50 / 200 = 0.25.
        float expPercent = (float)( pcParam.exp - pcParam.minXP ) / (float)( pcParam.maxXP - pcParam.minXP );
        UpdateGageValue( expPercent );
    }
}
