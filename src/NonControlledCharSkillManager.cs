/*
 * Supplies skills for the selected friend character. Its skill info comes from the friend
 * manager's selected-friend system. Skill prefabs are loaded from the friend skill folder, copied
 * with Instantiate, registered by index and parented under the owning character.
 */
using UnityEngine;

public class NonControlledCharSkillManager : ActiveSkillManager
{
    override protected SkillInfoSystem skillInfoSys
    {
        get
        {
            if (m_skillInfoSys == null)
            {
                m_skillInfoSys = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.selectFriend_skillInfoSystem;
            }
            return m_skillInfoSys;
        }
    }

    override protected string MakeSkillPath(int skill_ID)
    {
        // The ID is zero-padded to at least four digits, so ID 12 gives Friend_Skill_0012.
        string path = "Data/Common/Prefabs/Char/Skill/Friend/Friend_Skill_" + string.Format("{0:0000}", skill_ID);

        return path;
    }

    override protected BaseSkill LoadSkill(BaseCharInfo ownerChar, int index, string skillPath)
    {
        BaseSkill output = base.LoadSkill(ownerChar, index, skillPath);
        if (output != null)
            output.transform.parent = ownerChar.transform;
        return output;
    }

    override protected BaseSkill AddSkillObject(int index, GameObject go)
    {
        GameObject go_ = (GameObject)GameObject.Instantiate(go);
        BaseSkill output = go_.GetComponent<BaseSkill>();
        AddSkill(index, output);
        go = null;
        return output;
    }
}
