/*
 * Moves a character with a NavMeshAgent that is created on first use, and reports arrival to the
 * character's state machine. MoveToPoint and MoveToGameObject set a destination and raise
 * m_running. Each Update then measures the distance to the agent's destination. Once that distance
 * is inside the stopping distance, StopPoint pushes an Arrive or Inspect message into the current
 * FSM state, halts the agent and restores any temporary speed and acceleration. StopPath halts in
 * the same way but sends no message, and Update calls it every frame while the character is not
 * alive. ProcessDestObject chooses between acting at once and pathing toward a target first.
 */
using UnityEngine;
// 改移动导航系统---主角 和 NPC所用agent-----isHero
// move the navigation system--- the agent of the main character and NPC-----isHero
[AddComponentMenu("Scripts/Animus/Navigation/Base Path Agent")]

public class BasePathAgent : IPathAgent
{
    /// <summary>
    /// Default speed given to a newly created agent. GetSpeed and GetDefaultSpeed both return it,
    /// even while a temporary speed is applied.
    /// </summary>
    [SerializeField]
    private float m_speed = 4.0f;

    [SerializeField]
    private float m_acceleration = 8.0f;

    /// <summary>
    /// These hold the agent's values from before a temporary override. Zero marks that no override
    /// is pending, which is what SetTempSpeed and the release methods test.
    /// </summary>
    private float m_backupSpeed;
    private float m_backupAcceleration;

    [SerializeField]
    private Color m_GizmoPathLineColor = Color.blue;

    /// <summary>
    /// Created lazily by navAgent. DestroyNavAgent sets it back to null, so the next navAgent
    /// access builds and registers a fresh agent.
    /// </summary>
    private NavMeshAgent agent_ = null;
    private Animation anim_ = null;
    /// <summary>
    /// Optional marker set through SetDestPosMark. It is moved to each new destination and stopped
    /// on arrival.
    /// </summary>
    private PointMark m_destPosMark = null;
    /// <summary>
    /// True from a new destination until StopPoint or StopPath. It gates the arrival check in
    /// Update and decides whether a repeated move request restarts the path.
    /// </summary>
    private bool m_running = false;
    /// <summary>
    /// Target of MoveToGameObject, and null for point moves. StopPoint reads it to pick the message
    /// type and target.
    /// </summary>
    private RunTimeLoadable m_DestObj = null;

