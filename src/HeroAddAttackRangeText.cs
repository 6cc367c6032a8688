/*
 * Shows the equipment attack range bonus as "+N". It is read through charInfo.reactor.itemMgr on
 * each update and redrawn only when it changes.
 */
using UnityEngine;

public class HeroAddAttackRangeText : PointText {

    float m_addAttackRange = 0f;

    protected override void InitializeUI()
    {
        base.InitializeUI();

        m_UI_Text.Text = "+ 0";

        this.UpdateInterval = StatUpdateInterval.Moderate;
    }

    protected override void UpdateUI()
    {
        if( null == charInfo )
            return;

        if( m_addAttackRange != charInfo.reactor.itemMgr.equipAdded.m_attackRange )
        {
            m_addAttackRange = charInfo.reactor.itemMgr.equipAdded.m_attackRange;
            // The cast truncates toward zero, so 2.9 shows as "+2".
            m_UI_Text.Text = "+" + ((int)m_addAttackRange).ToString();
        }
    }
}
