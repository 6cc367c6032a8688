/*
 * Moves an object to a point in a lob: the root travels in a straight line while m_sub rises and
 * falls above it, then a callback fires. StartFly starts a value tween for the climb and a move
 * tween for the whole flight; the climb's completion starts the descent tween. iTween finds the
 * update and completion handlers by method name, so renaming them breaks the arc or the end
 * callback. Subclasses hook Init, Connect and Disconnect, which run from Awake, Start and
 * OnDestroy.
 */
using UnityEngine;

public class ParabolicTracer : MonoBehaviour
{
    public delegate void OnEndFlyCB();

    [SerializeField]
    protected float m_lobHeight = 4f;
    [SerializeField]
    protected float m_lobTime = .7f;

    [SerializeField]
    protected GameObject m_core;
    [SerializeField]
    protected GameObject m_sub;

    protected OnEndFlyCB m_endFlyCB;

    protected bool m_isFly = false;

    public float lobHeightValue { set { m_lobHeight = value; } }

    public float lobTime 
    { 
        get { return m_lobTime; }
        set { m_lobTime = value; }
    }

    public GameObject sub
    {
        set { m_sub = value; }
    }

    public OnEndFlyCB endFlyCB { set { m_endFlyCB = value; } }

    public bool isFly
    {
        get { return m_isFly; }
    }

    void Awake()
    {
        Init();
    }

    void Start()
    {
        Connect();
    }

    void OnDestroy()
    {
        Disconnect();
    }

    protected virtual void Init()
    {
    }

    protected virtual void Connect()
    {
    }

    protected virtual void Disconnect()
    {
    }

    public virtual void StartFly(Vector3 targetPosition)
    {
        m_isFly = true;

        PrepareFly();

        // Example: height 4 and time 0.7 raise m_sub to 4 over 0.35s with easeOutQuad; EndJumpUp
        // then brings it down over the next 0.35s, as the move tween ends.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0f, "to", m_lobHeight, "time", m_lobTime/2f, "easetype", iTween.EaseType.easeOutQuad, 
            "onupdate", "JumpUpProccessing", "onComplete", "EndJumpUp"
            ));

        iTween.MoveTo(gameObject, iTween.Hash(
            "position", targetPosition, "time", m_lobTime
            , "easeType", iTween.EaseType.linear
            , "onComplete", "OnEndFly"
            ));

        AdditoryTweening();
    }

    public virtual void PrepareFly()
    {
        // m_sub must be assigned before StartFly, since it is read here without a check.
        m_sub.transform.rotation = Quaternion.identity;
    }

    protected virtual void AdditoryTweening()
    {
        // Tweens started during a pause are paused at once.
        if (SystemManager.Instance.pause)
        {
            iTween.Pause(gameObject);
        }
    }

    protected virtual void EndJumpUp()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", m_lobHeight, "to", 0f, "time", m_lobTime/2f, "easetype", iTween.EaseType.easeInCubic,
            "onupdate", "JumpDownProccessing"
            ));
    }

    protected virtual void JumpUpProccessing(float p)
    {
        Vector3 _local = Vector3.zero;
        _local.y = p;
        if(m_sub){
            m_sub.transform.localPosition = _local;
        }
    }

    protected virtual void JumpDownProccessing(float p)
    {
        Vector3 _local = Vector3.zero;
        _local.y = p;
        if(m_sub)
        {
            m_sub.transform.localPosition = _local;
        }
    }

    protected virtual void OnEndFly()
    {
        if (m_endFlyCB != null)
            m_endFlyCB();
        // isFly is still true while the callback runs and turns false only afterwards.
        m_isFly = false;
    }
}