    public NavMeshAgent navAgent
    {
        get
        {
            // Built on first access, so the GameObject must carry a CharacterController, whose
            // radius and height are copied, and a BaseCharInfo, whose Job goes to the
            // registration.
            if (agent_ == null)
            {
                CharacterController charController = GetComponent<CharacterController>();

                agent_ = gameObject.AddComponent<NavMeshAgent>();
                // The new agent is registered with navAgentMgr under the character's Job.
                SystemManager.Instance.navAgentMgr.Regist(agent_, GetComponent<BaseCharInfo>().Job);

                // agent_ is already assigned at this point, so navAgent returns it directly and
                // these lines configure the new agent without re-entering the creation branch.
                navAgent.updatePosition = true;
				navAgent.radius = charController.radius;
				navAgent.height = charController.height;
                navAgent.angularSpeed = 3600000;    // set to big value to avoid turing lag

                // setup default speed
                navAgent.speed = m_speed;
				navAgent.acceleration = m_acceleration;
            }
            return agent_;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    private void Update()
    {
        // This runs every frame. A dead character therefore keeps its agent stopped, and a pending
        // arrival is dropped without a message because m_running becomes false.
        if (!m_CharInfo.alive)
        {
            StopPath();
        }

        // Arrival uses straight-line distance from the transform to the agent's destination, not
        // remaining path length. For example, with stoppingDistance 1.5 and the destination 1.2
        // away, the move ends even if the route around a wall is longer.
        if (m_running && CheckStopCondition())
        {
            StopPoint();
            return;
        }
    }

    private void OnDrawGizmos()
    {
       
        Vector3 posOffSet = transform.position;
        posOffSet.y += 1;

        Gizmos.color = m_GizmoPathLineColor;
        // Uses agent_ rather than navAgent, so drawing in the editor never creates an agent;
        // nothing is drawn before one exists.
        if (agent_ != null)
        {
            Vector3 endPos = Vector3.zero;
            // For n corners this draws n-1 segments, so a path with one corner draws nothing.
            for (int i = 0; i < agent_.path.corners.Length; ++i)
            {
                if (i + 1 < agent_.path.corners.Length)
                {
                    endPos = agent_.path.corners[i + 1];
                    Gizmos.DrawLine(navAgent.path.corners[i], endPos);
                }
            }
        }
    }

    void OnDestroy()
    {
        DestroyNavAgent();
    }

    /// <summary>
    /// Also called from OnDestroy. Any navAgent access after this adds a new NavMeshAgent
    /// component.
    /// </summary>
    public void DestroyNavAgent()
    {
        GameObject.Destroy(agent_);
        agent_ = null;
    }

    public override void MoveToPoint(Vector3 dest, float stopDistance, bool needTargetClear)
    {
        // Only x and z are compared. While running toward (5,0,5), a request for (5,2,5) keeps the
        // current path; any other request restarts from a stopped, reset agent.
        if (!m_running || navAgent.destination.x != dest.x || navAgent.destination.z != dest.z)
        {
            // Clearing the object target makes arrival report a plain Arrive with no target.
            m_DestObj = null;
            if (m_destPosMark != null)
            {
                m_destPosMark.SetPos(dest);
            }
            // Stop and ResetPath discard the old route before the new one is set. updateRotation
            // is turned back on because StopPoint and StopPath switch it off.
            navAgent.Stop();
            navAgent.ResetPath();
            navAgent.updateRotation = true;
            navAgent.stoppingDistance = stopDistance;
            navAgent.SetDestination(dest);
            m_running = true;
        }
    }

    /// <summary>
    /// The destination is the target's position at call time. A moving target is followed only when
    /// this is called again, and the x/z check then turns that call into a re-path.
    /// </summary>
    public override void MoveToGameObject(RunTimeLoadable targetObj, float stopDistance)
    {
        // A target that has not moved on x and z leaves a running path untouched.
        if (!m_running || navAgent.destination.x != targetObj.transform.position.x || navAgent.destination.z != targetObj.transform.position.z) 
        {
            if (m_destPosMark != null)
            {
                m_destPosMark.SetPos(targetObj.transform.position);
            }
            navAgent.Stop();
            navAgent.ResetPath();
            navAgent.updateRotation = true;
            navAgent.stoppingDistance = stopDistance;
            navAgent.SetDestination(targetObj.transform.position);
            m_DestObj = targetObj;
            m_running = true;
        }
    }

    /// <summary>
    /// Tests against the agent's own destination and stopping distance, as set by the last move
    /// request.
    /// </summary>
    private bool CheckStopCondition()
    {
        return isInsideStopRange(navAgent.destination, navAgent.stoppingDistance);
    }

    /// <summary>
    /// Returns true when a path was started, and false for a null target or one already in action
    /// range. In range, the message is pushed and fsmAgent.Update runs right away, so the state
    /// change happens during this call. targetObj must be a BaseCharInfo for the cast.
    /// </summary>
    public override bool ProcessDestObject(RunTimeLoadable targetObj)
    {
        if (targetObj == null)
        {
            return false;
        }

        // The action range doubles as the path's stopping distance, so the arrival check in Update
        // fires at the same range tested here.
        float stopDistance = m_CharInfo.GetActionRange(targetObj);
        if (isInsideStopRange(targetObj.transform.position, stopDistance))
        {
            // A target with menuable set gets Inspect; any other target gets Arrive.
            Manuable manuable = ((BaseCharInfo)targetObj).menuable;
            BaseGameMsg actionMsg = null;
            if (manuable)
            {
                // it's gather , so we need to modify more....
                actionMsg = new BaseGameMsg(GameMsgType.Inspect);
            }
            else
            {
                actionMsg = new BaseGameMsg( GameMsgType.Arrive);
            }

            actionMsg.m_target = targetObj;

            m_CharInfo.fsmAgent.GetCurState().Push(actionMsg);
            m_CharInfo.fsmAgent.Update();
            return false;
        }

        MoveToGameObject(targetObj, stopDistance);
        return true;
    }

    /// <summary>
    /// Returns at once when not running, so repeated calls send at most one arrival message per
    /// move.
    /// </summary>
    public void StopPoint()
    {
        if (!m_running)
        {
            return;
        }

        if (m_destPosMark != null)
        {
            m_destPosMark.Stop();
        }

        BaseGameMsg msg = null;
        
        // An object target gets Arrive when this character can attack it, otherwise Inspect or
        // Arrive by its menuable flag. m_DestObj must be a BaseCharInfo for the cast.
        if (m_DestObj != null )
        {
            bool canAttack = m_CharInfo.m_combatAgent.CanAttack(m_DestObj.GetComponent<BaseCombatAgent>());
            if (canAttack)
            {
                msg = new BaseGameMsg(GameMsgType.Arrive);
            }
            else
            {
                Manuable manuable = ((BaseCharInfo)m_DestObj).menuable;
                if (manuable)
                {
                    msg = new BaseGameMsg(GameMsgType.Inspect);
                }
                else
                {
                    msg = new BaseGameMsg(GameMsgType.Arrive);
                }
            }
            msg.m_target = m_DestObj;

        }
        else
        {
            // Point moves report Arrive with no target.
            msg = new BaseGameMsg(GameMsgType.Arrive);
        }

        // The message is only queued here. Unlike ProcessDestObject, fsmAgent.Update is not
        // called, so the state handles it on its own next pass.
        m_CharInfo.fsmAgent.GetCurState().Push(msg);

        navAgent.Stop();
        navAgent.updateRotation = false;
        m_DestObj = null;
        m_running = false;

        // This implementation ignores the time key passed to ReleaseSpeed.
        ReleaseSpeed(0);
        ReleaseAcceleration();
    }
    
    public override void SetDestPosMark(PointMark destPosMark)
    {
        m_destPosMark = destPosMark;
    }

    public override void StopPath()
    {
        navAgent.Stop();
        navAgent.updateRotation = false;
        m_DestObj = null;
        m_running = false;

        ReleaseSpeed(0);
        ReleaseAcceleration();
    }

    public override void SetTempSpeed(float tempSpeeed, float interval)
    {
        // A second call before release keeps the first backup; interval is not used.
        if (m_backupSpeed == 0)
            m_backupSpeed = navAgent.speed;
        // The speed is applied even when a backup is already held. For example, with default 4,
        // SetTempSpeed(6) then SetTempSpeed(2) leaves the backup at 4, and release returns to 4.
        navAgent.speed = tempSpeeed;
    }

    public override void ReleaseSpeed(float timeKey)
    {
        if (m_backupSpeed != 0)
        {
            navAgent.speed = m_backupSpeed;
            m_backupSpeed = 0;
        }

    }

    /// <summary>
    /// The backup is taken on every call, so a release restores whatever acceleration the latest
    /// call replaced.
    /// </summary>
    public void SetTempAcceleration(float tempAcceleration)
    {
        m_backupAcceleration = navAgent.acceleration;
        navAgent.acceleration = tempAcceleration;
    }

    public void ReleaseAcceleration()
    {
        if (m_backupAcceleration != 0)
        {
            navAgent.acceleration = m_backupAcceleration;
            m_backupAcceleration = 0;
        }

    }

    public override int speedCount()
    {
        return 1;
    }

    public override float pushSpeed(float newSpeed)
    {
        return Time.realtimeSinceStartup;
    }

    public override float popSpeed(float timeKey)
    {
        return 1.0f;
    }

    /// <summary>
    /// Returns the configured speed, not the agent's current, possibly temporary, speed.
    /// </summary>
    public override float GetSpeed()
    {
        return m_speed;
    }

    public override float GetDefaultSpeed()
    {
        return m_speed;
    }
}
