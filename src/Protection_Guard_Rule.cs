/*
 * Guard mission rule that spawns mob waves read from XML and ends in failure if any protected NPC
 * dies. UpdateRule runs a countdown, then DoNextWave queues each mob of the current wave as a
 * timed GameTimer event. TimerEventCB spawns the mob, and LoadCompleteCB picks what it attacks.
 * When the queue is empty, DoNextWave can move on. Once it passes the last wave it ends the timer
 * and asks the rule manager to start the success sequence.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One XML wave, keyed by m_id; wave ids are expected to run from 1 to the wave count.
/// </summary>
public class MobGenXmlElementWave
{
    public int m_id;
    public float m_startTime;
    public Dictionary<int, MobGenXmlElementMobType> m_mobtypeList = new Dictionary<int, MobGenXmlElementMobType>();
}

public class MobGenXmlElementMobType
{
    /// <summary>
    /// Chance for each mob type slot, as percentages that add up cumulatively against a roll from 0
    /// to 99. The slots line up with the order of m_mobIDList.
    /// </summary>
    public float[] m_genTypeRates = new float[26];
    public Dictionary<int, MobGenXmlElementMob> m_mobList = new Dictionary<int, MobGenXmlElementMob>();
}

public class MobGenXmlElementMob
{
    public float m_genTime;
    /// <summary>
    /// One-based spawn point number. TimerEventCB subtracts 1 to index the scene's m_mobGenTrans.
    /// </summary>
    public int m_position;
    /// <summary>
    /// Percentage chances of attacking destination agent 0 and agent 1. Whatever remains goes to
    /// agent 2.
    /// </summary>
    public float m_target1;
    public float m_target2;
    public float m_target3;
    public int m_Aggro = 1;
    /// <summary>
    /// Parameter index for each type slot, lined up with m_genTypeRates.
    /// </summary>
    public int[] m_ParamIndexs = new int[26];
}

[AddComponentMenu("Animus/Mission/Rule/Protection/Guard")]
public class Protection_Guard_Rule : BaseRule
{
    [SerializeField]
    private Transform[] m_PopPos;
    [SerializeField]
    private BaseCombatAgent[] m_DestCombatAgts;

    GameTimer m_gameTimer;

    [SerializeField]
    private NpcInfo[] m_protectedActors;
    [SerializeField]
    private MissionClearController m_clearCtrler;
    [SerializeField]
    private MobGenXmlLoader m_xmlLoader;
    [SerializeField]
    private MissionDescriptionController m_missionDesc;

    /// <summary>
    /// Starts at 0 and is incremented before use, so the first wave used is id 1.
    /// </summary>
    int m_curwaveID = 0;

    /// <summary>
    /// Real time of the last state step, used to time both the pre-start wait and the one-second
    /// countdown ticks.
    /// </summary>
    float m_LastReadyUpdate = 0.0f;
    List<int> m_mobIDList = new List<int>();
    Dictionary<int, MobGenXmlElementWave> m_mobwaves = new Dictionary<int, MobGenXmlElementWave>();
    int m_curmobTypeID = -1;
    int m_curmobid = -1;
    /// <summary>
    /// Countdown ticks left in the Ready state before the mission starts.
    /// </summary>
    private int m_missionStartCount = 3;
    [SerializeField]
    private int[] m_waveStringIDs = new int[5];

    public override MissionType missoinType { get { return MissionType.Guard; } }

    /// <summary>
    /// Wires the timer's end callback to MissionSuccess and its event callback to TimerEventCB,
    /// then loads the XML. The loader registers waves and mob ids through the two delegates. It
    /// also sets the navigation job layer for each job from WARRIOR up to MAX to off.
    /// </summary>
    protected override void Connect()
    {
        base.Connect();
        m_gameTimer = GetComponent<GameTimer>();
        m_gameTimer.timerEndCB = new TimerEndDelegate(MissionSuccess);
        m_gameTimer.AddEventCB(0, new TimerEventCallBack(TimerEventCB));

        m_xmlLoader.Load(new MobGenRecordRegistWaveDelegate(MobGenRecordRegist), new MobIDRegistDelegate(MobIDRegist));

        m_LastReadyUpdate = Time.realtimeSinceStartup;

        for (PC_JOB job = PC_JOB.WARRIOR; job < PC_JOB.MAX; job++)
        {
            SystemManager.Instance.navAgentMgr.ConditionJobLayerOnOff(job, false);
        }
    }

    protected override void Disconnect()
    {
        // The timer is paused only if it is running, before the base rule disconnects.
        if (m_gameTimer.IsRunning)
        {
            m_gameTimer.GamePause();
        }
        base.Disconnect();
    }

    protected override void UpdateRule()
    {
        base.UpdateRule();

        // Nothing advances until at least one wave has been registered.
        if (m_mobwaves.Count == 0)
            return;

        float diffTime = Time.realtimeSinceStartup - m_LastReadyUpdate;

        switch (missionState)
        {
            case MissionState.None:
                // Ready begins 3 seconds before wave 1's start time. For example, a start time of
                // 10 moves to Ready after about 7 seconds.
                if (diffTime > m_mobwaves[1].m_startTime - 3)
                {
                    missionState = MissionState.Ready;
                    m_LastReadyUpdate = Time.realtimeSinceStartup;
                }
                break;
            case MissionState.Ready:
                // Each tick comes more than a second after the last. With the count at 3, three
                // ticks take it down to 0 and a fourth starts the mission, about four seconds
                // after Ready.
                if (diffTime > 1.0f)
                {
                    if (m_missionStartCount == 0)
                    {
                        DoMisssionStart();
                    }
                    else
                    {
                        DebugUtil.Log("Mission Start !!! ----> " + m_missionStartCount);
                        m_LastReadyUpdate = Time.realtimeSinceStartup;
                        m_missionStartCount--;
                    }
                }
                break;
            case MissionState.Running:
                // Any dead protected NPC fails the mission; MissionFailed ignores repeat calls
                // once the state is Fail.
                foreach (NpcInfo npc in m_protectedActors)
                {
                    if (npc.alive == false)
                    {
                        MissionFailed();
                    }
                    else
                    {
                        m_missionDesc.UpdateDesc();
                    }
                }
                break;
            case MissionState.Pause:
                break;
        }
    }

    /// <summary>
    /// 미션 시작시에 첫번째 웨이브를 시작함.
    /// </summary>
    private void DoMisssionStart()
    {
        DoNextWave();
        missionState = MissionState.Running;
    }

    /// <summary>
    /// The timer's GamePause is called both when moving from Pause back to Running and when moving
    /// from Running to Pause. Any other pair of states leaves the timer alone.
    /// </summary>
    public void DoMissionPause(MissionState stateBeforePause)
    {
        if ((stateBeforePause == MissionState.Pause) && (missionState == MissionState.Running))
        {
            //resume
            m_gameTimer.GamePause();
        }
        else if ((stateBeforePause == MissionState.Running) && (missionState == MissionState.Pause))
        {
            //pause
            m_gameTimer.GamePause();
        }
    }

    /// <summary>
    /// NPC Dead Event ~ 타이머 시작시에 몹을 다 죽이면 다음 웨이브로 넘어감. 
    /// </summary>
    public void DoNextWave()
    {
        // The next wave starts only after the current wave's queued spawn events are used up.
        if (m_gameTimer.m_eventQue.Count != 0)
            return;

        m_curwaveID++;
        // Requires wave ids to be contiguous from 1. The wave's dialog id is read at index id
        // minus 1.
        if (m_curwaveID <= m_mobwaves.Count)
        {
            TalkWaveString(m_waveStringIDs[m_curwaveID - 1]);
        }
        else
        {
            m_gameTimer.GameEnd();
            MissionSuccess(m_gameTimer.passedTime);
            return;
        }

        TimerRegistWave();
        //웨이브를 스킵해서 다른 웨이브 첫몹을 몬스터젠으로 설정할 수 있으니 무제한 걸어두고
        //마지막 웨이브면 게임끝하고 꾸깃꾸깃된 타임을 pass하여 미션석세스.
        m_gameTimer.m_endTime = 3600;
        m_gameTimer.GameStart();
    }

    /// <summary>
    /// The parameter carries the passed time from the timer but is not used. Success is forwarded
    /// only while Running, so a failed or paused mission cannot turn into a win.
    /// </summary>
    public void MissionSuccess(object boxingObj)
    {
        if (missionState != MissionState.Running)
            return;

        MissionSceneMain mainScene = (MissionSceneMain)SystemManager.Instance.sceneMain;
        mainScene.m_RuleMgr.StartMissionSuccessProc();
    }

    public void MissionFailed()
    {
        if (missionState != MissionState.Fail)
        {
            missionState = MissionState.Fail;
            MissionFailController.ShowFailPanel(false);
        }
    }

    public void TimerEventCB(TimerEvent cEvent)
    {
        GuardMissionSceneMain mainScene = (GuardMissionSceneMain)SystemManager.Instance.sceneMain;

        if (mainScene == null)
        {
            return;
        }

        NpcGenerator npcGenerator = mainScene.npcMgr.m_Generator;
        // Decodes the event id built in TimerRegistWave, type times 1000 plus mob index. For
        // example, 2005 gives mob type 2 and mob 5.
        m_curmobTypeID = cEvent.m_id / 1000;
        m_curmobid = cEvent.m_id % 1000;
        MobGenXmlElementMobType curmobtype = m_mobwaves[m_curwaveID].m_mobtypeList[m_curmobTypeID];
        MobGenXmlElementMob curmob = m_mobwaves[m_curwaveID].m_mobtypeList[m_curmobTypeID].m_mobList[m_curmobid];

        int curID = 0;
        int curIndex = 1;
        int rndVal = UnityEngine.Random.Range(0, 100);
        float propZone = 0.0f;

        // Cumulative pick: with rates 30 and 50 in the first two slots, a roll of 45 passes 30,
        // falls under 80 and picks slot 1. If no slot is reached, the defaults stay at id 0 and
        // param index 1.
        for (int i = 0; i < curmobtype.m_genTypeRates.Length; i++)
        {
            propZone += curmobtype.m_genTypeRates[i];
            if (rndVal < propZone)
            {
                curID = m_mobIDList[i];
                curIndex = curmob.m_ParamIndexs[i];
                break;
            }
        }

        Transform genPos
            = mainScene.m_mobGenTrans[curmob.m_position - 1];
        NpcLoadParameter nlp = new NpcLoadParameter();
        nlp.NpcTypeID = curID;
        nlp.pos = genPos.position;
        nlp.rot = genPos.rotation;
        nlp.cbFunc = new AfterCreateCallBack(LoadCompleteCB);
        nlp.boxingObj = curmob;
        nlp.parent = mainScene.npcMgr.transform;
        nlp.paramID = curIndex;
        // The NPC is created by a coroutine on the generator. LoadCompleteCB runs when it
        // finishes, receiving curmob back as boxingObj.
        npcGenerator.StartCoroutine("CreateNpc", nlp);
    }

    public void LoadCompleteCB(GameObject obj, object boxingObj)
    {
        NpcCombatAgent combatAgent = obj.GetComponent<NpcCombatAgent>();
        // The mob data captured at spawn time comes back through the load parameter's boxingObj.
        MobGenXmlElementMob curmob = (MobGenXmlElementMob)boxingObj;
        int curTargetID = 2;

        int rndVal = UnityEngine.Random.Range(0, 100);
        // For example, with m_target1 at 40 and m_target2 at 30, a roll of 55 is not under 40 but
        // is under 70, so agent 1 is chosen.
        if (rndVal < curmob.m_target1)
        {
            curTargetID = 0;
        }
        else if (rndVal < curmob.m_target1 + curmob.m_target2)
        {
            curTargetID = 1;
        }

        //선공 하는 몹은 비선공로직대로 보호 대상을 공격하지 않기 때문에 유저로 타겟을 설정함.
        for (int iLoop = 0; iLoop < m_DestCombatAgts.Length; ++iLoop)
        {
            if ((m_DestCombatAgts[curTargetID] == null)
                    || (!m_DestCombatAgts[curTargetID].m_CharInfo.alive))
            {
                ++curTargetID;
                if (m_DestCombatAgts.Length <= curTargetID)
                {
                    curTargetID = 0;
                }

                continue;
            }

            break;
        }

        BaseCombatAgent destAgent;
        // If no live destination was found, the mob attacks the player instead.
        if ((m_DestCombatAgts[curTargetID] == null)
                || (!m_DestCombatAgts[curTargetID].m_CharInfo.alive))
        {
            destAgent = SystemManager.Instance.userInfo.user.m_combatAgent;
        }
        else
        {
            destAgent = m_DestCombatAgts[curTargetID];
        }

        CombatData cd = new CombatData(destAgent, curmob.m_Aggro);
        combatAgent.CheckInsertTarget(cd);
        if (combatAgent.m_CharInfo.alive)
        {
            combatAgent.CheckTargetRange();
        }
    }

    public void MobGenRecordRegist(float eventTime, MobGenXmlElementWave r)
    {
        m_mobwaves.Add(r.m_id, r);
    }

    public void MobIDRegist(int npcID)
    {
        m_mobIDList.Add(npcID);
    }

    /// <summary>
    /// Queues one timer event per mob in the current wave. It indexes the mob type and mob
    /// dictionaries by loop counter, so their keys must run from 0 up to the count minus 1 and stay
    /// below 1000 for the id encoding.
    /// </summary>
    private void TimerRegistWave()
    {
        for (int typeLoop = 0; typeLoop < m_mobwaves[m_curwaveID].m_mobtypeList.Count; ++typeLoop)
        {
            for (int mobLoop = 0; mobLoop < m_mobwaves[m_curwaveID].m_mobtypeList[typeLoop].m_mobList.Count; ++mobLoop)
            {
                TimerEvent te = new TimerEvent();
                te.m_time = m_mobwaves[m_curwaveID].m_mobtypeList[typeLoop].m_mobList[mobLoop].m_genTime;
                te.m_id = typeLoop * 1000 + mobLoop;
                m_gameTimer.m_eventQue.Enqueue(te);
            }
        }
    }
    public float GetProtectedActorHP(int index)
    {
        return m_protectedActors[index].parameter.curHP;
    }

    public float GetProtectedActorMaxHP(int index)
    {
        return m_protectedActors[index].parameter.maxHP;
    }

    /// <summary>
    /// A dialog id of 0 means the wave has no line. Otherwise the text is fetched through the UI
    /// manager, and OnSelectHeroDialog shows it spoken by the main PC.
    /// </summary>
    public void TalkWaveString(int dialog_id)
    {
        if (dialog_id == 0)
            return;

        GameUIManager uiMgr = ((PickingMovableSceneMain)SystemManager.Instance.sceneMain).GameUIMgr;
        uiMgr.GetStringFromDB(OnSelectHeroDialog, dialog_id);
    }

    public void OnSelectHeroDialog(string text, int callType)
    {
        CharacterSceneMain mainScene = SystemManager.Instance.characterSceneMain;
        ((PickingMovableSceneMain)mainScene).GameUIMgr.Talk(mainScene.mainPC, text);
    }

    /// <summary>
    /// Adds every non-null destination agent to the base rule's target set and returns the size of
    /// the whole set.
    /// </summary>
    public override int GetRuleTarget(BaseCombatAgent seeker, ref HashSet<BaseCombatAgent> findList)
    {
        base.GetRuleTarget(seeker, ref findList);

        if (m_DestCombatAgts.Length != 0)
        {
            foreach (BaseCombatAgent destCombatAgent in m_DestCombatAgts)
            {
                if (destCombatAgent != null && findList.Contains(destCombatAgent) == false)
                {
                    findList.Add(destCombatAgent);
                }
            }
        }

        return findList.Count;
    }

    /// <summary>
    /// Adds the character info of every non-null destination agent to the friendly set the base
    /// rule has already filled.
    /// </summary>
    public override void GetUserFriendlyList(ref HashSet<BaseCharInfo> findList)
    {
        base.GetUserFriendlyList(ref findList);

        if (m_DestCombatAgts.Length != 0)
        {
            foreach (BaseCombatAgent destCombatAgent in m_DestCombatAgts)
            {
                if (destCombatAgent != null && findList.Contains(destCombatAgent.m_CharInfo) == false)
                {
                    findList.Add(destCombatAgent.m_CharInfo);
                }
            }
        }
    }
}
