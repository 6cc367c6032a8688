/*
 * An elimination rule that only sets its mission type; all other behavior comes from BaseRule.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Defeat Elimination")]
public class Defeat_Elimination_Rule : BaseRule
{
    public override MissionType missoinType { get { return MissionType.Elimination; } }
}
