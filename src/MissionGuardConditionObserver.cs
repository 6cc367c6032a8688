/*
 * Moves the guard mission to its next wave through the Protection_Guard_Rule fetched in Start from
 * the same GameObject when the trigger fires.
 */
using UnityEngine;

public class MissionGuardConditionObserver : AliveConditionObserver
{
    public Protection_Guard_Rule m_guardRule;

    private void Start()
    {
        m_guardRule = GetComponent<Protection_Guard_Rule>();	
    }

    protected override void FireTrigger(BaseCharInfo charInfo)
    {
        m_guardRule.DoNextWave();	
    }
}
