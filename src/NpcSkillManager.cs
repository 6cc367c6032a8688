/*
 * Skill manager for NPCs that copies each skill prefab, registers the copy's BaseSkill at the
 * given index and parents loaded skills under the owning character.
 */
using UnityEngine;

public class NpcSkillManager : ActiveSkillManager {

    override protected BaseSkill AddSkillObject(int index, GameObject go)
    {
        GameObject go_ = (GameObject)GameObject.Instantiate(go);
        BaseSkill output = go_.GetComponent<BaseSkill>();
        AddSkill(index, output);
        go = null;
        return output;
    }

    protected string MakeMobSkillPath(string assetname)
    {
        string path = "Prefabs/Char/Skill/Mob/" + assetname;

        return path;
    }

    override protected BaseSkill LoadSkill(BaseCharInfo ownerChar, int index, string skillPath)
    {
        // Reparenting happens only when the base load returned a skill, so a failed load yields
        // null without touching the owner.
        BaseSkill output = base.LoadSkill(ownerChar, index, skillPath);
        if (output != null)
            output.transform.parent = ownerChar.transform;
        return output;
    }

    public override BaseSkill LoadSkillObejct(BaseCharInfo ownerChar, int index, GameObject go)
    {
        BaseSkill output = base.LoadSkillObejct(ownerChar, index, go);
        output.transform.parent = ownerChar.transform;
        return output;
    }
}
