/*
 * Manages the active skills of one character: it loads each skill prefab, binds it to the owner,
 * and stores it by slot index in a melee or a ranged table. Initialize clears the tables and fills
 * them from the server's skill list. When that list is empty in the scene named "Scene01", it uses
 * the character's preset skill data instead. Each skill's level is then applied. RunSkill checks
 * control state, finds the skill and makes sure it is not already running. For players it also
 * deducts MP before it starts the skill and returns its cooldown. GetRandomSkill picks a skill for
 * combat logic, drawing from key arrays that are cached on first use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SkillAniEvent_ActionType = PublicDefine.AniEvent.SkillAniEvent_ActionType;

public class ActiveSkillManager
{
    /// <summary>
    /// Owner character, assigned by Initialize after the skill tables are cleared.
    /// </summary>
    protected BaseCharInfo m_baseChar = null;
    protected SkillInfoSystem m_skillInfoSys = null;
    /// <summary>
    /// Both tables are keyed by slot index. Dictionary.Add throws on a duplicate key, so a slot
    /// index can occur only once in each table.
    /// </summary>
    protected Dictionary<int, BaseSkill> m_MeleeSkills = new Dictionary<int, BaseSkill>();
    protected Dictionary<int, BaseSkill> m_RangedSkills = new Dictionary<int, BaseSkill>();

    /// <summary>
    /// Snapshots of the table keys that GetRandomSkill draws from. They are built on first read and
    /// then kept as they are; ClearSkill does not reset them.
    /// </summary>
    int [] m_MeleeKeys = null;
    int [] m_RangedKeys = null;

    public BaseCharInfo baseChar
    {
        get
        {
            return m_baseChar;
        }
    }

    public int totalSkillCount
    {
        get
        {
            return m_MeleeSkills.Count + m_RangedSkills.Count;
        }
    }

    public int meleeSkillCount
    {
        get
        {
            return m_MeleeSkills.Count;
        }
    }

    public int rangedSkillCount
    {
        get
        {
            return m_RangedSkills.Count;
        }
    }

    protected virtual SkillInfoSystem skillInfoSys
    {
        get
        {
            return m_skillInfoSys;
        }
    }

    /// <summary>
    /// Copies the melee keys into an array, in the dictionary's enumeration order, the first time
    /// it is read. Later calls return that same array even if the table has changed since.
    /// </summary>
    int [] MeleesKeys
    {
        get
        {
            if(m_MeleeKeys == null)
            {
                m_MeleeKeys = new int[m_MeleeSkills.Count];
                Dictionary<int, BaseSkill>.Enumerator iter = m_MeleeSkills.GetEnumerator();
                int count = 0;
                while(iter.MoveNext())
                {
                    m_MeleeKeys[count] = iter.Current.Key;
                    count++;
                }
            }

            return m_MeleeKeys;
        }
    }

    int [] RangedKeys
    {
        get
        {
            if(m_RangedKeys == null)
            {
                m_RangedKeys = new int[m_RangedSkills.Count];
                Dictionary<int, BaseSkill>.Enumerator iter = m_RangedSkills.GetEnumerator();
                int count = 0;
                while(iter.MoveNext())
                {
                    m_RangedKeys[count] = iter.Current.Key;
                    count++;
                }
            }

            return m_RangedKeys;
        }
    }

    /// <summary>
    /// Slot i of the chosen source becomes skill index i. A skill that fails to load leaves its
    /// slot empty, so indices can have gaps.
    /// </summary>
    public void Initialize(BaseCharInfo ownerChar)
    {
        ClearSkill();
        m_baseChar = ownerChar;

        int skillInfoCount = skillInfoSys.GetActiveSkillCount();
        BaseSkill baseSkill = null;
        // With no server skill data and the scene named "Scene01", skills come from the owner's
        // preSkillData. In every other case the server list is used, even if it is empty.
        if (skillInfoCount == 0 && Application.loadedLevelName == "Scene01")
        {
            for (int i = 0; i < ownerChar.preSkillData.Length; ++i)
            {
                baseSkill = LoadSkill(ownerChar, i, MakeSkillPath(ownerChar.preSkillData[i].m_skill_ID));
                // LoadSkill returns null when the prefab fails to load, so that slot is skipped.
                if (baseSkill == null)
                    continue;
                baseSkill.level = ownerChar.preSkillData[i].m_skill_lv;                
            }
        }
        else
        {
            for(int i=0; i<skillInfoCount; ++i)
            {
                RecvSkillInfoData skillInfoData = skillInfoSys.GetActiveSkillInfo(i);
                baseSkill = LoadSkill(ownerChar, i, MakeSkillPath(skillInfoData.code));
                if (baseSkill == null)
                    continue;

                // 서버에서 받은 Skill 레벨 적용
                baseSkill.level = skillInfoData.level;
            }
        }
    }

    /// <summary>
    /// The base class returns an empty path, so a derived manager has to override this for loads by
    /// code to find a prefab.
    /// </summary>
    protected virtual string MakeSkillPath(int skill_ID)
    {
        return string.Empty;
    }

    /// <summary>
    /// The code divided by 1000 must equal the job's enum value. For example, with a job value of
    /// 2, code 2005 gives 2 and passes, while 3005 gives 3 and logs an error. PC_JOB.NONE skips the
    /// check, and a mismatch is only logged, never rejected.
    /// </summary>
    public void checkValidSkillCode(PC_JOB job, int code)
    {
        if(job == PC_JOB.NONE)
        {
            return;
        }

        int kind = (int)job;
        if(kind == (code/1000))
        {
            // skill is valid
            return;         
        }
        // skill is invalid!!!
        string errormsg = "skill is invalid! " + "job(" + job.ToString() + "), " + "skill(" + code + ")";
        DebugUtil.Error(errormsg);
    }

    /// <summary>
    /// The code is checked against the owner's job only in debug builds. In every build it is then
    /// turned into a path and loaded through the string overload.
    /// </summary>
    public BaseSkill LoadSkill(BaseCharInfo ownerChar, int index, int skillCode)
    {
        if(Debug.isDebugBuild == true)
        {
            checkValidSkillCode(ownerChar.Job, skillCode);
        }

        return LoadSkill(ownerChar, index, MakeSkillPath(skillCode));
    }

    /// <summary>
    /// Loads the prefab through FileSystemUtil and returns null, with an error log, when the load
    /// does not produce a GameObject. Otherwise AddSkillObject creates the skill, and the skill is
    /// connected to the owner and renamed.
    /// </summary>
    protected virtual BaseSkill LoadSkill(BaseCharInfo ownerChar, int index, string skillPath)
    {
        BundleLoadSystem bundlemgr = SystemManager.Instance.bundleLoadSystem;

        GameObject skillOb = null;
        string path = skillPath;
		skillOb = FileSystemUtil.Load(path) as GameObject;

        if(skillOb == null)
        {
            DebugUtil.Error("ActiveSkillManager:LoadSkill error path = " + path);
            return null;
        }

        // In bundle package mode, the material's shader is replaced with the one Shader.Find
        // returns for the same shader name.
        if(bundlemgr.packageMode == true && skillOb.renderer && skillOb.renderer.material)
        {
            skillOb.renderer.material.shader = Shader.Find(skillOb.renderer.material.shader.name);
        }

        BaseSkill baseSkill = AddSkillObject(index, skillOb);
        baseSkill.Connect(ownerChar);

        // With an owner named Hero at index 1, a skill named Slash becomes "Hero's NO.1 Slash".
        baseSkill.name = ownerChar.name + "'s NO." + index.ToString() + " " + baseSkill.name;

        skillOb = null; // 레퍼런스 카운트를 관리하는것이 아니므로 지역변수를 해제해준다.

        return baseSkill;
    }

    /// <summary>
    /// Same binding and naming as the path-based LoadSkill, but for a GameObject that is already
    /// available, so there is no load or shader step.
    /// </summary>
    public virtual BaseSkill LoadSkillObejct(BaseCharInfo ownerChar, int index, GameObject go)
    {
        BaseSkill baseSkill = AddSkillObject(index, go);
        baseSkill.Connect(ownerChar);

        baseSkill.name = ownerChar.name + "'s NO." + index.ToString() + " " + baseSkill.name;

        go = null; // 레퍼런스 카운트를 관리하는것이 아니므로 지역변수를 해제해준다.

        return baseSkill;
    }

    /// <summary>
    /// The base returns null. LoadSkill and LoadSkillObejct call Connect on the result, so a
    /// derived manager supplies the actual skill creation here.
    /// </summary>
    protected virtual BaseSkill AddSkillObject(int index, GameObject go)
    {
        return null;
    }

    /// <summary>
    /// Any range type other than Melee goes into the ranged table.
    /// </summary>
    protected virtual void AddSkill(int index, BaseSkill skill)
    {
        if(skill.rangeType == SkillRangeType.Melee)
        {
            m_MeleeSkills.Add(index, skill);
        }
        else
        {
            m_RangedSkills.Add(index, skill);
        }
    }

    /// <summary>
    /// Removes by the skill's own index property, so that value must match the key the skill was
    /// added under.
    /// </summary>
    protected virtual void RemoveSkill(BaseSkill skill)
    {
        if(skill.rangeType == SkillRangeType.Melee)
        {
            m_MeleeSkills.Remove(skill.index);
        }
        else
        {
            m_RangedSkills.Remove(skill.index);
        }
    }

    public virtual void ClearSkill()
    {
        m_MeleeSkills.Clear();
        m_RangedSkills.Clear();
    }

    /// <summary>
    /// Returns 0 whenever the skill does not start: control is disabled, the index is unknown, or
    /// the skill is already running.
    /// </summary>
    public float RunSkill(int index)
    {
        if(SystemManager.Instance.PcControlEnable == false)
        {
            return 0.0f;
        }

        BaseSkill locSkill = FindSkill(index);

        if(locSkill == null)
        {
            DebugUtil.Warning("RunSkill: Can't find id = " + index);
            return 0.0f;
        }

        if(locSkill.running == true)
        {
            DebugUtil.Log("Skill running");
            return 0.0f;
        }

        // Editor에서 대시 테스트 라인.
        if (Application.isEditor == true && SystemManager.Instance.dashTestMode == true)
        {
        }
        else if (locSkill.ownerChar.IsPlayer())
        {
            // Reached only for player-owned skills outside the editor dash test mode. MP is
            // deducted before the skill runs, and a failed deduction aborts with 0.
            int oldMP = locSkill.GetMP_Consumption();

            if (locSkill.ownerChar.DecreaseMP(oldMP) == false)
            {
                return 0.0f;
            }
        }

        // On success, the value returned is the cooldown from BaseSkill.RunSkill.
        return locSkill.RunSkill();
    }

    /// <summary>
    /// Current MP equal to the cost counts as enough. An unknown index logs a warning and returns
    /// false.
    /// </summary>
    public bool IsEnoughMPForSkill(int index)
    {
        BaseSkill locSkill = FindSkill(index);

        if (locSkill == null)
        {
            DebugUtil.Warning("IsEnoughMPForSkill: Can't find id = " + index);
            return false;
        }

        int mp = locSkill.GetMP_Consumption();

        if (locSkill.ownerChar.parameter.curMP < mp)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The melee table is checked first, so if both tables share an index, the melee skill is
    /// returned.
    /// </summary>
    public BaseSkill FindSkill(int index)
    {
        if (m_MeleeSkills.ContainsKey(index))
        {
            return m_MeleeSkills[index];
        }

        if(m_RangedSkills.ContainsKey(index))
        {
            return m_RangedSkills[index];
        }

        return null;
    }

    public combatActionType GetRandomSkill(bool range)
    {
        int skill = -1;
        int rand = 0;

        if(range)
        {
            // Random.Range with int arguments excludes the upper bound. With three keys, rand is 0
            // or 1; with one key, Range(0,0) returns 0.
            rand = UnityEngine.Random.Range(0, RangedKeys.Length-1);
            skill = RangedKeys[rand];
        }
        else
        {
            rand = UnityEngine.Random.Range(0, MeleesKeys.Length-1);
            skill = MeleesKeys[rand];
        }

        // A chosen skill the owner cannot afford makes the agent move instead.
        if(IsEnoughMPForSkill(skill) == false)
        {
            return combatActionType.Move;
        }

        // The skill key maps to an action: 0 gives Skill1, 1 gives Skill2, and any other key gives
        // Skill3.
        if(skill == 0)
        {
            return combatActionType.Skill1;
        }
        else if(skill == 1)
        {
            return combatActionType.Skill2;
        }

        return combatActionType.Skill3;
    }
}
