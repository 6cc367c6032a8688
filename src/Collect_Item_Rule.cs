/*
 * A collection rule counts collected items toward a serialized requirement, which defaults to 10.
 * Each count refreshes the mission description, and once the count reaches the requirement it asks
 * the scene's rule manager to start the success procedure.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Collection/Collect Item")]
public class Collect_Item_Rule : BaseRule
{
    [SerializeField]
    private int m_requireAmount = 10;

    [SerializeField]
    private int m_curCount;
    public int count { get { return m_curCount; } }
    public int require { get { return m_requireAmount; } }

    public override MissionType missoinType { get { return MissionType.Collect_Item; } }

    private MissionDescriptionController m_descCtrler = null;
    /// <summary>
    /// Lazy lookup cached after the first hit; FindObjectOfType runs again on every access while no
    /// controller exists.
    /// </summary>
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

    public void DoCount()
    {
        m_curCount++;
        descCtrler.UpdateDesc();

        // No state check guards success, so with a requirement of 10 both the 10th and the 11th
        // call reach StartMissionSuccessProc.
        if (m_curCount < m_requireAmount)
            return;

        MissionSceneMain mSceneMain = (MissionSceneMain)SystemManager.Instance.sceneMain;
        mSceneMain.m_RuleMgr.StartMissionSuccessProc();
    }

}
