/*
 * A rescue rule tracks two counters: successful rescues toward a required amount and disabled
 * rescues toward a limit. Connect resets the rescue count and sets the state to Running, and both
 * counters advance only while Running. Reaching the requirement starts the rule manager's success
 * procedure. Reaching the limit, or the timer callback, moves the state to Fail and shows the fail
 * panel.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Collection/Rescue")]
public class Collect_Rescue_Rule : BaseRule
{
    [SerializeField]
    private int m_requireRescueAmount = 10;
    public int requireRescueAmount { get { return m_requireRescueAmount; } }

    [SerializeField]
    private int m_limitDisableRescueCount = 3;


    [SerializeField]
    private int m_curRescueCount = 0;
    public int rescueCount { get { return m_curRescueCount; } }

    [SerializeField]
    private int m_curDisableRescueCount = 0;


    public override MissionType missoinType { get { return MissionType.Rescue; } }

    private MissionDescriptionController m_descCtrler = null;
    private MissionDescriptionController descCtrler
    {
        get
        {
            if (m_descCtrler == null)
            {
                m_descCtrler = FindObjectOfType(typeof(MissionDescriptionController)) as MissionDescriptionController;
            }

            return m_descCtrler;
        }
    }

    protected override void Connect()
    {
        base.Connect();

        // Only the rescue count is reset; the disabled count keeps its serialized value.
        m_curRescueCount = 0;
        missionState = MissionState.Running;
    }
    
    public void IncRescueCount()
    {
        if (missionState != MissionState.Running)
            return;

        m_curRescueCount++;
        descCtrler.UpdateDesc();

        // Success leaves the state at Running, so every rescue past the requirement calls
        // StartMissionSuccessProc again.
        if (m_curRescueCount < m_requireRescueAmount)
            return;

        MissionSceneMain mSceneMain = (MissionSceneMain)SystemManager.Instance.sceneMain;
        mSceneMain.m_RuleMgr.StartMissionSuccessProc();
    }

    public void IncDisableRescue()
    {
        if (missionState != MissionState.Running)
            return;

        m_curDisableRescueCount++;

        // With the default limit of 3, the third disabled rescue fails the mission.
        if (m_curDisableRescueCount < m_limitDisableRescueCount)
            return;

        OnMissionFailed();
    }



    /// <summary>
    /// The argument is ignored; the signature only has to match the timer's callback shape.
    /// </summary>
    public void MissionFailedByTimer(object boxingObj)
    {
        OnMissionFailed();
    }

    void OnMissionFailed()
    {
        // Setting Fail below makes this one-shot, because any later call returns here.
        if (missionState != MissionState.Running)
            return;

        missionState = MissionState.Fail;

        MissionFailController.ShowFailPanel(false);
    }
}
