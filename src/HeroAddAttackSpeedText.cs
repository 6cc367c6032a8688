/*
 * Shows the equipment attack speed bonus as "+N". It is read through charInfo.reactor.itemMgr on
 * each update and redrawn only when it changes.
 */
using UnityEngine;

public class HeroAddAttackSpeedText : PointText {

    float m_addAttackSpeed = 0f;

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

        if( m_addAttackSpeed != charInfo.reactor.itemMgr.equipAdded.m_attackSpeed )
        {
            m_addAttackSpeed = charInfo.reactor.itemMgr.equipAdded.m_attackSpeed;
            // The cast truncates toward zero, so 1.5 shows as "+1".
            m_UI_Text.Text = "+" + ((int)m_addAttackSpeed).ToString();
        }
    }
}
