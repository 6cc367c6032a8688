/*
 * Attaches timed events to a character's attack, skill and footstep clips and turns them into
 * combat actions. RegistAllAni must run before playback. It adds events at frame/30 seconds, tags
 * each with this component's instance ID, and records the event times that GetAttackFrameIndex and
 * GetSkillFrameIndex later compare against the clip's play time. When an event fires, its handler
 * drops events carrying another instance's ID, finds which registered event the play time has
 * reached, and calls the character's combat agent to attack or run the queued skill. RegistSkillCB
 * and OnSkillCB attach a separate per-animation callback to a skill.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Animation/Animation Event Connector")]
public class AnimationEventConnector : BaseNotifyer
{
    [SerializeField]
    AttackAniEventInfo[] m_AttackAniEvents;
    [SerializeField]
    SkillAniEventInfo[] m_SkillAniEventFrams;
    [SerializeField]
    DefaultAniEventInfo[] m_FootStepAniEventFrams;

    [SerializeField]
    BaseCharInfo m_CharInfo;
    /// <summary>
    /// Resolved lazily from the parent transform the first time it is read while unset.
    /// </summary>
    public BaseCharInfo charInfo
    {
        get 
        {
            if (m_CharInfo == null)
            {
                m_CharInfo = transform.parent.GetComponent<BaseCharInfo>();
            }
            return m_CharInfo;
        }
        set
        {
            m_CharInfo = value;
        }
    }

    [SerializeField]
    Dictionary<CHAR_ANI_INDEX, SkillAniEventInfo> m_SkillAniEventFrameDict = new Dictionary<CHAR_ANI_INDEX, SkillAniEventInfo>();

    [SerializeField]
    Transform[] m_find_char_bones = new Transform[10];

    // virtual method
    public virtual void RegistAllAni(Dictionary<CHAR_ANI_INDEX, AnimationState> dict)
    {
        RegistAttackAniEvent(dict);
        RegistSkillAniEvent(dict);
        RegistRunAniEvent(dict);
    }

    protected virtual void RegistAttackAniEvent(Dictionary<CHAR_ANI_INDEX, AnimationState> dict)
    {
        foreach (AttackAniEventInfo aniEvent in m_AttackAniEvents)
        {
            // Times are stored in m_aniFrameTimes in the same order as m_aniEnventInfo, and the
            // frame index lookup expects that order to be ascending.
            AnimationEvent[] animEvent = new AnimationEvent[aniEvent.m_aniEnventInfo.Length];
            aniEvent.m_aniFrameTimes = new float[aniEvent.m_aniEnventInfo.Length];

            for (int j = 0; j < aniEvent.m_aniEnventInfo.Length; ++j)
            {
                animEvent[j] = new AnimationEvent();
                // Every event of one entry calls the same handler. The handler's number then picks
                // the m_AttackAniEvents entry by position, so entry 0 must be the one whose
                // animations map to OnAttackAni01, and so on.
                animEvent[j].functionName = GetAttackEventFuncName(aniEvent.m_registAniID);
                animEvent[j].time = aniEvent.m_aniEnventInfo[j].nFrame / 30.0f;
                aniEvent.m_aniFrameTimes[j] = animEvent[j].time;
                // The instance ID lets each handler ignore events that other connectors add to the
                // same clip.
                animEvent[j].intParameter = GetInstanceID();

                if (!dict.ContainsKey(aniEvent.m_registAniID))
                {
                    DebugUtil.Error(name + " has no key ke = " + aniEvent.m_registAniID);
                }
                AnimationState aniState = dict[aniEvent.m_registAniID];
                try
                {
                    aniState.clip.AddEvent(animEvent[j]);
                }
                catch
                {
                    DebugUtil.Error(name + " has some error with " + aniState.name);
                }
            }
        }
    }

    /// <summary>
    /// Returns null for any animation index outside the listed attack animations.
    /// </summary>
    private string GetAttackEventFuncName(CHAR_ANI_INDEX id)
    {
        switch (id)
        {
            case CHAR_ANI_INDEX.AN_ATK_01:
            case CHAR_ANI_INDEX.AN_W_01_ATK_SP:
                return "OnAttackAni01";
            case CHAR_ANI_INDEX.AN_ATK_02:
            case CHAR_ANI_INDEX.AN_W_01_ATK_SP3:
                return "OnAttackAni02";
            case CHAR_ANI_INDEX.AN_ATK_03:
                return "OnAttackAni03";
            case CHAR_ANI_INDEX.AN_ATK_04:
                return "OnAttackAni04";
        }

        return null;
    }

    /// <summary>
    /// Every skill event calls OnSkillAni01, which decides the action when the event fires, from
    /// the event's position in the clip.
    /// </summary>
    protected virtual void RegistSkillAniEvent(Dictionary<CHAR_ANI_INDEX, AnimationState> dict)
    {
        for (int i = 0; i < m_SkillAniEventFrams.Length; ++i)
        {
            AnimationEvent[] animEvent = new AnimationEvent[m_SkillAniEventFrams[i].m_aniEnventInfo.Length];
            m_SkillAniEventFrams[i].m_aniFrameTimes = new float[m_SkillAniEventFrams[i].m_aniEnventInfo.Length];

            for (int j = 0; j < m_SkillAniEventFrams[i].m_aniEnventInfo.Length; ++j)
            {
                animEvent[j] = new AnimationEvent();
                animEvent[j].functionName = "OnSkillAni01";
                animEvent[j].time = m_SkillAniEventFrams[i].m_aniEnventInfo[j].nFrame / 30.0f;
                m_SkillAniEventFrams[i].m_aniFrameTimes[j] = animEvent[j].time;
                animEvent[j].intParameter = GetInstanceID();
                AnimationState aniState = dict[m_SkillAniEventFrams[i].m_registAniID];
                try
                {
                    aniState.clip.AddEvent(animEvent[j]);
                }
                catch
                {
                    DebugUtil.Error(name + " has some error with " + aniState.name);
                }
            }

            // Add throws if two entries share an animation index.
            m_SkillAniEventFrameDict.Add(m_SkillAniEventFrams[i].m_registAniID, m_SkillAniEventFrams[i]);

            // Skill이 종료될때 Call되는 Event 추가
            AnimationState aState = dict[m_SkillAniEventFrams[i].m_registAniID];
            AnimationEvent aEvent = new AnimationEvent();
            aEvent.functionName = "OnSkillAniEnd";
            // Fires one frame (1/30 s) before the clip ends, for example at about 1.9667 s for a 2
            // s clip.
            aEvent.time = aState.clip.length - (1 / 30.0f);
            aEvent.intParameter = GetInstanceID();
            aState.clip.AddEvent(aEvent);
        }
    }

    /// <summary>
    /// Adds one event to the clip of the named animation state and returns its time in seconds.
    /// </summary>
    private float RegistAniEvent(string aniName, string funcName, int frame)
    {
        AnimationEvent aniEvent = new AnimationEvent();
        aniEvent.functionName = funcName;
        aniEvent.time = frame / 30.0f;
        aniEvent.intParameter = GetInstanceID();
        try
        {
            animation[aniName].clip.AddEvent(aniEvent);
        }
        catch
        {
            DebugUtil.Error(name + " has some error");
        }

        return aniEvent.time;
    }

    /// <summary>
    /// Looks clips up by name through Default_ani_names rather than the passed dictionary, and
    /// stores no frame times because OnFootStep needs no index.
    /// </summary>
    protected virtual void RegistRunAniEvent(Dictionary<CHAR_ANI_INDEX, AnimationState> dict)
    {
        for (int i = 0; i < m_FootStepAniEventFrams.Length; ++i)
        {
            AnimationEvent[] animEvent = new AnimationEvent[m_FootStepAniEventFrams[i].m_aniEnventInfo.Length];

            for (int j = 0; j < m_FootStepAniEventFrams[i].m_aniEnventInfo.Length; ++j)
            {
                animEvent[j] = new AnimationEvent();
                animEvent[j].functionName = "OnFootStep";
                animEvent[j].time = m_FootStepAniEventFrams[i].m_aniEnventInfo[j].nFrame / 30.0f;
                animEvent[j].intParameter = GetInstanceID();
                try
                {
                    animation[Default_ani_names.GetAniStringFromID(m_FootStepAniEventFrams[i].m_registAniID)].clip.AddEvent(animEvent[j]);
                }
                catch
                {
                    DebugUtil.Error(name + " has some error");
                }
            }
        }
    }

   
    // attack animation event function
    protected void OnAttackAni01(int parameter)
    {
        OnAttackAniEvent(parameter, 0);
    }
    protected void OnAttackAni02(int parameter)
    {
        OnAttackAniEvent(parameter, 1);
    }
    protected void OnAttackAni03(int parameter)
    {
        OnAttackAniEvent(parameter, 2);
    }
    protected void OnAttackAni04(int parameter)
    {
        OnAttackAniEvent(parameter, 3);
    }

    /// <summary>
    /// An attack happens only once the play time has reached a registered event time. The index
    /// itself does not change the attack, and weapon 0 is always passed.
    /// </summary>
    private void OnAttackAniEvent(int eventParameter, int funcID)
    {
        if (eventParameter != GetInstanceID())
        {
            return;
        }

        AttackAniEventInfo aniInfo = m_AttackAniEvents[funcID];
        int nFrameIndex = GetAttackFrameIndex(funcID);
        if (nFrameIndex > -1 && nFrameIndex < aniInfo.m_aniEnventInfo.Length)
        {
            charInfo.m_combatAgent.DoAttack(charInfo.GetWeapon(0));
        }
    }

    // skill animation event function
    protected void OnSkillAni01(int nParameter)
    {
        // 케릭터가 인스턴스가 다를경우 애니메이션 이벤트 발생할일 없음
        if (nParameter != GetInstanceID())
        {
            return;
        }

        // Skills are handled as a queue. Events on a skill's clip act on the front skill without
        // removing it, and OnSkillAniEnd removes it.
        if (charInfo.m_combatAgent.GetSkillQueCount() <= 0)
        {
            return;
        }

        BaseSkill skill = charInfo.m_combatAgent.PeekSkillQue();
        int nFrameIndex = GetSkillFrameIndex(skill.aniID);
        if (nFrameIndex < 0)
        {
            return;
        }
        // The action type comes from the event entry the clip has reached, so one clip can trigger
        // different actions at different frames.
        int nActionType = m_SkillAniEventFrameDict[skill.aniID].m_aniEnventInfo[nFrameIndex].nActionType;
        charInfo.m_combatAgent.DoSkill(nActionType, charInfo.GetWeapon(0), skill);
    }

    protected void OnSkillAniEnd(int nParameter)
    {
        // 케릭터가 인스턴스가 다를경우 애니메이션 이벤트 발생할일 없음
        if (nParameter != GetInstanceID())
        {
            return;
        }

        if (charInfo.m_combatAgent.GetSkillQueCount() <= 0)
        {
            return;
        }

        BaseSkill skill = charInfo.m_combatAgent.PopSkillQue();
        skill.OnSkillEnd();
    }

    protected void OnFootStep(int nParameter)
    {
        // 케릭터가 인스턴스가 다를경우 애니메이션 이벤트 발생할일 없음
        if (nParameter != GetInstanceID())
        {
            return;
        }

        // The controller is null when the actor controller is another type.
        StepWalkedActorController step_ctr = charInfo.actorCtrler as StepWalkedActorController;
        if (step_ctr)
        {
            step_ctr.OnFootStep();
        }
		// The footstep sound plays whatever type the controller is.
		charInfo.soundMgr.PlaySound(EnumCharSoundType.FootStep, 1.0f);
    }

    // 예약된 애니메이션들이 몇번째의 애니메이션인지 인덱스를 찾는 함수
    private int GetAttackFrameIndex(int AniEventsIndex)
    {
        // Example with event times 0.5, 1.0 and 1.5: a play time of 0.3 gives -1, 0.7 gives 0, 1.2
        // gives 1 and 1.6 gives 2, the last index.
        AttackAniEventInfo aniEventInfo = m_AttackAniEvents[AniEventsIndex];
        float fTime = animation[Default_ani_names.GetAniStringFromID(aniEventInfo.m_registAniID)].time;
        if (fTime < aniEventInfo.m_aniFrameTimes[0])
        {
            return -1;
        }

        if (fTime > aniEventInfo.m_aniFrameTimes[aniEventInfo.m_aniFrameTimes.Length - 1])
        {
            return aniEventInfo.m_aniFrameTimes.Length - 1;
        }

        for (int i = 1; i < aniEventInfo.m_aniFrameTimes.Length; ++i)
        {
            if (fTime < aniEventInfo.m_aniFrameTimes[i] && fTime >= aniEventInfo.m_aniFrameTimes[i - 1])
            {
                return i - 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Same lookup as GetAttackFrameIndex, but the times come from the skill dictionary, so an
    /// animation index never registered there throws.
    /// </summary>
    private int GetSkillFrameIndex(CHAR_ANI_INDEX eAniIndex)
    {
        float fTime = animation[Default_ani_names.GetAniStringFromID(eAniIndex)].time;
        SkillAniEventInfo aniEventInfo = m_SkillAniEventFrameDict[eAniIndex];
        if (fTime < aniEventInfo.m_aniFrameTimes[0])
        {
            return -1;
        }

        if (fTime > aniEventInfo.m_aniFrameTimes[aniEventInfo.m_aniFrameTimes.Length - 1])
        {
            return aniEventInfo.m_aniFrameTimes.Length - 1;
        }

        for (int i = 1; i < aniEventInfo.m_aniFrameTimes.Length; ++i)
        {
            if (fTime < aniEventInfo.m_aniFrameTimes[i] && fTime >= aniEventInfo.m_aniFrameTimes[i - 1])
            {
                return i - 1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Logs an error when the index is missing, then reads that entry's event count.
    /// </summary>
    public int GetSkillAniEventCount(CHAR_ANI_INDEX aniIndex)
    {
        if (!m_SkillAniEventFrameDict.ContainsKey(aniIndex))
        {
            DebugUtil.Error("AnimationEventConnector:GetSkillAniEventCount Error aniIndex = " + aniIndex.ToString());
        }

        return m_SkillAniEventFrameDict[aniIndex].m_aniEnventInfo.Length;
    }


    /// <summary>
    /// These link an animation to a callback key, keeping the first key per animation, and a key to
    /// a skill, keeping the first skill per key.
    /// </summary>
    Dictionary<CHAR_ANI_INDEX, AniEventParam> m_aniEventParamDict = new Dictionary<CHAR_ANI_INDEX, AniEventParam>();
    Dictionary<int, BaseSkill> m_skillCBDict = new Dictionary<int, BaseSkill>();
    /// <summary>
    /// The event carries only the instance ID, so OnSkillCB finds the skill through the animation
    /// currently playing. A second key registered for the same animation only triggers a warning
    /// and is never reached.
    /// </summary>
    public void RegistSkillCB(int key, BaseSkill skill, CHAR_ANI_INDEX aniIndex, int frame)
    {
        AnimationEvent aniEvent = new AnimationEvent();
        aniEvent.functionName = "OnSkillCB";
        aniEvent.time = frame / 30.0f;
        aniEvent.intParameter = GetInstanceID();
        try
        {
            animation[Default_ani_names.GetAniStringFromID(aniIndex)].clip.AddEvent(aniEvent);
        }
        catch
        {
            DebugUtil.Error(name + " has some error");
        }

        if (!m_skillCBDict.ContainsKey(key))
        {
            m_skillCBDict.Add(key, skill);
        }

        AniEventParam param = new AniEventParam();
        param.m_subID = key;
        if (!m_aniEventParamDict.ContainsKey(aniIndex))
        {
            m_aniEventParamDict.Add(aniIndex, param);
        }
        else
        {
            if (key != m_aniEventParamDict[aniIndex].m_subID)
            {
                DebugUtil.Warning("key = " + key + ", m_subID = " + m_aniEventParamDict[aniIndex].m_subID);
            }
        }
    }

    protected void OnSkillCB(int parameter)
    {
        // 케릭터가 인스턴스가 다를경우 애니메이션 이벤트 발생할일 없음
        if (parameter != GetInstanceID())
        {
            return;
        }

        // Resolution goes from the current animation index to the stored key and then to the
        // skill; if either link is missing it logs and calls nothing.
        CHAR_ANI_INDEX curAniIndex = charInfo.actorCtrler.aniStateController.curstate;
        if (!m_aniEventParamDict.ContainsKey(curAniIndex))
        {
            DebugUtil.Warning(name + " OnSkillCB : error parameter = " + parameter);
            return;
        }

        if (!m_skillCBDict.ContainsKey(m_aniEventParamDict[curAniIndex].m_subID))
        {
            DebugUtil.Error(name + " OnSkillCB : error parameter2 = " + m_aniEventParamDict[curAniIndex].m_subID);
            return;
        }

        m_skillCBDict[m_aniEventParamDict[curAniIndex].m_subID].OnSkillCB();
    }

    public Transform GetCharBone(Bone_ID id)
    {
        return m_find_char_bones[(int)id];
    }
}
