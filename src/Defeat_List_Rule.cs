/*
 * A rule for missions aimed at a listed set of characters. CheckValid passes only characters in
 * the serialized list, and AddList grows the list at runtime without allowing duplicates.
 */
using UnityEngine;
using System.Collections.Generic;


public class Defeat_List_Rule : BaseRule
{
    [SerializeField]
    private List<BaseCharInfo> m_defeat_Lists = new List<BaseCharInfo>();

    public override MissionType missoinType { get { return MissionType.Defeat_LIST; } }

    public override bool CheckValid(BaseCharInfo attackableChar)
    {
        return m_defeat_Lists.Contains(attackableChar);
    }

    public float GetTargetHP(int index)
    {
        // Returns -1 for an out-of-range index, a value a caller can tell apart from real HP.
        if (index < 0 || index >= m_defeat_Lists.Count)
            return -1f;

        return m_defeat_Lists[index].parameter.curHP;
    }
    public bool AddList(BaseCharInfo attackableChar)
    {
        if (m_defeat_Lists.Contains(attackableChar))
            return false;

        m_defeat_Lists.Add(attackableChar);
        return true;
    }
}
