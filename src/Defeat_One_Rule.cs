/*
 * A single-target rule: CheckValid accepts only the serialized target, and GetTargetHP reports its
 * current HP, or 0 when the target is unset or dead.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Defeat One")]
public class Defeat_One_Rule : BaseRule
{
    [SerializeField]
    private BaseCharInfo m_targetOne;

    public override MissionType missoinType { get { return MissionType.Defeat_One; } }

    public override bool CheckValid(BaseCharInfo attackableChar)
    {
        if (m_targetOne == attackableChar)
            return true;

        return false;
    }

    public float GetTargetHP()
    {
        if (m_targetOne == null || m_targetOne.alive == false)
            return 0f;

        return m_targetOne.parameter.curHP;
    }
}
