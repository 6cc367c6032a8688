/*
 * An exploration rule that activates its serialized arrival trigger in Connect, which Start calls,
 * so the end trigger is enabled only once the rule connects.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Exploration/Search Region")]
public class Search_Region_Rule : BaseRule
{
    [SerializeField]
    private MissionArriveTrigger m_EndTrigger;

    public override MissionType missoinType { get { return MissionType.Search_Region; } }

    protected override void Connect()
    {
        base.Connect();

        m_EndTrigger.gameObject.SetActive(true);
    }
}
