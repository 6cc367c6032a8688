/*
 * Active skill manager for NPCs. Each skill prefab is copied with Instantiate and its BaseSkill is
 * registered by index. Every loaded skill object is reparented under its owning character's
 * transform.
 */
using UnityEngine;

public class NpcActiveSkillManager : ActiveSkillManager {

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
        // Mob skill paths are the asset name appended to the mob skill prefab folder, with no
        // padding or extension.
        string path = "Prefabs/Char/Skill/Mob/" + assetname;

        return path;
    }

    override protected BaseSkill LoadSkill(BaseCharInfo ownerChar, int index, string skillPath)
    {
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
