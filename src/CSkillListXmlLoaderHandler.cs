/*
 * Keeps skill records in a table keyed by integer id, filled through AddSkillDataInfo and read
 * through two lookup forms. Adding an id that is already present fails, so the first record for an
 * id wins. Both lookups give null for a missing id; the out form also returns false. ClearAllData
 * empties the table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// --------------------------------------------------------
public class Skill_Info
{
    public string m_icon = null;
    public string m_name = null;
    public Skill_Type m_type;
    public string m_desc = null;
    public Int32 m_levelLimit;
    public string m_detailedDesc = null;
}

/// <summary>
/// Skill info keyed by skill id. Only the table is shown here; the handler that fills it is defined
/// elsewhere.
/// </summary>
public class SkillListXmlLoader : BaseXmlLoader<Mono.Xml.SkillListXmlLoaderHandler>
{
    private Dictionary<int, Skill_Info> m_skillDataDict = new Dictionary<int, Skill_Info>();

    // --------------------------------------------------------
    public bool AddSkillDataInfo(int skill_ID, Skill_Info data)
    {
        if (m_skillDataDict.ContainsKey(skill_ID))
        {
            // Duplicates are reported at Error level, while the missing-id lookups below use only
            // Log.
            DebugUtil.Error("SkillListXmlLoader:AddItem is error! key = " + skill_ID);
            return false;
        }
        else
        {
            m_skillDataDict.Add(skill_ID, data);
            return true;
        }
    }
    // --------------------------------------------------------
    public bool GetSkillDataInfo(int skill_ID, out Skill_Info data)
    {
        if (!m_skillDataDict.ContainsKey(skill_ID))
        {
            DebugUtil.Log("SkillListXmlLoader:GetSkillDataInfo 1 is error! key  = " + skill_ID.ToString());
            data = null;
            return false;
        }

        // The ContainsKey check above ensures TryGetValue succeeds here, so this returns true with
        // the stored record.
        return m_skillDataDict.TryGetValue(skill_ID, out data);
    }
    // --------------------------------------------------------
    public Skill_Info GetSkillDataInfo(int skill_ID)
    {
        if (!m_skillDataDict.ContainsKey(skill_ID))
        {
            DebugUtil.Log("SkillListXmlLoader:GetSkillDataInfo 2 is error! key = " + skill_ID);
            return null;
        }
        // This line is reached only for a present key, so the indexer does not throw.
        return m_skillDataDict[skill_ID];
    }

    // --------------------------------------------------------
    public override void ClearAllData()
    {
        m_skillDataDict.Clear();
    }
}
