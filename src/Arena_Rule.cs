/*
 * Runs an arena mission as a rule. Connect builds the score tables, wires the GameTimer callbacks
 * and starts the data load, and one of two load-completion paths fills the NPC caches and sets
 * m_dataReady. UpdateRule then moves missionState from None through a countdown in Ready to
 * Running. DoNextWave bakes mob waves, enemy PC waves, mystery boxes and vision traps into one
 * time-sorted queue, which GameTimer drains into TimerEventCB, OnMysteryBoxEventCB and
 * OnVisionTrapEventCB. Kills feed a combo counter and DESInteger scores, and enemy PC kills extend
 * the time limit. The mission ends in success once every mob and wave event is gone, in a timeout,
 * or in failure when the player dies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Arena_Rule : BaseRule
{
    /// <summary>
    /// Seconds between the end or timeout splash and the result panel in ShowResultAfterDelay, used
    /// for both timeout and failure.
    /// </summary>
    private const float c_dealyBeforeTimeoutResult = 2.0f;

    [SerializeField] private Transform[] m_mysteryCenter;
    [SerializeField] private string m_mysteryBoxPath;
    [SerializeField] private float m_mysteryBoxRespawnStartTime = 30.0f;
    /// <summary>
    /// Gaps between mystery box spawns after the first. MakeMysteryBoxEvent uses them in order and
    /// then keeps repeating the last entry, so the array needs at least one entry.
    /// </summary>
    [SerializeField] private float[] m_mysteryBoxRespawnIntervals = new float[1] { 10.0f };
    private GameObject m_mysteryBox_Instance;

    /// <summary>
    /// Per-step interval and trap count for vision trap spawns. As with the mystery box gaps, the
    /// last entry repeats once the array is used up, so it must not be empty.
    /// </summary>
    [SerializeField] private ArenaTrapData[] m_visionTrapRespawnDatas;
    [SerializeField] private float m_visionTrapInDistanceFromPlayer = 1.0f;
    [SerializeField] private float m_visionTrapOutDistanceFromPlayer = 10.0f;
    [SerializeField] private VisionGuardSetting m_visionTrapSetting;
    [SerializeField] private string m_visionGuardPath;
    private GameObject m_visionGuard_Instance;

    /// <summary>
    /// Starts with every bit but the sign set. Connect replaces it with the navigation mask for the
    /// user's job, and both random spawn point lookups pass it on.
    /// </summary>
    private int m_userlayMask = int.MaxValue;

    /// <summary>
    /// Countdown shown in Ready. UpdateRule shows 5 down to 1, about one per second, and starts the
    /// mission on the step after the count reaches 0.
    /// </summary>
    private int m_missionStartCount = 5;
    [SerializeField] private float m_initialLimitTime = 60.0f;
    [SerializeField] private ArenaDataLoader m_xmlLoader;
    private GameTimer m_gameTimer;
	/// <summary>
	/// Time.time of the last None or Ready step, which UpdateRule measures its gaps from. Because
	/// it starts at 0, the first None check waits until Time.time passes 2 seconds.
	/// </summary>
	private float m_LastReadyUpdate;
    /// <summary>
    /// Main IDs keep the last wave TimerEvent id (100 and up for mobs, 200 and up for enemy PCs).
    /// Sub indexes are that id modulo 100, the position in the matching wave list.
    /// </summary>
    private int m_curMobMainID = -1;
    private int m_curEnemyMainID = -1;
    private int m_curMobSubIndex = -1;
    private int m_curEnemySubIndex = -1;
    /// <summary>
    /// Example: sub index 13 reports 3.
    /// </summary>
    public int currentEnemyIndex { get { return m_curEnemySubIndex % 10; } }
    private List<ArenaMobTypeDataInfo> m_arenaMobTypeDataList = new List<ArenaMobTypeDataInfo>();
    private List<ArenaWaveMobDataInfo> m_arenaMobWaveInfoList = new List<ArenaWaveMobDataInfo>();
    private List<ArenaWavePcDataInfo> m_arenaPcWaveInfoList = new List<ArenaWavePcDataInfo>();
    private int m_curwaveID = 0;
    private ArenaSceneMain m_scenemain;
    private NpcGenerator m_generator = null;
    private bool m_dataReady = false;
    private bool m_gameStarted = false;
    /// <summary>
    /// Time.time captured on each UpdateRule tick once data is ready. remainSec and DoMisssionStart
    /// read this value rather than Time.time.
    /// </summary>
    private float m_curTime;

    /// <summary>
    /// Time.time at which the limit runs out. DoMisssionStart sets it, and each enemy PC kill
    /// pushes it later.
    /// </summary>
    [SerializeField] private float m_limitEndTime;
    /// <summary>
    /// Paused time is added back so pauses do not use up the limit. Example: end 70, paused 5 and
    /// now 72 leave 3 seconds.
    /// </summary>
    private float remainSec { get { return m_limitEndTime + m_gameTimer.pausedTime - m_curTime; } }
    public System.TimeSpan remainTime { get { return System.TimeSpan.FromSeconds(remainSec); } }
    private float m_totalGameTime;
    public float totalGameTime { get { return m_totalGameTime; } }
    public override MissionType missoinType { get { return MissionType.Arena; } }
    private string m_errString = string.Empty;
    [SerializeField] MissionDescriptionController m_missionDesc;
    private bool m_limitEndCall = false;
    private ArenaEnemyKillObserver m_timeAddObserver;

    private int m_keyId = 0;
    /// <summary>
    /// -1 means no chain. The first kill raises it to 0, and each chained kill adds one more.
    /// </summary>
    private DESInteger m_comboCount = new DESInteger(-1);
    private float m_comboSetTime;
    [SerializeField] private float m_comboResetTime = 3.0f;
    /// <summary>
    /// Filled in Connect with level ceilings and bonus rates. GetAranaBonusIndexByHeroLevel picks
    /// the one entry used for m_bonusRate.
    /// </summary>
    private Dictionary<AranaBonusIndex, ArenaBonusData> m_arenaBonusDict = new Dictionary<AranaBonusIndex, ArenaBonusData>();
    [SerializeField] private ArenaComboBound[] m_comboBounds;

    /// <summary>
    /// The score for the n-th enemy PC kill sits at index n-1. Connect copies this table into
    /// m_arenaEnemyScore.
    /// </summary>
    [SerializeField] private int[] m_arenaEnemyScores = new int[5] { 500, 1000, 3000, 5000, 10000 };
    private DESInteger m_enemyPcKillCount;
    public int enemyPcKillCount { get { return m_enemyPcKillCount; } }
    private int m_mobKillCount;
    private DESInteger m_mobKillScore;
    private DESInteger m_starScore;
    private DESInteger[] m_arenaEnemyScore;
    /// <summary>
    /// Sum of the mob kill score, the enemy PC score for the current kill count, and the last star
    /// score set.
    /// </summary>
    public int totalbasicScore { get { return (int)m_mobKillScore + arenaEnemyScore + (int)m_starScore; } }
    private DESFloat m_bonusRate = new DESFloat();
    public int arenaBonus 
    { 
        get 
        {
            // The cast truncates. Example: a basic score of 10000 at rate 0.06 gives 600.
            float val = totalbasicScore * m_bonusRate;
            return (int)val;
        }
    }
    public int arenaEnemyScore
    {
        get
        {
            if (m_enemyPcKillCount == 0)
                return 0;
            // A kill count past the table is caught here and scores nothing.
            if ((int)m_enemyPcKillCount - 1 >= m_arenaEnemyScore.Length)
            {
                DebugUtil.Error("EnemyBonus need more blood! killCount = " + m_enemyPcKillCount + ",Length = " + m_arenaEnemyScore.Length, false);
                return 0;
            }
            // Only the entry for the current count is used, not a running sum: three kills give
            // 3000 with the default table.
            return m_arenaEnemyScore[(int)m_enemyPcKillCount - 1];
        }
    }
    public int totalArenaBonus { get { return arenaBonus; } }
    public int totalScore { get { return totalbasicScore + totalArenaBonus; } }
    /// <summary>
    /// Wave events queued but not yet fired. TimerEventCB lowers it, and OnArenaMobKilled needs it
    /// at zero for success.
    /// </summary>
    [SerializeField] private int m_remainWaveEventCount = 0;
    /// <summary>
    /// Reward for the kill count reached. It starts as the tier 0 reward, and CheckAndResetReward
    /// can move it back there.
    /// </summary>
    private ArenaRewardInfo[] m_lastReward = null;
    public ArenaRewardInfo[] currentReward { get { return m_lastReward; } }
    private ArenaRewardInfo[] m_nextReward = null;
    public ArenaRewardInfo[] nextReward { get { return m_nextReward; } }
    private EnemyPcCashManager m_enemyPcCashMgr = new EnemyPcCashManager();
    private PcInfo m_player;
    private ArenaDataRepository m_repository;
    [SerializeField] private ArenaInfoPanelController m_arenaInfo;
    public ArenaInfoPanelController arenaInfo { get { return m_arenaInfo; } }
    /// <summary>
    /// Null when the scene's mission clear panel is not an ArenaResultPanelController.
    /// </summary>
    private static ArenaResultPanelController resultPanel { get { return SystemManager.Instance.sceneMain.GameUIMgr.resultPanelMgr.MissionClearPanel as ArenaResultPanelController; } }

    [SerializeField] private ComboPanelController m_comboPanel;
    [SerializeField] private UIPanel m_startSplashPanel;
    [SerializeField] private UIPanel m_endSplashPanel;
    [SerializeField] private UIPanel m_timeoutSplashPanel;
    [SerializeField] private CountdownPanelController m_countdownPanel;
    [SerializeField] private ArenaEnemyInfoController m_enemyInfo;
    [SerializeField] private ArenaMessagePanelController m_arenaMessage;
    [SerializeField] private ArenaRewardController m_arenaRewardPanel;
    [SerializeField] private bool m_useCashMode = false;

    [SerializeField] private float m_attackPointUpValue = 1.5f;
    [SerializeField] private float m_sizeUpValue = 3.0f;
    [SerializeField] private float m_deffencePointUpValue = 2.0f;

    /// <summary>
    /// Resurrections allowed per enemy PC. RespawnEnemyPC derives its kill count by subtracting the
    /// enemy's remaining resurrections from this.
    /// </summary>
    [SerializeField] private int m_EnemyPcMaxResurrect = 0;
    private MissionState tempMissionState;
 

    /// <summary>
    /// Sets up the score array, bonus table, movement mask, spawn prefabs, timer callbacks and data
    /// load. m_player must be assigned before GetAranaBonusIndexByHeroLevel reads its level, so the
    /// bonus rate line has to stay after it.
    /// </summary>
    protected override void Connect()
    {
        m_arenaEnemyScore = new DESInteger[m_arenaEnemyScores.Length];
        for (int i = 0; i < m_arenaEnemyScore.Length; i++)
        {
            m_arenaEnemyScore[i] = new DESInteger(m_arenaEnemyScores[i]);
        }
        // Each entry is an exclusive level ceiling with a bonus rate. The 999 ceiling on Tenth
        // takes in every level from 45 up to 998.
        m_arenaBonusDict.Add(AranaBonusIndex.First, new ArenaBonusData(05, 0.02f));
        m_arenaBonusDict.Add(AranaBonusIndex.Second, new ArenaBonusData(10, 0.04f));
        m_arenaBonusDict.Add(AranaBonusIndex.Third, new ArenaBonusData(15, 0.06f));
        m_arenaBonusDict.Add(AranaBonusIndex.Fourth, new ArenaBonusData(20, 0.08f));
        m_arenaBonusDict.Add(AranaBonusIndex.Fifth, new ArenaBonusData(25, 0.1f));
        m_arenaBonusDict.Add(AranaBonusIndex.Sixth, new ArenaBonusData(30, 0.12f));
        m_arenaBonusDict.Add(AranaBonusIndex.Seventh, new ArenaBonusData(35, 0.14f));
        m_arenaBonusDict.Add(AranaBonusIndex.Eighth, new ArenaBonusData(40, 0.16f));
        m_arenaBonusDict.Add(AranaBonusIndex.Ninth, new ArenaBonusData(45, 0.18f));
        m_arenaBonusDict.Add(AranaBonusIndex.Tenth, new ArenaBonusData(999, 0.2f));

        base.Connect();
        
        //set the ignore mask for movements.
        m_userlayMask = SystemManager.Instance.navAgentMgr.GetLayerMask(SystemManager.Instance.userInfo.user.Job);

        //initialize mysterybox and visionguard.
        InitMysteryBox();
        InitVisionTrap();
        
		//set the event timer
        m_gameTimer = this.GetComponent<GameTimer>();
        // GameTimer calls MissionTimeOut when its end time passes. DoNextWave sets that end time
        // to 3600 seconds.
        m_gameTimer.timerEndCB = MissionTimeOut;
        // Wave events leave m_eventType_Index unset, mystery box events set it to 1 and vision
        // trap events set it to 2, the same numbers registered here.
        m_gameTimer.AddEventCB(0, TimerEventCB);
        m_gameTimer.AddEventCB(1, OnMysteryBoxEventCB);
        m_gameTimer.AddEventCB(2, OnVisionTrapEventCB);

        //set the data
        SystemManager sysmgr = SystemManager.Instance;
        m_repository = sysmgr.arenaData;

        m_timeAddObserver = this.gameObject.AddComponent<ArenaEnemyKillObserver>();
        m_timeAddObserver.lifeConditionPercent = 0;

        //load.
        if (SystemManager.Instance.bundleLoadSystem.packageMode)
            m_xmlLoader.m_afterLoadCB = NpcXmlLoadComplete;
        else
            m_xmlLoader.m_afterLoadCB = LoadComplete;
        // The three delegates receive each mob type, mob wave and enemy PC wave as it is read,
        // appending them to the three lists in arrival order.
        m_xmlLoader.Load(RegisitListInfo, PushArenaTypeMobInfo, PushArenaTypePcInfo);
        
        m_player = sysmgr.characterSceneMain.mainPC as PcInfo;
        // Example: hero level 12 is not under 5 or 10 but is under 15, so the tier is Third and
        // the rate 0.06.
        m_bonusRate.value = m_arenaBonusDict[GetAranaBonusIndexByHeroLevel()].m_rate;

        // Registers a defense buff for each job value from WARRIOR through MAGE, both included.
        for (int i = (int)PC_JOB.WARRIOR; i <= (int)PC_JOB.MAGE; i++)
        {
            EffectManager.RegistDefenseBuf((PC_JOB)i);
        }
    }

    private void InitMysteryBox()
    {
        // An empty path leaves the instance null, and a failed load is logged and also leaves it
        // null; either way OnMysteryBoxEventCB then does nothing.
        if (string.IsNullOrEmpty(m_mysteryBoxPath))
            return;
        string path = m_mysteryBoxPath;
        m_mysteryBox_Instance = FileSystemUtil.Load(path) as GameObject;
        if (m_mysteryBox_Instance == null)
            DebugUtil.Error("InitMysteryBox file not exist path = " + path, false);
    }

    private void InitVisionTrap()
    {
        // A null vision guard instance makes OnVisionTrapEventCB skip every trap group.
        if (string.IsNullOrEmpty(m_visionGuardPath))
            return;
        m_visionGuard_Instance = FileSystemUtil.Load(m_visionGuardPath) as GameObject;
        if (m_visionGuard_Instance == null)
            DebugUtil.Error("InitMysteryBox file not exist path = " + m_visionGuardPath, false);
    }

    protected override void Disconnect()
    {
        // A running timer is paused so no wave or spawn events fire after the rule disconnects.
        if( m_gameTimer.IsRunning )
            m_gameTimer.GamePause();

		base.Disconnect();
    }

    public void LoadComplete()
    {
        m_scenemain = SystemManager.Instance.sceneMain as ArenaSceneMain;
        m_generator = m_scenemain.npcMgr.m_Generator;
        // Cache registration only happens when m_useCashMode is set, while the tier 0 reward and
        // the ready flag are always set.
        if (m_useCashMode)
        {
            m_generator.useCashMode = m_useCashMode;
            foreach (ArenaMobTypeDataInfo mobTypeInfo in m_arenaMobTypeDataList)
            {
                m_generator.RegistCash(mobTypeInfo.m_mobIndex);
            }
            m_generator.LoadCashAll();

            m_enemyPcCashMgr.Init(m_repository, m_generator,
                m_arenaPcWaveInfoList, m_timeAddObserver, ArenaDisappearCallBack, m_EnemyPcMaxResurrect);
            m_enemyPcCashMgr.RegistCash(m_scenemain.m_mobGenTrans, m_scenemain.npcMgr.transform);
        }
		
        m_lastReward = SystemManager.Instance.arenaData.GetRewardInfo(0);
        // Opens UpdateRule's state machine; nothing advances before this flag is set.
        m_dataReady = true;
    }

    public void NpcXmlLoadComplete()
    {
        // Blocks player control for up to 15 seconds while bundles load; OnNpcPackdataLoaded
        // enables it again.
        SystemManager.Instance.DoPcControlDisable(15.0f);
        
        m_scenemain = SystemManager.Instance.sceneMain as ArenaSceneMain;
        m_generator = m_scenemain.npcMgr.m_Generator;
        m_generator.useCashMode = m_useCashMode;
        BundleLoadSystem bSys = SystemManager.Instance.bundleLoadSystem;
        NpcManager npcMgr = SystemManager.Instance.characterSceneMain.npcMgr;
        foreach (ArenaMobTypeDataInfo mobTypeInfo in m_arenaMobTypeDataList)
        {
            m_generator.RegistCash(mobTypeInfo.m_mobIndex);
            NpcListData listData;
            // A mob type with no NPC list entry stays registered in the cache but gets no resource
            // list.
            if (!npcMgr.m_listLoader.GetData(mobTypeInfo.m_mobIndex, out listData))
            {
                continue;
            }
            string fileName = listData.m_filepath;
            bSys.sceneDataLoader.MakeNpcResourceListByNpcName(fileName);
        }
        bSys.sceneDataLoader.StartNpcResourceLoadForCash(OnNpcPackdataLoaded);
    }

    /// <summary>
    /// Second half of the package path, run after the bundles load. It repeats LoadComplete's cache
    /// block without the m_useCashMode check.
    /// </summary>
    public void OnNpcPackdataLoaded()
    {
        m_generator.LoadCashAll();

        m_enemyPcCashMgr.Init(m_repository, m_generator,
            m_arenaPcWaveInfoList, m_timeAddObserver, ArenaDisappearCallBack, m_EnemyPcMaxResurrect);
        m_enemyPcCashMgr.RegistCash(m_scenemain.m_mobGenTrans, m_scenemain.npcMgr.transform);

        m_lastReward = SystemManager.Instance.arenaData.GetRewardInfo(0);

        SystemManager.Instance.DoPcControlEnable();
        m_dataReady = true;
    }

    public void ArenaPause()
    {
        // Ignored before the mission runs, so the countdown cannot be paused.
        if (missionState == MissionState.None || missionState == MissionState.Ready)
            return;

        m_gameTimer.GamePause();
        arenaInfo.GamePause();
    }

    protected override void UpdateRule()
    {
        base.UpdateRule();
        // The combo decays on every tick, even before data is ready.
        UpdateCombo();

        if (m_dataReady)
        {
            m_curTime = Time.time;
            float updateGap = m_curTime - m_LastReadyUpdate;
            
            switch (missionState)
            {
                case MissionState.None:
                    // The enemy PC cache must have finished loading before the countdown can
                    // begin.
                    if (m_enemyPcCashMgr.cashLoading == false && updateGap > 2.0f)
                    {
                        // None -> Ready : 수치가 2.0f을 넘어야 게임 시작
                        // 리스폰을 위한 풀링 등 초기화작업을 위한 타임 간격입니다. 
                        // 1.0f은 아랫단 case에서 쓰는 타임 간격 이며 2.0f은 1.0f * 2  로 1.0f보다는 길어야합니다.
                        missionState = MissionState.Ready;
                        m_LastReadyUpdate = m_curTime;
                        // Enables the timeout check in Running; this is the only place it is set.
                        m_gameStarted = true;
                    }
                    break;
                case MissionState.Ready:
                    // Example: at count 5 the panel shows 5 and the count drops to 4. After five
                    // such steps the count is 0, and the next gap over a second starts the
                    // mission.
                    if (updateGap > 1.0f)
                    {
                        if(m_missionStartCount == 0)
                        {
                            DoMisssionStart();
                            m_startSplashPanel.BringIn();
                            UISoundManager.instance.PlayUIAdditionalSound(UIAdditionalSound.ARENA_INTRO);
                        }
                        else
                        {
                            m_countdownPanel.ShowCountdownNumber(m_missionStartCount);
                            m_LastReadyUpdate = m_curTime;
                            m_missionStartCount--;
                        }
                    }
                    break;
                case MissionState.Running:
                    if (m_player.alive == false)
                    {
                        // 플레이어가 죽은 상태일때
                        // 플레이어의 죽는 시간이 멈출수 있으니, 체크후 다음 단계로 진행한다.
                        bool isPlaying = m_player.actorCtrler.aniStateController.aniHandler.aniHandle.isPlaying;
                        // Fails only once the death animation stops playing, so the death is shown
                        // in full first.
                        if (isPlaying == false)
                            MissionFailed();
                    }
                    else
                    {
                        // MissionTimeOut moves the state out of Running, and m_limitEndCall also
                        // stops this route from calling it again.
                        if (remainSec <= 0.0f && m_limitEndCall == false && m_gameStarted == true)
                        {
                            MissionTimeOut(m_gameTimer.passedTime);
                        }
                        else
                        {
                            if (m_missionDesc != null)
                                m_missionDesc.UpdateDesc();
                            // The cast truncates, so 2.7 seconds shows as 2.
                            m_arenaInfo.ShowTimeLeft((int)remainSec);
                        }
                    }
                    break;
                case MissionState.Fail:
                    break;
                case MissionState.TimeOut:
                    break;
                case MissionState.Pause:
                    break;
            }
        }
    }

    private void DoMisssionStart()
    {
        // Example: starting at Time.time 10 with a 60 second limit ends at 70, plus any later
        // pauses and kill bonuses.
        m_limitEndTime = m_curTime + m_initialLimitTime;
        DoNextWave();
        missionState = MissionState.Running;
    }

    public void ForceNextWave(object boxingObj)
    {
        DoNextWave();
    }

    public void DoNextWave()
    {
        //한가지라도 이벤트가 처리되었다는 것은 모든 이벤트가 처리되어야한다는걸 의미합니다. 큐에 이벤트가 남아있을경우 문제가 발생할 수 있기 때문에 미리 체크해줍니다.
         
        if (m_gameTimer.m_eventQue.Count != 0 )
            return;

        // The counter still rises on every later call, but those calls return here, so
        // ForceNextWave after the start only changes the counter.
        m_curwaveID++;
        // 첫 웨이브만 생성하고 다음 웨이브는 SKIP
        if (m_curwaveID > 1)
            return;

        //wave 시작 이벤트 등록
        m_gameTimer.m_endTime = 3600.0f;

        // Event times are the SortedList keys, so the three generators merge into one ascending
        // schedule. SortedList.Add throws on an equal key, which is why every time gets an m_keyId
        // offset.
        SortedList<float, TimerEvent> timeSortList = new SortedList<float, TimerEvent>();
        MakeWaveEvent(ref timeSortList);
        MakeMysteryBoxEvent(ref timeSortList, m_gameTimer.m_endTime);
        MakeVisionTrapEvent(ref timeSortList, m_gameTimer.m_endTime);
        RegistAllEvent(ref timeSortList);
        
        m_gameTimer.GameStart();
    }

    private void MakeWaveEvent(ref SortedList<float, TimerEvent> timeSortList)
    {
        DebugUtil.Warning(string.Format("WaveInfoList count : {0}, PcWaveInfoList count : {1}",
            m_arenaMobWaveInfoList.Count, m_arenaPcWaveInfoList.Count), false);

        // Reset so only the events in this schedule are counted.
        m_remainWaveEventCount = 0;
        
        for (int i = 0; i < m_arenaMobWaveInfoList.Count; i++)
        {
            TimerEvent cEvent = new TimerEvent();
            // The growing offset keeps keys unique. Two waves both at 10 seconds become 10 +
            // k*0.00001 and 10 + (k+1)*0.00001.
            cEvent.m_time = m_arenaMobWaveInfoList[i].m_TimeValue + (m_keyId++ * 0.00001f);

            //생성할 몹의 인덱스와 생성 위치.
            cEvent.m_id = 100 + i;

            timeSortList.Add(cEvent.m_time, cEvent);
            m_remainWaveEventCount++;
        }

        for (int i = 0; i < m_arenaPcWaveInfoList.Count; i++)
        {
            TimerEvent cEvent = new TimerEvent();
            cEvent.m_time = m_arenaPcWaveInfoList[i].m_TimeValue + (m_keyId++ * 0.00001f);

            //생성할 몹의 인덱스와 생성 위치.
            cEvent.m_id = 200 + i;
            timeSortList.Add(cEvent.m_time, cEvent);
            m_remainWaveEventCount++;
        }
    }

    /// <summary>
    /// The first box comes at m_mysteryBoxRespawnStartTime with id 0, then one at each gap. The
    /// loop tests before adding, so the last event can land past totalTime.
    /// </summary>
    private void MakeMysteryBoxEvent(ref SortedList<float, TimerEvent> timeSortList, float totalTime)
    {
        float cTimeStamp = 0.0f;
        TimerEvent cEvent = new TimerEvent();
        cEvent.m_time = m_mysteryBoxRespawnStartTime + (m_keyId++ * 0.00001f);
        cEvent.m_eventType_Index = 1;
        cEvent.m_id = 0;
        cTimeStamp = cEvent.m_time;
        timeSortList.Add(cTimeStamp, cEvent);

        float interval;
        int intervalIndex = 0;
        // Example: start 30 with intervals {10, 20} gives events near 30, 40, 60, 80, 100 and on,
        // 20 apart, until a stamp reaches totalTime.
        while (cTimeStamp < totalTime)
        {
            if (intervalIndex < m_mysteryBoxRespawnIntervals.Length)
            {
                interval = m_mysteryBoxRespawnIntervals[intervalIndex];
                intervalIndex++;
            }
            else
            {
                interval = m_mysteryBoxRespawnIntervals[m_mysteryBoxRespawnIntervals.Length - 1];
            }
            cEvent = new TimerEvent();
            cEvent.m_time = cTimeStamp + interval + (m_keyId++ * 0.00001f);
            cEvent.m_eventType_Index = 1;
            // The int overload excludes 4, so ids run 0 to 3; the callback casts the id to
            // MysteryBoxType.
            cEvent.m_id = UnityEngine.Random.Range(0, 4);
            cTimeStamp = cEvent.m_time;
            timeSortList.Add(cTimeStamp, cEvent);
        }
    }

    /// <summary>
    /// The stamp starts at 0, so the first trap group comes one interval in. Each event id holds
    /// how many traps to spawn.
    /// </summary>
    private void MakeVisionTrapEvent(ref SortedList<float, TimerEvent> timeSortList, float totalTime)
    {
        float cTimeStamp = 0.0f;
        TimerEvent cEvent;

        float interval;
        int count = 1;
        int intervalIndex = 0;
        while (cTimeStamp < totalTime)
        {
            if (intervalIndex < m_visionTrapRespawnDatas.Length)
            {
                interval = m_visionTrapRespawnDatas[intervalIndex].m_interval;
                count = m_visionTrapRespawnDatas[intervalIndex].m_count;
                intervalIndex++;
            }
            else
            {
                interval = m_visionTrapRespawnDatas[m_visionTrapRespawnDatas.Length - 1].m_interval;
                count = m_visionTrapRespawnDatas[m_visionTrapRespawnDatas.Length - 1].m_count;
            }
            cEvent = new TimerEvent();
            cEvent.m_time = cTimeStamp + interval + (m_keyId++ * 0.00001f);
            cEvent.m_eventType_Index = 2;
            cEvent.m_id = count;
            cTimeStamp = cEvent.m_time;
            timeSortList.Add(cTimeStamp, cEvent);
        }
    }

    private void RegistAllEvent(ref SortedList<float, TimerEvent> timeSortList)
    {
        // Enumerates in ascending key order, so GameTimer's queue holds the earliest event first.
        foreach (KeyValuePair<float, TimerEvent> bakedEvents in timeSortList)
        {
            m_gameTimer.m_eventQue.Enqueue(bakedEvents.Value);
        }
    }

    public void RegisitListInfo(ArenaMobTypeDataInfo arenaMobDataInfo)
    {
        // The order of this list is the letter mapping in CreateMob: 'A' is index 0, 'B' index 1
        // and so on.
        m_arenaMobTypeDataList.Add(arenaMobDataInfo);
    }

    public void PushArenaTypeMobInfo(ArenaWaveMobDataInfo typeMobInfo)
    {
        m_arenaMobWaveInfoList.Add(typeMobInfo);
    }

    public void PushArenaTypePcInfo(ArenaWavePcDataInfo typePcInfo)
    {
        m_arenaPcWaveInfoList.Add(typePcInfo);
    }

    public void MissionSuccess(object boxingObj)
    {
        // Ignored unless Running, so success cannot follow a timeout or failure. The boxed value
        // is a float of passed timer time.
        if (missionState != MissionState.Running)   
            return;
        
        m_totalGameTime = (float)boxingObj;

        resultPanel.lastActiveMissionState = MissionState.Success;

        MissionSceneMain missionScene = SystemManager.Instance.sceneMain as MissionSceneMain;
		missionScene.m_RuleMgr.StartMissionSuccessProc();
    }

    public void MissionTimeOut(object boxingObj)
    {
        // Reached from GameTimer's end callback and from UpdateRule when remainSec runs out. It is
        // also ignored once the rule manager already records a success state.
        MissionRuleManager missionRuleMgr = (SystemManager.Instance.sceneMain
            as MissionSceneMain).m_RuleMgr;

        DebugUtil.Warning("Current MissionSuccessState : " + missionRuleMgr.missionSuccess, false);
        
        //이미 미션 달성시 타임아웃 처리 안하기.
        if (missionState != MissionState.Running || missionRuleMgr.missionSuccess != MissionRuleManager.MissionSuccessState.none)
            return;

        // The pause button goes off before the result sequence starts.
        EnablePauseButton(false);

        missionState = MissionState.TimeOut;

        m_totalGameTime = (float)boxingObj;

        CheckAndResetReward();
        m_timeoutSplashPanel.BringIn();
        StartCoroutine(ShowResultAfterDelay());
        m_limitEndCall = true;
    }

    /// <summary>
    /// Runs once from any state other than Fail, taking the game time from the timer.
    /// </summary>
    public void MissionFailed()
    {
        if (missionState != MissionState.Fail)
        {
            missionState = MissionState.Fail;
            m_totalGameTime = m_gameTimer.passedTime;
            CheckAndResetReward();
            m_endSplashPanel.BringIn();
            StartCoroutine(ShowResultAfterDelay());
            UISoundManager.instance.PlayUIAdditionalSound(UIAdditionalSound.ARENA_INTRO);
        }
    }

    private IEnumerator ShowResultAfterDelay()
    {
        // Records the final state on the result panel and pauses the scene before the wait, so the
        // splash shows first.
        resultPanel.lastActiveMissionState = missionState;
        SystemManager.Instance.sceneMain.pause = true;
        yield return new WaitForSeconds(c_dealyBeforeTimeoutResult);
        resultPanel.ShowClearPanel();
    }

    private void EnablePauseButton(bool value)
    {
        BaseUiController uicontroller = UIPanelManager.instance.GetComponent<BaseUiController>();
        uicontroller.infoPanel.EnablePauseButton(value);
    }
    
    //GameTimer 등에서 처리되는 이벤트 콜백입니다.
    public void TimerEventCB(TimerEvent cEvent)
    {
        // Wave event handler; it is skipped until a load path has set m_scenemain.
        if( m_scenemain == null )
            return;

        int mobSpawnIndex = cEvent.m_id;
        // Example: 203/100 is 2, so enemy PC sub index 3; 105/100 is 1, so CreateMob(5).
        if ((mobSpawnIndex / 100) > 1)
        {
            m_curEnemyMainID = cEvent.m_id;
            m_curEnemySubIndex = m_curEnemyMainID % 100;
            RespawnEnemyPC();
        }
        else
        {
            m_curMobMainID = cEvent.m_id;
            m_curMobSubIndex = m_curMobMainID % 100;
            CreateMob(m_curMobSubIndex);
        }

        // Counted even when the enemy cache is empty and no PC appears.
        m_remainWaveEventCount--;
    }

    public void OnMysteryBoxEventCB(TimerEvent cEvent)
    {
        if (m_mysteryBox_Instance == null)
            return;
        // The type comes from the event id. The point is drawn around the chosen center, with a
        // radius of half the center's scale magnitude.
        MysteryBoxType mysteryBoxTypeIndex = (MysteryBoxType)cEvent.m_id;
        Transform trans = GetMysteryCenterPos();

        Vector3 randomPos = SystemUtil.GetRandomIntersectForMove(trans.position, 1f, 0f, trans.localScale.magnitude / 2f, Physics_CastType.RayCast, m_userlayMask);

        GameObject mysteryBoxGO = Instantiate(m_mysteryBox_Instance) as GameObject;
        MysteryBoxTrigger mysteryBoxTrigger = mysteryBoxGO.GetComponent<MysteryBoxTrigger>();
        mysteryBoxTrigger.Init(randomPos, mysteryBoxTypeIndex);
    }

    public void OnVisionTrapEventCB(TimerEvent cEvent)
    {
        if (m_visionGuard_Instance == null)
            return;
        // Spawns m_id traps, none when it is 0 or below. Each takes its own point around the
        // player's current position, between the two distance settings, and a random yaw.
        for (int i = cEvent.m_id; i > 0; i--)
        {
            Vector3 playerPos = SystemManager.Instance.userInfo.user.transform.position;
            Vector3 randomPos = SystemUtil.GetRandomIntersectForMove(playerPos, 1f,
                m_visionTrapInDistanceFromPlayer, m_visionTrapOutDistanceFromPlayer, Physics_CastType.RayCast, m_userlayMask);
            GameObject visionTrapGO = Instantiate(m_visionGuard_Instance) as GameObject;
            visionTrapGO.transform.position = randomPos;
            // The int overload gives 0 to 359 degrees.
            visionTrapGO.transform.Rotate(Vector3.up, UnityEngine.Random.Range(0, 360));

            VisionGuard visionGuard = visionTrapGO.GetComponent<VisionGuard>();
            visionGuard.Activate(Char_Identity.Player, m_visionTrapSetting);
        }
    }

    private Transform GetMysteryCenterPos()
    {
        // With no configured centers, the player's transform is used as the center.
        if (m_mysteryCenter.Length == 0)
            return SystemManager.Instance.userInfo.user.transform;
        return m_mysteryCenter[UnityEngine.Random.Range(0, m_mysteryCenter.Length)];
    }

    public void CreateMob(int indexMob)
    {
        ArenaWaveMobDataInfo waveMobInfo = m_arenaMobWaveInfoList[indexMob];
        int mobIndex = 0; //몬스터의 몹리스트의 인덱스 체먼
        int pind = 1;// 몬스터의 파라미터정보의 인덱스 체번 
        // Weighted pick: a roll from 0 to 99 is compared with running sums of the wave's type
        // rates in the dictionary's enumeration order. The first sum above the roll picks the type
        // letter.
        int randomVal = UnityEngine.Random.Range(0, 100);
        float rateSum = 0;
        Dictionary<char, float>.Enumerator etr = new Dictionary<char, float>.Enumerator();
        etr = waveMobInfo.m_MobTypeRates.GetEnumerator();
        while( etr.MoveNext() )
        {
            // Example: rates A 30 then B 70 with roll 45 miss at 30 and pass at 100, so B, gap 1,
            // type list entry 1. If no sum passes, mobIndex stays 0 and pind stays 1.
            rateSum += etr.Current.Value;
            if (randomVal < rateSum)
            {
                int gap = etr.Current.Key - 'A';

                mobIndex = m_arenaMobTypeDataList[gap].m_mobIndex;
                try
                {
                    // A letter missing from m_MonParams throws KeyNotFoundException; it is logged
                    // and pind keeps 1.
                    pind = waveMobInfo.m_MonParams[etr.Current.Key];
                }
                catch
                {
                    DebugUtil.Error("param error! indexMob = " + indexMob + ", key = " + etr.Current.Key, false);
                }
                break;
            }
        }
        
        // Position values are 1-based: 1 picks m_mobGenTrans[0].
        Transform spawnposTrans = m_scenemain.m_mobGenTrans[waveMobInfo.m_PositionValue - 1];
        
        NpcLoadParameter param = new NpcLoadParameter();
        param.NpcTypeID = mobIndex;
        // Offsets each spawn by up to 1.2 units in any direction, vertical included.
        Vector3 random = UnityEngine.Random.insideUnitSphere * 1.2f;
        param.pos = spawnposTrans.position + random;
        param.rot = spawnposTrans.rotation;
        param.cbFunc = NpcLoadCompleteCB;
        param.parent = m_scenemain.npcMgr.transform;
        param.paramID = pind;
        param.boxingObj = indexMob;
        // Started by name as a coroutine on the generator; NpcLoadCompleteCB receives the created
        // object.
        m_generator.StartCoroutine("CreateNpc", (object)param);
    }

    public void RespawnEnemyPC()
    {
        EnemyPCInfo enemyPC = m_enemyPcCashMgr.PopEnemy();
        // An empty cache means no enemy PC for this event.
        if (enemyPC == null)
            return;

        // 리스폰 리마인 줄어든 이후의 값으로 체크하기 때문에 이렇게 구조를 바꿉니다.
        int killCount = m_EnemyPcMaxResurrect - enemyPC.resurectionRemain;
        // Example: max 2 and remain 1 give 1, so defense up; remain 0 gives 2, so attack and size
        // up. Any other value gives no buff.
        switch (killCount)
        {
            case 1:
                LifeConditionBufEffect.Affect(3600.0f, enemyPC, BUFF_Type.DP_UP, m_deffencePointUpValue, 0.0f);
                break;
            case 2:
                LifeConditionBufEffect.Affect(3600.0f, enemyPC, BUFF_Type.AP_UP, m_attackPointUpValue, m_sizeUpValue);
                break;
        }

        m_enemyInfo.ShowEnemyInfo(enemyPC);

        ui_stringTbl uist = DefaultDBAccessor.Instance.UIStringTable;
        string message = uist.GetPreloadedRow(4202).text;
        m_arenaMessage.ShowMessage(message, (int)ArenaMessagePanelController.ArenaSignalType.EnemySpown);
    }

    public void NpcLoadCompleteCB(GameObject obj, object boxingObj)
    {
        // Each mob created by CreateMob attacks automatically with a 100 unit find range and drops
        // stars but no items or coins.
        NpcInfo npcInfo = obj.GetComponent<NpcInfo>();
        npcInfo.fsmAgent.autoAttack = true;
        npcInfo.fsmAgent.findRange = 100.0f;
        npcInfo.m_itemDropMode = false;
        npcInfo.m_coinDropMode = false;
        npcInfo.m_starDropMode = true;
    }

    public void OnArenaEnemyKilled(BaseCharInfo killedCharInfo)
    {
        if (missionState == MissionState.Running)
        {
            EnemyPCInfo enemyPcInfo = killedCharInfo as EnemyPCInfo;
            // Example: a 15 second bonus moves an end of 70 to 85.
            m_limitEndTime += enemyPcInfo.addArenaTime;
			m_enemyPcKillCount.value += 1;
            AddComboAndScore();
            ui_stringTbl uist = DefaultDBAccessor.Instance.UIStringTable;
            string message = uist.GetPreloadedRow(4203).text;
            // The table text takes the bonus as whole seconds in {0}.
            string timeBonusMessage = string.Format(message, (int)(enemyPcInfo.addArenaTime));
            m_arenaMessage.ShowMessage(timeBonusMessage, (int)ArenaMessagePanelController.ArenaSignalType.TimeBonus);
            m_arenaMessage.PlayRivalKillSound();
            
            // 자동팝업 추가.
            ArenaDataRepository arenaData = SystemManager.Instance.arenaData;
            int currenetKillCount = (int)m_enemyPcKillCount;
            // Only kill counts with a reward tier open the popup. m_lastReward, m_nextReward and
            // the game time are refreshed before Popup(this).
            if (arenaData.HasRewardInfoForKillCount(currenetKillCount))
            {
                m_lastReward = arenaData.GetRewardInfo(currenetKillCount);
                m_nextReward = arenaData.GetNextRewardInfo(currenetKillCount);

                m_totalGameTime = m_gameTimer.passedTime;

                m_arenaRewardPanel.Popup(this);
            }
        }
    }

    public void OnArenaMobKilled(BaseCharInfo killedCharInfo, int remainCount)
    {
        if (missionState == MissionState.Running)
        {
            // Kills of any other job are not counted.
            if (killedCharInfo.Job != PC_JOB.MONSTER)
                return;
            m_mobKillCount++;
            AddComboAndScore();
            // Success needs no remaining mobs and no wave events still to fire. GameEnd then stops
            // the timer.
            if (remainCount == 0 && m_remainWaveEventCount == 0)
            {
                // 성공 
                MissionSuccess(m_gameTimer.passedTime);
                m_gameTimer.GameEnd();
            }
        }
    }

    private void AddComboAndScore()
    {
        // OnCombo runs first, so the kill counts toward its own bonus: the first kill gives 200,
        // the second chained kill 220, the third 240.
        OnCombo();
        m_mobKillScore.value += 200 + ((int)m_comboCount * 20);
        UpdateScore();
    }

    protected void OnCombo()
    {
        m_comboCount.value += 1;
        m_comboSetTime = Time.time;

        // Shown only from the second chained kill, when the count reaches 1.
        if (m_comboPanel != null && (int)m_comboCount > 0)
        {
            m_comboPanel.ShowComboCount((int)m_comboCount);
        }
    }

    protected void UpdateCombo()
    {
        // Skips the check at zero. Otherwise, once m_comboResetTime seconds pass since the last
        // OnCombo, the count returns to -1 so the next kill makes it 0.
        if ((int)m_comboCount == 0)
            return;

        float deltaTimeFromLastHit = Time.time - m_comboSetTime;
        if (deltaTimeFromLastHit < m_comboResetTime)
            return;

        m_comboCount.value = -1;
    }

    public int PreGetComboIndex()
    {
        // Uses the combo the next kill would make. Example: count 4 checks 5 against each
        // min..max, and index 0 is the fallback.
        int preGetCount = ((int)m_comboCount) + 1;
        for (int i = 0; i < m_comboBounds.Length; i++)
        {
            if (preGetCount >= m_comboBounds[i].min && preGetCount <= m_comboBounds[i].max)
                return i;
        }
        return 0;
    }

    public void UpdateStarScore(int score)
    {
        // Replaces the star score rather than adding to it.
        m_starScore.value = score;
        UpdateScore();
    }

    private void UpdateScore()
    {
        m_arenaInfo.ShowScore(totalbasicScore);
    }

    private AranaBonusIndex GetAranaBonusIndexByHeroLevel()
    {
        // Returns the first tier whose ceiling is above the hero's level; level 999 and above
        // falls back to First.
        int heroLv = m_player.Level;

        if( heroLv < m_arenaBonusDict[AranaBonusIndex.First].m_level)
            return AranaBonusIndex.First;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Second].m_level)
            return AranaBonusIndex.Second;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Third].m_level)
            return AranaBonusIndex.Third;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Fourth].m_level)
            return AranaBonusIndex.Fourth;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Fifth].m_level)
            return AranaBonusIndex.Fifth;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Sixth].m_level)
            return AranaBonusIndex.Sixth;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Seventh].m_level)
            return AranaBonusIndex.Seventh;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Eighth].m_level)
            return AranaBonusIndex.Eighth;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Ninth].m_level)
            return AranaBonusIndex.Ninth;
        else if (heroLv < m_arenaBonusDict[AranaBonusIndex.Tenth].m_level)
            return AranaBonusIndex.Tenth;

        return AranaBonusIndex.First;
    }

    private void CheckAndResetReward()
    {
        SystemManager sysmgr = SystemManager.Instance;
        // Keeps m_lastReward only when no tier lies beyond the current kill count; otherwise it
        // falls back to the tier 0 reward.
        if (sysmgr.arenaData.GetNextRewardInfo((int)m_enemyPcKillCount) != null)
        {
            m_lastReward = sysmgr.arenaData.GetRewardInfo(0);
        }
    }

    private void OnGUI()
    {
        DebugUtil.ProcAlert(ref m_errString);       
    }

    public bool ArenaDisappearCallBack(BaseCharInfo charInfo)
    {
        // With no resurrections left it returns true without caching. Otherwise it uses one, puts
        // the enemy back in the cache for a later RespawnEnemyPC, and returns false.
        EnemyPCInfo enemyInfo = charInfo as EnemyPCInfo;
        if (enemyInfo.resurectionRemain < 1)
        {
            return true;
        }
        enemyInfo.resurectionRemain--;
        m_enemyPcCashMgr.PushToCash(enemyInfo);
        return false;
    }
}
