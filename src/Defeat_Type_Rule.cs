/*
 * Accepts only NPCs whose type matches the serialized type. The cast yields null for characters
 * that are not NpcInfo, so those are rejected.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Mission/Rule/Defeat Type")]
public class Defeat_Type_Rule : BaseRule
{
    [SerializeField]
    private NPC_TYPE m_defeat_type;

    public override MissionType missoinType { get { return MissionType.Defeat_Type; } }

    public override bool CheckValid(BaseCharInfo attackableChar) 
    {
        NpcInfo npc = attackableChar as NpcInfo;
        if (npc && m_defeat_type == npc.npcType)
            return true;

        return false;
    }
}
