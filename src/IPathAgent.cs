/*
 * Defines the movement contract that characters use. Abstract destination, stop, speed and marker
 * operations are filled in by BasePathAgent. The base class adds a shared distance test and looks
 * up BaseCharInfo from Start. NavPath copies a NavMeshPath into corners dropped onto collision and
 * sums their length.
 */
using System.Collections.Generic;
using UnityEngine;
// move the navigation system--- the agent of the main character and NPC----isHero
public abstract class IPathAgent : MonoBehaviour
{
    protected BaseCharInfo m_CharInfo;

    private bool m_isHero = false;
    public bool isHero
    {
        get
        {
            return m_isHero;
        }
        set
        {
            m_isHero = value;
        }
    }

    //------------
    public abstract void MoveToPoint(Vector3 pos, float stopDistance = 0f,bool needTargetClear = false);
    public abstract void MoveToGameObject(RunTimeLoadable targetObj, float stopDistance);

    public abstract bool ProcessDestObject(RunTimeLoadable targetObj);

    public virtual bool useBackup
    {
        get { return false; }
    }

    public virtual float speedFactor
    {
        get { return 1; }
        set {  }
    }

    public abstract void StopPath();
    public abstract int speedCount();
    public abstract float pushSpeed(float newSpeed);
    public abstract float popSpeed(float timeKey);
    public abstract float GetSpeed();
    public abstract float GetDefaultSpeed();

    public abstract void SetDestPosMark(PointMark destPosMark);

    public abstract void SetTempSpeed(float tempSpeeed, float interval);
    public abstract void ReleaseSpeed(float timeKey);

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Subclasses that override this must call base first to get m_CharInfo, as BasePathAgent does.
    /// </summary>
    protected virtual void Initialize()
    {
        m_CharInfo = GetComponent<BaseCharInfo>();
    }

    protected bool isInsideStopRange(Vector3 pos, float stopDistance)
    {
        float distance = Vector3.Distance(transform.position, pos);
        if (distance > stopDistance)
        {
            return false;
        }

        return true;
    }
}

//------------
public class NavPath
{ 
    public float m_length = 0;
    public List<Vector3> m_cornerList = new List<Vector3>();
    public NavMeshPathStatus m_status = NavMeshPathStatus.PathInvalid;
    public NavPath()
    {
    }

    /// <summary>
    /// Each corner passes through GetDrop2Collision before it is measured, so m_length is the
    /// length of the adjusted polyline. Unchanged corners (0,0,0) and (3,0,4) give 5, and an empty
    /// path gives length 0 with an empty list.
    /// </summary>
    public void CopyPath(NavMeshPath path)
    {
        m_status = path.status;
        m_length = 0.0f;
        m_cornerList.Clear();

        Vector3 drop2Collisionpos = Vector3.zero;
        for (int j = 0; j < path.corners.Length; ++j)
        {
            drop2Collisionpos = SystemUtil.GetDrop2Collision(path.corners[j]);
            m_cornerList.Add(drop2Collisionpos);
            if (j > 0)
            {
                m_length += Vector3.Distance(m_cornerList[j - 1], m_cornerList[j]);
            }
        }
    }
}
