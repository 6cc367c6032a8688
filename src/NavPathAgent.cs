/*
 * Moves one character along a nav mesh path whose walkable areas come from its job mask in
 * NavAgentManger. A move request stops earlier path work and starts a coroutine that runs
 * CalulatePath into a PathCalculationHandle and waits while the handle's state is Invalid. That
 * coroutine then copies the corners into m_navPath and runs UpdateMove, which calls ProcessMove
 * each frame to step toward the current corner. Reaching the last corner or coming within range of
 * a target ends in OnArrive, which stops coroutines, pushes a message to the character's state
 * machine and clears the path. Speed is read from a stack of timed entries, and Update drops a
 * temporary entry once its interval has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Animus/Navigation/Navigation Path Agent")]
public class NavPathAgent : IPathAgent
{
    //////////////////////////////////////////////////////
    //instance variable
    private bool m_moving = false;
	private float m_lastTimeKey = 0f;
    private int m_pathID = 0;
    private RunTimeLoadable m_targetGO = null;
	private float m_targetDistance = 0; //targetGO에서 쏜 경로가 나와장애물에게 맞은 위치와의 거리
    private float m_range = 0;

    private Vector3 m_dest = Vector3.zero; // 가려하는 곳 (난수로 가능함.)
    
    [SerializeField]
	private float m_speed = 4.0f;				// 이동 속도
	/// <summary>
	/// Speed stack keyed by Time.realtimeSinceStartup at push time; because it is sorted, its
	/// largest key is the most recent push.
	/// </summary>
	private SortedDictionary<float, float> m_speedDict = new SortedDictionary<float, float>();

    [SerializeField]
    private float m_speedFactor = 1f;
    [SerializeField]
    private Color m_GizmoPathLineColor = Color.green;

    private NavPath m_navPath = new NavPath();
    private Vector3 m_curCorner = Vector3.zero;
    private Vector3 m_curPosProjection = Vector3.zero;
    private float m_curCornerDistance = 0;
    private float m_remain = 0;

    [SerializeField]
    private bool m_rotateNextPath = true;
    [SerializeField]
    private float m_rotationSpeed = 10.0f;

	private float m_lastMoveUpdate = 0;
	private float m_moveUpdateDeltaTime = 0;

	private PointMark m_destPosMark = null;	// 목표지점 표시

    private bool m_useBackup = false;
	private float m_backupTime = 0f;
	private float m_backupInterval = 0.0f;
	private float m_backupKey = 0f;

    [SerializeField]
    bool m_collideChar = false;

    SystemManager m_sysMgr = null;
    NavAgentManger m_navAgentMgr = null;

    /// <summary>
    /// Falls back to m_speed only when the dictionary is empty; after Initialize it holds the base
    /// entry, so normally the entry under m_lastTimeKey is returned.
    /// </summary>
    private float speed
    {
        get
        {
            if (m_speedDict.Count == 0)
                return m_speed;
            else
                return m_speedDict[m_lastTimeKey];
        }
    }

    public static float defaultUserSpeed = 4f;

    //i/f property
    public override float speedFactor { get { return m_speedFactor; } set { m_speedFactor = value; } }
    public override bool useBackup { get { return m_useBackup; } }
    public bool collideChar { set { m_collideChar = value; } }

    protected override void Initialize()
    {
        // Seeds the speed stack with the base speed so later pushes can be popped back to it.
        m_sysMgr = SystemManager.Instance;
        m_navAgentMgr = m_sysMgr.navAgentMgr;
        m_lastTimeKey = Time.realtimeSinceStartup;
        m_speedDict.Add(m_lastTimeKey, m_speed);

        base.Initialize();
    }
	
    void Update()
	{
        UpdateTempSpeed();
	}

	/// <summary>
	/// Loops once per frame while m_moving is true. It is started by name, so
	/// StopCoroutine("UpdateMove") can end it.
	/// </summary>
	IEnumerator UpdateMove() 
	{
		while (m_moving)
		{
			float curTime = Time.time;
			// Seconds since the previous iteration; ProcessMove multiplies speed by this to get
			// the step length.
			m_moveUpdateDeltaTime = curTime - m_lastMoveUpdate;
            
			// Re-plans when a followed target has moved farther from the planned end than
			// m_targetDistance and is not yet in action range; the m_range from the last
			// ProcesssRange is reused.
			if (m_targetGO != null && Vector3.Distance(m_dest, m_targetGO.transform.position) > m_targetDistance && !m_CharInfo.IsinTargetRange(m_targetGO))
			{
				StopCoroutine("CalulatePath");
			    
				StopCoroutine("ReCalulatePath");
				StartCoroutine(ReCalulatePath(m_targetGO.transform.position, m_targetGO));
			}
		
            if (m_sysMgr.pause)
            {
                // Advancing the timestamp while paused keeps the paused time out of the first step
                // after resuming.
                m_lastMoveUpdate = curTime;
                yield return null;
                continue;
            }

            ProcessMove();

			m_lastMoveUpdate = curTime;
			yield return null;
		}
	}

    /// <summary>
    /// Fills the handle instead of returning a result, so callers poll m_state. It marks the handle
    /// Invalid and waits one frame before any calculation, so a caller always waits at least one
    /// frame.
    /// </summary>
    IEnumerator CalulatePath(PathCalculationHandle pathCalcHandle, Vector3 src, Vector3 dest)
	{
        pathCalcHandle.m_state = PathCalcState.Invalid;
        pathCalcHandle.m_pathDest = dest;

        yield return null;

        int layMask = m_navAgentMgr.GetLayerMask(m_CharInfo.Job);
        NavMeshHit hit;
		// First tries the exact destination; on failure, retries to the point where
		// NavMesh.Raycast from src toward dest stopped.
		if (NavMesh.CalculatePath(src, pathCalcHandle.m_pathDest, layMask, pathCalcHandle.m_path))
		{
            pathCalcHandle.m_state = PathCalcState.Calculated;
        }
		else
		{
            NavMesh.Raycast(src, dest, out hit, layMask);
            pathCalcHandle.m_pathDest = hit.position;

            if (NavMesh.CalculatePath(src, pathCalcHandle.m_pathDest, layMask, pathCalcHandle.m_path))
            {
                pathCalcHandle.m_state = PathCalcState.Calculated;
            }
            else
            {
                DebugUtil.Log("path state = " + pathCalcHandle.m_path.status.ToString());

				// As a last resort, finds the nearest nav mesh point within 1000 units and moves
				// the character 0.1 beyond it along the line from src, 0.05 above its height. It
				// then clears the combat target and pushes an End message.
				if (NavMesh.SamplePosition(src, out hit, 1000f, layMask))
				{
					Ray r = new Ray(src, hit.position - src);

					Vector3 newPos = r.GetPoint(Vector3.Distance(hit.position, src) + 0.1f);
					newPos.y = hit.position.y + 0.05f;

					m_CharInfo.SetPosition(newPos);
				}

                m_CharInfo.m_combatAgent.ClearTarget();
                BaseGameMsg gameMsg = new BaseGameMsg(GameMsgType.End);
                gameMsg.m_target = null;
                if(m_CharInfo.fsmAgent)
                     m_CharInfo.fsmAgent.GetCurState().Push(gameMsg);
                // Any state other than Invalid releases the waiting coroutine, so failure also
                // ends the wait; callers then check the path status.
                pathCalcHandle.m_state = PathCalcState.InCalculatedFaild;
            }
		}
	}

	IEnumerator ReCalulatePath(Vector3 dest, RunTimeLoadable targetObject)
	{
        PathCalculationHandle pathCalcHandle = new PathCalculationHandle();
        StartCoroutine(CalulatePath(pathCalcHandle, transform.position, dest));
        while (pathCalcHandle.m_state == PathCalcState.Invalid)
            yield return null;

        if (pathCalcHandle.m_path.status == NavMeshPathStatus.PathInvalid)
        {
            OnArrive();
        }
        else
        {
            // m_moving is cleared and set again with no yield in between, so the running
            // UpdateMove loop never sees it false.
            m_moving = false;
            m_navPath.m_cornerList.Clear();
            m_navPath.CopyPath(pathCalcHandle.m_path);

            // Starts at corner 1 because corner 0 is where the path was planned from; the other
            // move coroutines start at 0 and snap to it.
            m_pathID = 1;
            if (targetObject)
                ProcesssRange(targetObject, m_range);

            // The last corner becomes m_dest, which UpdateMove compares with the target position
            // when deciding whether to re-plan.
            m_dest = pathCalcHandle.m_path.corners[pathCalcHandle.m_path.corners.Length - 1];

            m_moving = true;
        }
	}

    IEnumerator ProcesssMovePoint(Vector3 dest)
    {
        PathCalculationHandle pathCalcHandle = new PathCalculationHandle();
		StartCoroutine(CalulatePath(pathCalcHandle, transform.position, dest));

        while (pathCalcHandle.m_state == PathCalcState.Invalid)
            yield return null;

		if (pathCalcHandle.m_path.status == NavMeshPathStatus.PathInvalid)
		{
			OnArrive();
		}
		else
		{
			// Any running loop is stopped before the new path is copied and restarted below, so
			// only one loop steps the character.
			StopCoroutine("UpdateMove");

			if (m_destPosMark != null)
			{
				m_destPosMark.SetPos(dest);
			}
			m_navPath.CopyPath(pathCalcHandle.m_path);

			m_pathID = 0;
			m_curCorner = m_navPath.m_cornerList[m_pathID];
			// Snapping to corner 0 puts the character on the start of the new path.
			transform.position = m_curCorner;
			
			m_dest = pathCalcHandle.m_path.corners[pathCalcHandle.m_path.corners.Length - 1];
			
			m_moving = true;
			StartCoroutine("UpdateMove");
		}
	}

    /// <summary>
    /// Starts a move to a fixed point. It drops any followed target so UpdateMove will not re-plan,
    /// optionally clears the combat target, and replaces pending path work.
    /// </summary>
    public override void MoveToPoint(Vector3 dest, float stopDistance, bool needTargetClear)
	{
        if(isHero && SystemManager.Instance.characterSceneMain .visibleTargetMark  ) 
        {
           PickingMovableSceneMain pMSM = (PickingMovableSceneMain) SystemManager.Instance.sceneMain;
           pMSM.TargetMark.targetTrans = null;
        }

        m_targetGO = null;

        if (needTargetClear)
        {
            m_CharInfo.m_combatAgent.ClearTarget(); // 다른곳에 0,0,0으로 가려할때는 타겟을 청소해줌..
        }

        StopCoroutine("CalulatePath");
		
		StopCoroutine("ReCalulatePath");

        StopCoroutine("ProcesssMovePoint");
		StartCoroutine(ProcesssMovePoint(dest));
	}

    IEnumerator ProcesssMoveGameObject(RunTimeLoadable targetObject, float stopDistance)
    {
        // Both ends are raised by 1 so the ray runs above the ground; the hit point is lowered by
        // 1 again afterwards.
        Vector3 dest = targetObject.transform.position;
        dest.y += 1f;
        Vector3 src = transform.position;
        src.y += 1f;
        Ray r = new Ray(src, dest - src);
        // Stores the distance from src to where the ray enters the target's collider bounds; Ray
        // normalizes its direction, so GetPoint works in world units. For example, a 2-unit-wide
        // box around x = 10 that the raised ray passes through gives 9, so destPoint lies at x =
        // 9.
        targetObject.transform.collider.bounds.IntersectRay(r, out m_targetDistance);
        Vector3 destPoint = r.GetPoint(m_targetDistance);
        destPoint.y -= 1;

        //path - start
		PathCalculationHandle pathCalcHandle = new PathCalculationHandle();
		StartCoroutine(CalulatePath(pathCalcHandle, transform.position, destPoint));

        while (pathCalcHandle.m_state == PathCalcState.Invalid)
            yield return null;

		if (pathCalcHandle.m_path.status == NavMeshPathStatus.PathInvalid)
		{
            DebugUtil.Log(name + "'s Path Invalid");
            // With no usable path, the character is dropped onto whatever
            // SystemUtil.GetDrop2Collision returns for a segment from 0.5 above to 9.5 below its
            // position, and the move ends at once.
            Vector3 vSrc = transform.position;
            vSrc.y += 0.5f;
            Vector3 vDest = vSrc;
            vDest.y -= 10.0f;

            transform.position = SystemUtil.GetDrop2Collision(vSrc, vDest);
			OnArrive(); 
		}
		else
		{
			StopCoroutine("UpdateMove");

			m_navPath.CopyPath(pathCalcHandle.m_path);

			m_pathID = 0;
			m_curCorner = m_navPath.m_cornerList[m_pathID];
			transform.position = m_curCorner;
			
			if (targetObject)
				ProcesssRange(targetObject, stopDistance);
			
			m_dest = pathCalcHandle.m_path.corners[pathCalcHandle.m_path.corners.Length - 1];
			
			m_moving = true;
			StartCoroutine("UpdateMove");
		}
		//path - end
    }
	
	public override void MoveToGameObject(RunTimeLoadable targetObj, float stopDistance)
    {
        if(isHero && SystemManager.Instance.characterSceneMain.visibleTargetMark  ) 
        {
           PickingMovableSceneMain pMSM = (PickingMovableSceneMain) SystemManager.Instance.sceneMain;
           pMSM.TargetMark.targetTrans = targetObj.transform;
        }
        StopCoroutine("CalulatePath");

        StopCoroutine("ReCalulatePath");

        StopCoroutine("ProcesssMoveGameObject");
        StartCoroutine(ProcesssMoveGameObject(targetObj, stopDistance));
	}

    /// <summary>
    /// Returns true only when a move toward the target was started. Null returns false, and so does
    /// a target already in range, after the arrive message is sent with that target.
    /// </summary>
    public override bool ProcessDestObject(RunTimeLoadable targetObj)
    {
        if (m_destPosMark != null)
        {
            m_destPosMark.SetRanderStateAll(false);
        }

        if (targetObj == null)
            return false;

        float distance = m_CharInfo.GetActionRange(targetObj);
        if (m_CharInfo.IsinTargetRange(targetObj))
        {
            m_targetGO = targetObj;
            SendArriveMsg();
            return false;
        }

        MoveToGameObject(targetObj, distance);
        return true;
    }
    
    /// <summary>
    /// Records the target to follow; the 0.1 margin keeps the stored range slightly short of the
    /// stop distance, so 2 becomes 1.9.
    /// </summary>
    void ProcesssRange(RunTimeLoadable targetObject, float stopDistance)
	{
		m_targetGO = targetObject;
        m_range = stopDistance - 0.1f;
	}
	
	void OnDrawGizmos()
	{
        if (!m_moving)
            return;

        //target position
        Gizmos.color = new Color(0, 0, 1, 0.5f);
        Gizmos.DrawSphere(m_dest, 0.2f);
		
        //debug path
        Vector3 startPos = transform.position;
        startPos.y += 1;
        if (m_navPath.m_cornerList.Count > 0)
        {
            Vector3 nextCorner = Vector3.zero;

            for (int index = 0; index < m_navPath.m_cornerList.Count; index++)
            {
                //라인
                Gizmos.color = m_GizmoPathLineColor;
                if (index + 1 < m_navPath.m_cornerList.Count)
                {
                    nextCorner = m_navPath.m_cornerList[index + 1];
                    Gizmos.DrawLine(m_navPath.m_cornerList[index], nextCorner);
                }

                //corner
                Gizmos.color = new Color(1, 0, 0, 0.5f);
                Gizmos.DrawSphere(m_navPath.m_cornerList[index], 0.1f);
            }
        }
	}

	/// <summary>
	/// Advances the character one frame along the path. Nothing moves without a state machine, with
	/// an invalid path, or once past the last corner; a dead character has its path stopped.
	/// </summary>
	void ProcessMove()
	{
        if (m_CharInfo.fsmAgent == null)
            return;

        if (m_CharInfo.fsmAgent.GetCurState().ID == ActorStateID.Dead)
        {
            StopPath();
            return;
        }

        if (m_navPath.m_status == NavMeshPathStatus.PathInvalid)
        {
            return;
        }        

        if (m_navPath.m_cornerList.Count <= m_pathID)
            return;

        CalcRemainDistance();

        // The ray starts at the origin and its direction is normalized, so GetPoint gives an
        // offset of the requested length toward the corner, not a world position.
        Ray r = new Ray(Vector3.zero, m_curCorner - m_curPosProjection);
        bool isArriveTheCorner = false;
        float moveDistance = speed * m_speedFactor * m_moveUpdateDeltaTime;

        // The step is capped at the corner so it never overshoots. For example, speed 4, factor 1
        // and 0.5 s give 2; with the corner 1.5 away, the step becomes 1.5 and the corner counts
        // as reached.
        if (moveDistance > m_curCornerDistance)
        {
            moveDistance = m_curCornerDistance;
            isArriveTheCorner = true;
        }
        Vector3 moveOffset = r.GetPoint(moveDistance);

        m_CharInfo.Move(moveOffset, m_collideChar);

        if(m_rotateNextPath)
            UpdateFacingDirection(moveOffset);

        // Coming within action range of a target ends the move before the path's end.
        if (m_targetGO && m_CharInfo.IsinTargetRange(m_targetGO))
        {
            OnArrive();
            return;
        }

        if (isArriveTheCorner==false)
            return;

        m_pathID++;
        // After the last corner, the position is snapped exactly onto it before arriving.
        if (m_navPath.m_cornerList.Count == m_pathID)
        {
            m_CharInfo.SetPosition(m_navPath.m_cornerList[m_navPath.m_cornerList.Count - 1]);
            OnArrive();
        }
    }

    /// <summary>
    /// Turns by the fraction Time.deltaTime * m_rotationSpeed toward the move direction. It then
    /// zeroes the rotation's x and z parts so only turning about the vertical axis remains.
    /// </summary>
    void UpdateFacingDirection(Vector3 offset)
    {
        Vector3 forward = Vector3.Slerp(
            transform.forward,
            offset,
            Time.deltaTime * m_rotationSpeed
            );

        transform.LookAt(transform.position + forward);

        Quaternion quat = transform.rotation;
        quat.x = 0;
        quat.z = 0;
        transform.rotation = quat;
    }

    /// <summary>
    /// Example: 2 units from the current corner, then segments of 3 and 4 to the last corner, give
    /// m_remain = 9.
    /// </summary>
    void CalcRemainDistance()
    { 
        //현재 위치로 부터 다음 corner 까지의 거리 획득
        m_curCorner = m_navPath.m_cornerList[m_pathID];
        m_curPosProjection = transform.position;
        m_curCornerDistance = Vector3.Distance(m_curPosProjection, m_curCorner);
        //현재 위치로 부터 남은 총 거리  획득
        m_remain = m_curCornerDistance;
        Vector3 corner = m_curCorner;
        for (int index = m_pathID + 1; index < m_navPath.m_cornerList.Count; index++)
        {
            m_remain += Vector3.Distance(corner, m_navPath.m_cornerList[index]);
            corner = m_navPath.m_cornerList[index];
        }
    }

	bool CheckRunning()
	{
        if (m_targetGO != null && m_dest != m_targetGO.transform.position)
            return true;

		//달리거나 걷거나?
        float runningDistance = 0.3f;
        // For paths shorter than 0.6 the threshold shrinks to half the length; a 0.4 path gives
        // 0.2.
        if (m_navPath.m_length < runningDistance * 2)
            runningDistance = m_navPath.m_length / 2;

        if (m_remain > m_navPath.m_length / 2)
        {
            if (m_remain > runningDistance)
            {
                return true;  //ANI_NAME.RUN
            }
            else
                return false; //ANI_NAME.WALK
        }
        else
            return true; // ANI_NAME.RUN;
	}

    /// <summary>
    /// The message is sent after coroutines and the temporary speed are released but before
    /// ResetforStop clears m_targetGO, because the message depends on the target.
    /// </summary>
    public void OnArrive()
	{
        ReleaseforStop();
        
		SendArriveMsg();

        ResetforStop();
    }

    private void StopCorutineAll()
    {
        StopCoroutine("CalulatePath");
        StopCoroutine("ReCalulatePath");
        StopCoroutine("UpdateMove");
    }

    public override void StopPath()
    {
        ReleaseforStop();
        ResetforStop();
    }

    void ReleaseforStop()
    {
        StopCorutineAll();
        ReleaseSpeed(m_backupKey);
    }

    void ResetforStop()
    {
        m_moving = false;

        m_navPath.m_cornerList.Clear();
        m_pathID = 0;

        m_targetGO = null;
        m_dest = Vector3.zero;

        if (m_destPosMark)
        {
            m_destPosMark.SetRanderStateAll(false);
        }
    }

    /// <summary>
    /// Only a character in the Run or Follow state is told it arrived. A target with a combat agent
    /// gives CheckBattle when it can be attacked, otherwise Talk if it is menuable, otherwise
    /// CheckBattle. A target without a combat agent gives OpenedDoor, and no target gives
    /// CheckBattle.
    /// </summary>
    public void SendArriveMsg()
    {
        //path 결과 살펴보기
        if (m_CharInfo.fsmAgent.GetCurState().ID != ActorStateID.Run && m_CharInfo.fsmAgent.GetCurState().ID != ActorStateID.Follow)
            return;

        BaseGameMsg gameMsg = null;
        if (m_targetGO != null)
        {

            BaseCombatAgent combatAgent = m_targetGO.GetComponent<BaseCombatAgent>();
            if (combatAgent)
            {
                bool bFriendlyFire = m_CharInfo.m_combatAgent.CanAttack(combatAgent);
                Manuable menuable = ((BaseCharInfo)m_targetGO).menuable;
                if (bFriendlyFire)
                {
                    gameMsg = new BaseGameMsg(GameMsgType.CheckBattle);
                }
                else if (menuable)
                {
                    gameMsg = new BaseGameMsg(GameMsgType.Talk);
                }
                else
                    gameMsg = new BaseGameMsg(GameMsgType.CheckBattle);
            }
            else
                gameMsg = new BaseGameMsg(GameMsgType.OpenedDoor);//문으로 가던 중이다.
            gameMsg.m_target = m_targetGO;
        }
        else
            gameMsg = new BaseGameMsg(GameMsgType.CheckBattle);
       

        m_CharInfo.fsmAgent.GetCurState().Push(gameMsg);

        //바로 꺼내서 동작하게 하는 부분.
        m_CharInfo.fsmAgent.Update();
    }

    #region SpeedStack
	public override int speedCount() { return m_speedDict.Count; }
    
    /// <summary>
    /// The pushed speed becomes current at once; the returned key is what popSpeed needs. A second
    /// push under the same real-time key makes SortedDictionary.Add throw ArgumentException.
    /// </summary>
    public override float pushSpeed(float newSpeed)
	{
		float timeKey = Time.realtimeSinceStartup;
		m_speedDict.Add(timeKey, newSpeed);
		m_lastTimeKey = timeKey;
		return timeKey;
	}

	/// <summary>
	/// Removes the entry for a key and makes the largest remaining key current, which is the newest
	/// push. For example, with entries at 10 (4), 12.5 (6) and 13 (2), popping 12.5 returns 6 and
	/// speed stays 2. An unknown key returns 0 and changes nothing.
	/// </summary>
	public override float popSpeed(float timeKey)
	{
		if (!m_speedDict.ContainsKey(timeKey))
			return 0.0f;
		
		float oldSpeed = m_speedDict[timeKey];
		m_speedDict.Remove(timeKey);
		
		foreach (KeyValuePair<float, float> temp in m_speedDict)
		{
			m_lastTimeKey = temp.Key;
		}
		return oldSpeed;
	}
	#endregion	

	/// <summary>
	/// 스피드와 관련된 것.
	/// </summary>
	/// <returns>속도</returns>
	public override float GetSpeed()
	{
		return speed;
	}

    public override float GetDefaultSpeed()
    {
        return m_speed;
    }

    public override void SetDestPosMark(PointMark destPosMark) { m_destPosMark = destPosMark; }

    /// <summary>
    /// Only one temporary speed is kept: any earlier one is released before the new one is pushed
    /// and its key stored in m_backupKey.
    /// </summary>
    public override void SetTempSpeed(float tempSpeeed, float interval)
	{
		ReleaseSpeed(m_backupKey);
		m_backupTime = Time.time;
		m_backupInterval = interval;
        m_useBackup = true;

        m_backupKey = pushSpeed(tempSpeeed);
	}

	/// <summary>
	/// Acts only while a temporary speed is active, and pops nothing when just one entry remains,
	/// so the base speed stays.
	/// </summary>
	public override void ReleaseSpeed(float timeKey)
	{
		if (m_useBackup)
		{
			if (speedCount() > 1)
				popSpeed(timeKey);
            m_useBackup = false;
		}
	}
	
    void UpdateTempSpeed()
	{
        if (m_useBackup)
		{
			float interval = Time.time - m_backupTime;
			// Timing uses Time.time, while stack keys use real time. For example, a speed set at
			// 5.0 with interval 2 is released in the first Update after 7.0.
			if (interval > m_backupInterval)
			{                                
                ReleaseSpeed(m_backupKey);
                m_backupKey = 0f;
            }
		}
	}
}
