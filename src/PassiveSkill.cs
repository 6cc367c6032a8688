/*
 * Keeps a character's passive skills as a map from skill code to level and turns those levels into
 * stat rates. The map is rebuilt from the player's own skill info or from a friend profile, or it
 * grows one entry at a time. Every rate query reads that same dictionary. Rates come from the
 * shared skill parameter list, looked up with the skill code as an integer key.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveSkill
{
    public int m_level;
    public PassivSkillCodeIndex m_code = PassivSkillCodeIndex.Max;

    public PassiveSkill(PassivSkillCodeIndex code, int level)
    {
        m_code = code;
        m_level = level;
    }
}

public class PassiveSkillManager
{
    /// <summary>
    /// Resolved lazily from the player's character info on first access through skillInfoSys,
    /// unless a subclass sets it first.
    /// </summary>
    protected SkillInfoSystem m_skillInfoSys;
    private SkillParamXmlLoader m_SkillParamList;
    private SkillParamXmlLoader skillParamList
    {
        get
        {
            if (m_SkillParamList == null)
            {
                m_SkillParamList = SystemManager.Instance.SkillParamList;
            }
            return m_SkillParamList;
        }
    }

    protected Dictionary<PassivSkillCodeIndex, PassiveSkill> m_skills = new Dictionary<PassivSkillCodeIndex, PassiveSkill>();

    protected SkillInfoSystem skillInfoSys
    {
        get
        {
            if (m_skillInfoSys == null)
            {
                m_skillInfoSys = SystemManager.Instance.userInfo.charInfoSystem.skillInfoSystem;
            }
            return m_skillInfoSys;
        }
    }
    
    public void Initialize()
    {
        m_skills.Clear();       

        int passiveSkillCount = skillInfoSys.GetPassiveSkillCount();
        PassiveSkill passive = null;
        RecvSkillInfoData skillInfo;
        for (int i = 0; i < passiveSkillCount; i++)
        {
            skillInfo = skillInfoSys.GetPassiveSkillInfo(i);
            // A code seen twice does not throw on Add; the later entry's level overwrites the
            // earlier one.
            if (m_skills.ContainsKey((PassivSkillCodeIndex)skillInfo.code) == true)
            {
                // 서버는완드, 외형은 스태프 장착 상태로 내려주는 오퍼레이션 오류 방어 코드.

                m_skills[(PassivSkillCodeIndex)skillInfo.code].m_level = skillInfo.level;
                continue;
            }

            passive = new PassiveSkill((PassivSkillCodeIndex)skillInfo.code, skillInfo.level);
            m_skills.Add((PassivSkillCodeIndex)skillInfo.code, passive);
        }
    }

    public void InitFromFriendProfileSkill(FriendProfileSkill[] skills)
    {
        m_skills.Clear();

        SkillListXmlLoader skillList = SystemManager.Instance.SkillList;
        for (int i = 0, size = skills.Length; i < size; i++)
        {
            FriendProfileSkill skill = skills[i];
            Skill_Info skillInfo = skillList.GetSkillDataInfo(skills[i].code);
            // Only passive entries are kept, and indexer assignment means a repeated code keeps
            // the last level.
            if (skillInfo.m_type == Skill_Type.Passive)
            {
                PassiveSkill passive = new PassiveSkill((PassivSkillCodeIndex)skill.code, skill.level);
                m_skills[(PassivSkillCodeIndex)skill.code] = passive;
            }
        }
    }

    public bool InsertSkill(RecvSkillInfoData skill)
    {
        if (skill.sType != Skill_Type.Passive)
        {
            // 액티브 스킬 sync는 여기서 하지 않는다.
            return false;
        }

        // An existing code is not updated here: the call logs and returns false, leaving the
        // stored level as it was.
        if (m_skills.ContainsKey((PassivSkillCodeIndex)skill.code))
        {
            DebugUtil.Log("InsertSkill already exist! code = " + skill.code);
            return false;
        }

        PassiveSkill passive = new PassiveSkill((PassivSkillCodeIndex)skill.code, skill.level);        // 레벨이 1 감소 되었던 이슈가 있었는데, 정상적으로 처리함.(2014.07.03)
        m_skills.Add((PassivSkillCodeIndex)skill.code, passive);
        return true;
    }

    public void GetPassiveRate(float[] rateArray)
    {
        // The caller's array needs at least six slots, filled in the order attack, defence, HP,
        // MP, critical damage, critical rate.
        rateArray[0] = GetRatePerLevel(PassivSkillCodeIndex.AttackPoint_Up);
        rateArray[1] = GetRatePerLevel(PassivSkillCodeIndex.DefencePoint_Up);
        rateArray[2] = GetRatePerLevel(PassivSkillCodeIndex.HP_UP);
        rateArray[3] = GetRatePerLevel(PassivSkillCodeIndex.MP_UP);
        rateArray[4] = GetRatePerLevel(PassivSkillCodeIndex.CriticalDamge_Up);
        rateArray[5] = GetRatePerLevel(PassivSkillCodeIndex.CriticalRate_Up);
    }

    public float GetRatePerLevel(PassivSkillCodeIndex codeIndex)
    {
        // A skill the character lacks is evaluated at level 0 rather than skipped, so the
        // parameter curve decides what level 0 yields.
        int level = 0;
        if( m_skills.ContainsKey(codeIndex))
        {
            level = m_skills[codeIndex].m_level;
        }

        ISkillParamData paramData = skillParamList.GetSkillParamData((int)codeIndex);
        // With no parameter entry for the code, the rate is 0.
        if( paramData == null)
        {
            return 0.0f;
        }

        return paramData.GetCalcValue(level);
    }
}
