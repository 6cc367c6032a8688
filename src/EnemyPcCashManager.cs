/*
 * A pool of enemy player characters for arena waves. Init stores the repository, generator, wave
 * table, kill observer, disappear callback and resurrection cap. RegistCash then starts one load
 * per repository enemy, each placed far below its spawn point. EnemyLoadCompleteCB configures each
 * loaded enemy from repository and wave data, hides it and queues it, and loading ends once all
 * are queued. PopEnemy lifts the next enemy to spawn height and activates it. PushToCash
 * resurrects a defeated enemy, picks the wave row for its next life, and requeues it below the new
 * spawn point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyPcCashManager
{
    private ArenaDataRepository m_repository;
    private NpcGenerator m_generator;
    private Queue<EnemyPCInfo> m_enemyInfoQue = new Queue<EnemyPCInfo>();
    private List<ArenaWavePcDataInfo> m_arenaPcWaveInfoList;
    private ArenaEnemyKillObserver m_timeAddObserver;
    /// <summary>
    /// Set by RegistCash and cleared by the load callback that fills the queue.
    /// </summary>
    private bool m_cashLoading = false;
    public bool cashLoading { get { return m_cashLoading; } }
    DisappearCallBack m_disappearCB;

    int m_EnemyPcMaxResurrect;

    /// <summary>
    /// Pooled enemies are kept this far below their spawn point; PopEnemy adds it back.
    /// </summary>
    static float andromedaHeight = 1000.0f;

    private Transform[] m_mobGenTrans;


    public void Init(ArenaDataRepository repository, NpcGenerator generator, List<ArenaWavePcDataInfo> arenaPcWaveInfoList, ArenaEnemyKillObserver timeAddObserver, DisappearCallBack disappearCB, int maxResurrect)
    {
        m_repository = repository;
        m_generator = generator;
        m_arenaPcWaveInfoList = arenaPcWaveInfoList;
        m_timeAddObserver = timeAddObserver;
        m_disappearCB = disappearCB;
        m_EnemyPcMaxResurrect = maxResurrect;
    }

    public void RegistCash(Transform[] mobGenTrans,Transform parent)
    {
        m_cashLoading = true;
        m_enemyInfoQue.Clear();
        m_mobGenTrans = mobGenTrans;

        Transform transform;
        Vector3 vertical = Vector3.zero;
        ArenaWavePcDataInfo pcWaveInfo = null;
        // Wave rows are read with the repository index, so the first N rows of the wave list hold
        // each enemy's first life.
        for (int j = 0; j < m_repository.enemyPcInfoList.Count; j++)
        {
            pcWaveInfo = m_arenaPcWaveInfoList[j];
            transform = m_mobGenTrans[pcWaveInfo.m_PositionValue - 1];

            EnemyPCLoadParameter loadInfo = new EnemyPCLoadParameter();
            loadInfo.job = m_repository.enemyPcInfoList[j].m_job;
            vertical = Random.insideUnitSphere * 1.2f;
            // Zeroing y flattens the offset to a horizontal disc of radius 1.2.
            vertical.y = 0.0f;
            loadInfo.pos = transform.position + vertical;
            loadInfo.pos.y -= andromedaHeight;
            loadInfo.rot = transform.rotation;
            loadInfo.cbFunc = EnemyLoadCompleteCB;
            loadInfo.parent = parent;
            // The repository index rides in boxingObj so the callback can find this enemy's data.
            loadInfo.boxingObj = j;

            m_generator.StartCoroutine("CreateEnemyPc", loadInfo);
        }
    }

    public void EnemyLoadCompleteCB(GameObject obj, object boxingObj)
    {
        int idx = (int)boxingObj;
        EnemyPCInfo enemyInfo = obj.GetComponent<EnemyPCInfo>();
        enemyInfo.m_itemDropMode = false;
        enemyInfo.m_coinDropMode = false;

        NpcFSMAgent enemyFSMAgent = (NpcFSMAgent)enemyInfo.fsmAgent;
        enemyFSMAgent.autoAttack = true;
        enemyFSMAgent.findRange = 100f;

        enemyInfo.Level = m_repository.enemyPcInfoList[idx].m_level;
        enemyInfo.name = m_repository.enemyPcInfoList[idx].m_name;
        enemyInfo.uIdx = m_repository.enemyPcInfoList[idx].m_uIdx;
        enemyInfo.charName = enemyInfo.name;

        enemyInfo.pictureURL = m_repository.enemyPcInfoList[idx].m_imageURL;

        ActiveSkillManager aSkillMgr = enemyInfo.reactor.activeSkilManager;
        PassiveSkillManager pSkillMgr = enemyInfo.reactor.passiveSkilManager;
        foreach (var skillInfo in m_repository.enemyPcInfoList[idx].m_skills)
        {
            // Active skills go into the next free slot, totalSkillCount; every other skill goes to
            // the passive manager.
            if (skillInfo.sType == Skill_Type.ACTIVE)
                aSkillMgr.LoadSkill(enemyInfo, aSkillMgr.totalSkillCount, skillInfo.code);
            else
                pSkillMgr.InsertSkill(skillInfo);
        }

        ItemManager iMgr = enemyInfo.reactor.itemMgr;
        iMgr.InitializeFromUserInfo(enemyInfo);
        foreach (var Item in m_repository.enemyPcInfoList[idx].m_items)
        {
            ClientItemData cItem = new ClientItemData(Item);
            iMgr.TryPushEquip(cItem.iid, cItem, false);
        }
        // Parameters are reset only after skills and items are in place.
        enemyInfo.ResetParameter();

        ArenaWavePcDataInfo pcWaveInfo = m_arenaPcWaveInfoList[idx];

        enemyFSMAgent.outsideSkillPercent = pcWaveInfo.m_RangeSkillRateValue;
        enemyFSMAgent.insideSkillPercent = pcWaveInfo.m_MeleeSkillRateValue;

        //add time
        enemyInfo.addArenaTime = pcWaveInfo.m_AddTime;
        enemyInfo.addObserver(m_timeAddObserver);

        // The enemy stays hidden until PopEnemy activates it.
        enemyInfo.gameObject.SetActive(false);

        enemyInfo.fsmAgent.disappearCB = m_disappearCB;

        enemyInfo.resurectionRemain = m_EnemyPcMaxResurrect;

        m_enemyInfoQue.Enqueue(enemyInfo);

        // The callback that brings the queue up to the repository count ends loading and hides the
        // whole pool again.
        if (m_enemyInfoQue.Count >= m_repository.enemyPcInfoList.Count)
        {
            Debug.Log("Cash Loading OK");
            DeActiveAll();
            m_cashLoading = false;
        }
    }

    public void DeActiveAll()
    {
        Queue<EnemyPCInfo>.Enumerator iter = m_enemyInfoQue.GetEnumerator();

        while (iter.MoveNext())
        {
            iter.Current.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Returns null when the pool is empty.
    /// </summary>
    public EnemyPCInfo PopEnemy()
    {
        if (m_enemyInfoQue.Count == 0)
            return null;

        EnemyPCInfo info = m_enemyInfoQue.Dequeue();

        Vector3 pos = info.transform.position;
        pos.y += andromedaHeight;
        info.transform.position = pos;
        
        // Re-enables auto attack, which PushToCash switched off.
        info.fsmAgent.autoAttack = true;
        info.gameObject.SetActive(true);
        return info;
    }

    public void PushToCash(EnemyPCInfo enemyInfo)
    {
        NpcFSMAgent fsmAgent = (NpcFSMAgent)enemyInfo.fsmAgent;
        fsmAgent.autoAttack = false;
        enemyInfo.gameObject.SetActive(false);

        enemyInfo.DoResurrect();

        // Finds the repository entry by both uIdx and job; if none matches, index ends equal to
        // the count.
        int index = 0;
        for (; index < m_repository.enemyPcInfoList.Count; index++)
        {
            if (m_repository.enemyPcInfoList[index].m_uIdx == enemyInfo.uIdx
                && m_repository.enemyPcInfoList[index].m_job == enemyInfo.Job)
                break;
        }

        // The wave list holds one block of N rows per life. With a cap of 3, 1 life remaining, 4
        // enemies and index 2, the row is (3-1)*4+2 = 10.
        int arenaPcDataIndex = (m_EnemyPcMaxResurrect - enemyInfo.resurectionRemain) * m_repository.enemyPcInfoList.Count + index;

        ArenaWavePcDataInfo pcWaveInfo = m_arenaPcWaveInfoList[arenaPcDataIndex];


        Transform transform = m_mobGenTrans[pcWaveInfo.m_PositionValue - 1];
        Vector3 vertical = Random.insideUnitSphere * 1.2f;
        vertical.y = 0.0f;
        vertical = transform.position + vertical;
        vertical.y -= andromedaHeight;

        enemyInfo.transform.position = vertical;


        // Registers the enemy again with the scene's NPC manager.
        SystemManager.Instance.characterSceneMain.npcMgr.Add(enemyInfo);
        fsmAgent.outsideSkillPercent = pcWaveInfo.m_RangeSkillRateValue;
        fsmAgent.insideSkillPercent = pcWaveInfo.m_MeleeSkillRateValue;

        //add time
        enemyInfo.addArenaTime = pcWaveInfo.m_AddTime;
        enemyInfo.addObserver(m_timeAddObserver);

        m_enemyInfoQue.Enqueue(enemyInfo);
    }
}
