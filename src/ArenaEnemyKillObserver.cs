/*
 * When a watched character's HP falls to the threshold checked by LifeConditionObserver, reports
 * it to the mission's current rule, which Connect casts to Arena_Rule.
 */
using UnityEngine;

public class ArenaEnemyKillObserver : LifeConditionObserver
{
    private Arena_Rule m_arenaRule;

    protected override void Connect()
    {
        base.Connect();

        m_arenaRule = (Arena_Rule)SystemManager.Instance.missionSceneMain.m_RuleMgr.rule;
    }

    protected override void FireTrigger(BaseCharInfo charInfo)
    {
        m_arenaRule.OnArenaEnemyKilled(charInfo);
    }
}
