/*
 * Builds bitmasks for which nav mesh areas each player job may walk on, plus physics-layer masks
 * for ground, NPCs and a player-friendly group. Awake must run first. It turns each named nav mesh
 * layer into a single bit, ORs those bits into a total and copies that total into every job entry.
 * Regist writes a job's mask into an agent once. The toggle methods later edit only the stored
 * masks, which NavPathAgent reads again through GetLayerMask on every path calculation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NavAgentManger : MonoBehaviour {
    private const int c_maxNavAgentTaskPerFrame = 5;
    private const int c_taskListHoldingFrame = 3;

    private HashSet<NavMeshAgent> m_agents = new HashSet<NavMeshAgent>();

    /// <summary>
    /// Union of the nav mesh layer bits currently switched on; NavMeshLayerOnOff keeps it in step
    /// with every job mask.
    /// </summary>
    private int m_TotalLayerMask = 0;
    /// <summary>
    /// Awake fills this with one single-bit mask for each of nine NavLayerIDs; any other ID makes
    /// the toggle methods throw KeyNotFoundException.
    /// </summary>
    Dictionary<NavLayerID, int> m_layerMaskDict = new Dictionary<NavLayerID, int>();
    /// <summary>
    /// Indexed by (int)PC_JOB; Awake overwrites every entry with the total mask, so values set in
    /// the inspector do not survive.
    /// </summary>
    [SerializeField]
    private int[] m_jobLayerMask = new int[(int)PC_JOB.COUNT];

    //path calulate task stuff
    private Queue<NavPathAgent> m_taskQueue = new Queue<NavPathAgent>();
    private HashSet<NavPathAgent> m_agentsInQueue = new HashSet<NavPathAgent>();
    private HashSet<NavPathAgent> m_taskGranted = new HashSet<NavPathAgent>();

    private int m_Ground_layerMask = 0;
    public int Ground_layerMask { get { return m_Ground_layerMask; } }

    private int m_Npc_layerMask = 0;
    public int Npc_layerMask { get { return m_Npc_layerMask; } }

    private int m_pcFriendly_layerMask = 0;
    public int pcFriendly_layerMask { get { return m_pcFriendly_layerMask; } }


    void Awake()
    {
        //레이어 마스크 정보 초기화
        int index = 0;
        index = NavMesh.GetNavMeshLayerFromName("Default");
        // A layer index n becomes the bit 1 << n; for example, index 3 gives 8.
        m_layerMaskDict[NavLayerID.Default] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Default];

        index = NavMesh.GetNavMeshLayerFromName("Jump");
        m_layerMaskDict[NavLayerID.Jump] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Jump];

        index = NavMesh.GetNavMeshLayerFromName("Door");
        m_layerMaskDict[NavLayerID.Door] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door];

        index = NavMesh.GetNavMeshLayerFromName("ConditionJob");
        m_layerMaskDict[NavLayerID.ConditionJob] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.ConditionJob];

        index = NavMesh.GetNavMeshLayerFromName("Door_1");
        m_layerMaskDict[NavLayerID.Door_1] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door_1];

        index = NavMesh.GetNavMeshLayerFromName("Door_2");
        m_layerMaskDict[NavLayerID.Door_2] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door_2];

        index = NavMesh.GetNavMeshLayerFromName("Door_3");
        m_layerMaskDict[NavLayerID.Door_3] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door_3];

        index = NavMesh.GetNavMeshLayerFromName("Door_4");
        m_layerMaskDict[NavLayerID.Door_4] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door_4];

        index = NavMesh.GetNavMeshLayerFromName("Door_5");
        m_layerMaskDict[NavLayerID.Door_5] = 1 << index;
        m_TotalLayerMask |= m_layerMaskDict[NavLayerID.Door_5];

        // Every job starts with the same mask; per-job differences come only from
        // ConditionJobLayerOnOff.
        for (int i = 0; i < m_jobLayerMask.Length; i++)
        {
            m_jobLayerMask[i] = m_TotalLayerMask;
        }

        index = LayerMask.NameToLayer("Ground");
        m_Ground_layerMask = 1 << index;

        index = LayerMask.NameToLayer("NPC");
        m_Npc_layerMask = 1 << index;

        index = LayerMask.NameToLayer("Char");
        // index & 31 keeps the shift inside 0..31; C# already masks an int shift count this way,
        // so the bit matches a plain shift.
        m_pcFriendly_layerMask |= (1 << (index & 31));
        index = LayerMask.NameToLayer("Follower");
        m_pcFriendly_layerMask |= (1 << (index & 31));
        index = LayerMask.NameToLayer("ProtectObject");
        m_pcFriendly_layerMask |= (1 << (index & 31));
    }

    /// <summary>
    /// An out-of-range job is only logged, and the array read that follows then throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int GetLayerMask(PC_JOB job)
    {
        if((int)job < 0 || job >= PC_JOB.COUNT)
           DebugUtil.Error("NavAgentManger:GetlayerMask error job = " + job.ToString());
        return m_jobLayerMask[(int)job];
    }

    /// <summary>
    /// Copies the job mask into the agent once and tracks it; later toggles change the stored masks
    /// but not this agent's walkableMask. A second registration of the same agent logs a warning
    /// and returns false.
    /// </summary>
    public bool Regist(NavMeshAgent agent, PC_JOB job)
    {
        if (m_agents.Contains(agent))
        {
            DebugUtil.Warning("NavAgentManger:Regist Error " + agent.name + " is already have!");
            return false;
        }

        agent.walkableMask = GetLayerMask(job);
        m_agents.Add(agent);
        return true;
    }

    public bool UnRegist(NavMeshAgent agent)
    {
        if (!m_agents.Contains(agent))
        {
            DebugUtil.Warning("NavAgentManger:UnRegist Error " + agent.name + " is no have!");
            return false;
        }

        m_agents.Remove(agent);
        return true;
    }

    public bool have(NavMeshAgent agent)
    {
        return m_agents.Contains(agent);
    }

    /// <summary>
    /// Sets or clears one layer bit in the total and in every job mask. For example, turning
    /// ConditionJob on sets it for all jobs, replacing whatever ConditionJobLayerOnOff chose per
    /// job.
    /// </summary>
    public void NavMeshLayerOnOff(NavLayerID navLayerID, bool on)
    {
        if (on)
        {
            m_TotalLayerMask |= m_layerMaskDict[navLayerID];

            for (int index = 0; index < m_jobLayerMask.Length; index++)
            {
                m_jobLayerMask[index] |= m_layerMaskDict[navLayerID];
            }
        }
        else
        {
            m_TotalLayerMask &= ~m_layerMaskDict[navLayerID];

            for (int index = 0; index < m_jobLayerMask.Length; index++)
            {
                m_jobLayerMask[index] &= ~m_layerMaskDict[navLayerID];
            }
        }
    }

    /// <summary>
    /// Changes only one job's ConditionJob bit and leaves the total alone.
    /// </summary>
    public void ConditionJobLayerOnOff(PC_JOB job, bool on)
    {
        if (on)
        {
            m_jobLayerMask[(int)job] |= m_layerMaskDict[NavLayerID.ConditionJob];
        }
        else
        {
            m_jobLayerMask[(int)job] &= ~m_layerMaskDict[NavLayerID.ConditionJob];
        }
    }

} 
