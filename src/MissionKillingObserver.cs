/*
 * Starts the mission success procedure through the scene's rule manager when the trigger fires.
 */
using UnityEngine;

public class MissionKillingObserver : AliveConditionObserver
{
    protected override void FireTrigger(BaseCharInfo charInfo)
    {
        SystemManager.Instance.missionSceneMain.m_RuleMgr.StartMissionSuccessProc();
    }
}
