/*
 * A door-defense rule spawns mob waves on a game timer. Connect caches the rule manager, registers
 * user death and resurrection callbacks, hooks the timer event, and loads wave records and NPC ids
 * from the XML loader. MisssionStart starts the turrets and sets the state to Running. DoNextWave
 * queues one timer event per mob in the current wave. Each event fires TimerEventCB, which rolls a
 * weighted NPC type and spawns it, and LoadCompleteCB then aims the new NPC at the user. GamePause
 * is called both to pause and to resume the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class Defeat_Door_Rule : Defeat_One_Rule
{
    [SerializeField]
    BaseCharInfo m_controlDoor;
    [SerializeField]
    LazerTurret[] m_turrets;
    [SerializeField]
    MobGenXmlLoader m_xmlLoader;
    [SerializeField]
    MissionDescriptionController m_missionDesc;
    /// <summary>
    /// NPC type ids in load order; position i pairs with the i-th entry of a mob type's
    /// m_genTypeRates and m_ParamIndexs.
    /// </summary>
    List<int> m_mobIDList = new List<int>();
    /// <summary>
    /// Waves are keyed by record id, and DoNextWave assumes those ids run from 1 to Count.
    /// </summary>
    Dictionary<int, MobGenXmlElementWave> m_mobwaves = new Dictionary<int, MobGenXmlElementWave>();
    [SerializeField]
    float m_genTimeInterval = 1.0f;
    /// <summary>
    /// Stays 0 before the first wave; DoNextWave increments it to 1.
    /// </summary>
    private int m_curwaveID = 0;
    private int m_curmobTypeID = -1;
    private int m_curmobid = -1;
    private MissionRuleManager m_ruleMgr;
    [SerializeField]
    private Transform[] m_mobGenTrans;
    [SerializeField]
    GameTimer m_gameTimer;
    public float remainTime { get { return m_gameTimer.remainTime; } }
    /// <summary>
    /// Remembers whether the timer was running at the user's death, so resurrection resumes it only
    /// in that case.
    /// </summary>
    private bool m_lastTimerRunning;
    private bool m_timerRunningBeforePause;

    public override MissionType missoinType { get { return MissionType.Defeat_Door; } }

    protected override void Connect()
    {
        base.Connect();

        m_ruleMgr = ((MissionSceneMain)SystemManager.Instance.sceneMain).m_RuleMgr;
        SystemManager.Instance.userInfo.RegistDeadCB(OnUserDead);
        SystemManager.Instance.userInfo.RegistResurrectionCB(OnUserResurrection);

        m_gameTimer.AddEventCB(0, TimerEventCB);
        m_xmlLoader.Load(MobGenRecordRegist,MobIDRegist);

        // The state stays Ready until MisssionStart sets it to Running.
        missionState = MissionState.Ready;
    }

    protected override void Disconnect()
    {
        if (m_gameTimer.IsRunning)
            m_gameTimer.GamePause();

        // A destroyed Unity object converts to false, so unregistering is skipped when the manager
        // or user info is already gone.
        if (SystemManager.Instance && SystemManager.Instance.userInfo)
        {
            SystemManager.Instance.userInfo.UnregistDeadCB(OnUserDead);
            SystemManager.Instance.userInfo.UnregistResurrectionCB(OnUserResurrection);
        }

        base.Disconnect();
    }
    public override void MisssionStart()
    {
        foreach (var t in m_turrets)
            t.StartWait();

        missionState = MissionState.Running;
    }

    public void OpenDoor()
    {
        // A dead user cannot open the door.
        if (!SystemManager.Instance.userInfo.user.alive)
            return;

        // The animation runs only when the door is not already in that state, so repeated calls do
        // not restart it.
        if ((int)m_controlDoor.actorCtrler.aniStateController.curstate != 5000)
            m_controlDoor.actorCtrler.aniStateController.RunAni((CHAR_ANI_INDEX)5000);
    }
    public void CloseDoor()
    {
        if ((int)m_controlDoor.actorCtrler.aniStateController.curstate != 5002)
            m_controlDoor.actorCtrler.aniStateController.RunAni((CHAR_ANI_INDEX)5002);
    }

    public void DoWaveOnOff(bool On)
    {
        if(On)
        {
            if(!SystemManager.Instance.userInfo.user.alive)
                return;

            // With no events queued, a new wave begins. If events remain but the timer is stopped,
            // GamePause resumes it.
            if (m_gameTimer.m_eventQue.Count==0)
                DoNextWave();
            else if (!m_gameTimer.IsRunning)
                m_gameTimer.GamePause();
        }
        else
        {
            if (m_gameTimer.IsRunning)
                m_gameTimer.GamePause();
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

    public void DoNextWave()
    {
        ++m_curwaveID;
        // Waves cycle: with 3 waves the ids go 1, 2, 3, 1.
        if (m_curwaveID > m_mobwaves.Count) // circulating
            m_curwaveID = 1;

        TimerRegistWave();
        // The end time is reset before every wave start.
        m_gameTimer.m_endTime = 3600f;
        m_gameTimer.GameStart();
    }

    private void TimerRegistWave()
    {
        int mobcount = 0;
        for (int i = 0; i < m_mobwaves[m_curwaveID].m_mobtypeList.Count; ++i)
        {
            for (int j = 0; j < m_mobwaves[m_curwaveID].m_mobtypeList[i].m_mobList.Count; j++)
            {
                TimerEvent cTimerEvent = new TimerEvent();
                // Spawns are spaced evenly across all mob types in order. With an interval of 1.0
                // and 4 mobs, events fire at 0, 1, 2 and 3.
                cTimerEvent.m_time = m_genTimeInterval * mobcount;
                // Packs the type index and mob index into one id: type 2, mob 5 gives 2005, which
                // TimerEventCB unpacks with /1000 and %1000. This holds only while a type has
                // fewer than 1000 mobs.
                cTimerEvent.m_id = i * 1000 + j;
                m_gameTimer.m_eventQue.Enqueue(cTimerEvent);

                ++mobcount;
            }
        }
    }
    public void TimerEventCB(TimerEvent cEvent)
    {
        MissionSceneMain mSceneMain = (MissionSceneMain)SystemManager.Instance.sceneMain;
        if (mSceneMain == null)
            return;

        NpcGenerator generator = mSceneMain.npcMgr.m_Generator;

        // Unpacks the IDs packed in TimerRegistWave.
        m_curmobTypeID = cEvent.m_id / 1000;
        m_curmobid = cEvent.m_id % 1000;
        MobGenXmlElementMobType r = m_mobwaves[m_curwaveID].m_mobtypeList[m_curmobTypeID];
        MobGenXmlElementMob m = m_mobwaves[m_curwaveID].m_mobtypeList[m_curmobTypeID].m_mobList[m_curmobid];

        int genNpcID = 0;
        int genNpcParamIdx = 1;

   
        // Weighted roll over 0 to 99 against cumulative rates. With rates {30, 70}, a roll of 45
        // passes 30 and stops at 100, giving index 1. If no cumulative rate exceeds the roll, the
        // NPC id stays 0 and the param index stays 1.
        int mobTypeIdx = Random.Range(0, 100);
        float mobtyperates = 0;
        for (int i = 0; i < r.m_genTypeRates.Length; ++i)
        {
            mobtyperates += r.m_genTypeRates[i];
            if (mobTypeIdx < mobtyperates)
            {
                genNpcID = m_mobIDList[i];
                genNpcParamIdx = m.m_ParamIndexs[i];
                break;
            }
        }
        // m_position is 1-based.
        Transform genpos = m_mobGenTrans[m.m_position - 1];

        NpcLoadParameter loadInfo = new NpcLoadParameter();
        loadInfo.NpcTypeID = genNpcID;
        // The spawn offset is a random point within radius 1.2 and can include height.
        Vector3 vertical = Random.insideUnitSphere * 1.2f;
        loadInfo.pos = genpos.position + vertical;
        loadInfo.rot = genpos.rotation;
        loadInfo.cbFunc = LoadCompleteCB;
        // The mob record travels to LoadCompleteCB through boxingObj.
        loadInfo.boxingObj = m;
        loadInfo.parent = mSceneMain.npcMgr.transform;
        loadInfo.paramID = genNpcParamIdx;

        generator.StartCoroutine("CreateNpc", loadInfo);
    }

    public void LoadCompleteCB(GameObject obj, object boxingObj)
    {
        NpcCombatAgent npcAgent = obj.GetComponent<NpcCombatAgent>();
        MobGenXmlElementMob m = (MobGenXmlElementMob)boxingObj;
        // Seeds the new NPC's threat with the user at the mob's aggro value, then checks range
        // only if the NPC is alive.
        CombatData cData = new CombatData(SystemManager.Instance.userInfo.user.m_combatAgent, m.m_Aggro);
        npcAgent.CheckInsertTarget(cData);

        if (npcAgent.m_CharInfo.alive == true)
            npcAgent.CheckTargetRange();
    }

    protected override void UpdateRule()
    {
        base.UpdateRule();
        m_missionDesc.UpdateDesc();

        // Nothing is checked until the wave records have loaded.
        if (m_mobwaves.Count == 0)
            return;

        // Once the mission has a result, the timer ends and the turrets stop. The IsRunning check
        // makes this happen only once.
        if (m_ruleMgr.missionSuccess != MissionSuccess.None && m_gameTimer.IsRunning)
        {
            m_gameTimer.GameEnd();
            foreach (var t in m_turrets)
                t.StopWaiting();
        }
    }

    public void OnUserDead(object boxingObj)
    {
        m_lastTimerRunning = m_gameTimer.IsRunning;
        if (m_lastTimerRunning)
            m_gameTimer.GamePause();
    }
    public void OnUserResurrection(object boxingObj)
    {
        if (m_lastTimerRunning)
            m_gameTimer.GamePause();
    }
    /// <summary>
    /// Both state transitions toggle the turrets, and the timer only if it was running when the
    /// mission paused, pausing or resuming them through the GamePause toggle.
    /// </summary>
    public void DoMissionPause(MissionState stateBeforePause)
    {
        // Precondition: missionState already holds the new state and stateBeforePause holds the
        // previous one; any other pairing does nothing.
        if (stateBeforePause == MissionState.Pause && missionState == MissionState.Running)
        {
            if (m_timerRunningBeforePause)
                m_gameTimer.GamePause();
            foreach (var t in m_turrets)
                t.GamePause();
        }
        else if (stateBeforePause == MissionState.Running && missionState == MissionState.Pause)
        {
            m_timerRunningBeforePause = m_gameTimer.IsRunning;
            if (m_timerRunningBeforePause)
                m_gameTimer.GamePause();
            foreach (var t in m_turrets)
                t.GamePause();
        }
    }
}
