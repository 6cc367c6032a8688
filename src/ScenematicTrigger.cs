/*
 * Runs scripted cutscenes that combine camera moves with actor dialogue. ScenematicTrigger, and
 * ScenematicEvent on behalf of a caller trigger, walk an array of ScenemaControllInfo steps. Each
 * step may slide the main camera along two-point move and look paths through BaseScenemaCamCtrler,
 * make an actor speak its lines in talk balloons, or both. A step with a camera move advances when
 * the slider calls back; a step with only dialogue advances through the actor's end callback after
 * its last balloon. The step index starts at -1 and is first advanced by calling the step-end
 * handler directly on fire. After the last step the quarter-view controller is restored and the
 * slider destroyed.
 */
using UnityEngine;
using System;

/// <summary>
/// One actor's part in a step: an ordered list of lines, each with an animation and a dialog id,
/// shown one balloon at a time.
/// </summary>
[Serializable]
public class ScenemaActorControllInfo
{
    private TalkBaloon m_baloon;
    /// <summary>
    /// Holds the first callback registered through RegistCB; later registrations are ignored.
    /// </summary>
    private ScenemaControllEndCB m_endCB;

    [SerializeField]
    private ActorControllType m_controllType;
    [SerializeField]
    private BaseCharInfo m_actor;
    [SerializeField]
    private ActorControllUnit[] m_controllInfos;
    /// <summary>
    /// Index of the next line to play; PrepareTalk resets it.
    /// </summary>
    private int m_curIndex;

    /// <summary>
    /// Animation state recorded by PrepareTalk and restored after the last line.
    /// </summary>
    public CHAR_ANI_INDEX m_oldAniID = CHAR_ANI_INDEX.STAND;
    [SerializeField]
    private float m_delay = 3.0f;
    private float m_talkStart;

    public ActorControllType controllType
    {
        get
        {
            return m_controllType;
        }
    }

    /// <summary>
    /// Resolves the actor from the control type: custom uses the serialized m_actor, hero uses the
    /// user, and any other type uses the friend PC.
    /// </summary>
    public BaseCharInfo actor
    {
        get
        {
            if (m_controllType == ActorControllType.custom)
            {
                return m_actor;
            }
            else if (m_controllType == ActorControllType.hero)
            {
                return SystemManager.Instance.userInfo.user;
            }
            else
            {
                return SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
            }
        }
    }

    public bool isReady
    {
        get
        {
            // With no actor there is nothing to wait for, so it counts as ready.
            if (actor == null)
            {
                return true;
            }
            if (actor.actorCtrler == null || actor.actorCtrler.aniStateController == null)
            {
                return false;
            }
            return actor.ready && actor.actorCtrler.aniStateController.isReady;
        }
    }


    public void Initialize()
    {
        foreach (ActorControllUnit unit in m_controllInfos)
        {
            unit.Initialize();
        }
    }

    /// <summary>
    /// Plays the current line: sets its animation, asks for the dialog text asynchronously
    /// (OnSelectDialog shows it), then advances the index and records the start time.
    /// </summary>
    public void Talk()
    {
        if (m_controllInfos.Length == 0) return;
        SetAnimation(m_controllInfos[m_curIndex].m_aniID);
        GameUIManager ui = ((PickingMovableSceneMain)SystemManager.Instance.sceneMain).GameUIMgr;
        ui.GetStringFromDB(OnSelectDialog, m_controllInfos[m_curIndex].m_dialog_id);
        m_curIndex++;

        // Real time is used so that time scale does not stretch or shrink m_delay.
        m_talkStart = Time.realtimeSinceStartup;
    }

    public void OnSelectDialog(string text, int callType)
    {
        m_baloon = ((PickingMovableSceneMain)SystemManager.Instance.sceneMain).GameUIMgr.Talk(actor, text);
        // Chains the balloon's expiry back into TalkBaloonLifeEnd, which plays the next line.
        m_baloon.lifeEndCB = TalkBaloonLifeEnd;
    }

    /// <summary>
    /// A null callback is logged; only the first non-null callback is stored for the life of this
    /// object.
    /// </summary>
    public void RegistCB(ScenemaControllEndCB endCB)
    {
        if (endCB == null)
        {
            DebugUtil.Error("ScenemaActorControllInfo:RegistCB endCB = " + endCB);
        }
        if (m_endCB == null)
        {
            m_endCB = endCB;
        }
    }

    /// <summary>
    /// When a balloon expires, the next line plays if one remains. After the last line the end
    /// callback fires only once more than m_delay seconds have passed since that line started.
    /// Example: with m_delay 3, a line started at t=10 and a balloon ending at t=12.5 gives 2.5, so
    /// nothing fires from that balloon.
    /// </summary>
    public void TalkBaloonLifeEnd(TalkBaloon cbCaller)
    {
        // Once the cutscene has stopped, late balloon expiries do nothing.
        if (!SystemManager.Instance.scenemaRunning)
        {
            return;
        }
        if (m_curIndex >= m_controllInfos.Length)
        {
            if (m_endCB != null)
            {
                float curTime = Time.realtimeSinceStartup;
                if (curTime - m_talkStart > m_delay)
                {
                    actor.actorCtrler.aniStateController.RunAni(m_oldAniID);
                    m_endCB(0);
                }
            }
        }
        else
        {
            Talk();
        }
    }

    private void SetAnimation(CHAR_ANI_INDEX aniID)
    {
        actor.actorCtrler.aniStateController.RunAni(aniID);
    }

    /// <summary>
    /// Must run before Talk to restart at the first line and record the animation that is restored
    /// at the end.
    /// </summary>
    public void PrepareTalk()
    {
        m_curIndex = 0;
        m_oldAniID = actor.actorCtrler.aniStateController.curstate;
    }

}


/// <summary>
/// One cutscene step, pairing an optional camera move with optional actor dialogue.
/// </summary>
[Serializable]
public class ScenemaControllInfo
{
    [SerializeField]
    private CameraTriggerControllInfo m_cameraCtrl;

    [SerializeField]
    private ScenemaActorControllInfo m_actorCtrl;

    public CameraTriggerControllInfo cameraCtrl
    {
        get{ return m_cameraCtrl; }
        set{ m_cameraCtrl = value; }
    }

    public ScenemaActorControllInfo actorCtrl
    {
        get { return m_actorCtrl; }
        set { m_actorCtrl = value; }
    }

    public void Initialize()
    {
        actorCtrl.Initialize();
    }
}

/// <summary>
/// Component that carries a pair of move and look path transforms.
/// </summary>
public class ScenemaPoint : MonoBehaviour
{
    public Transform[] m_movePath = new Transform[2];
    public Transform[] m_lookPath = new Transform[2];

}

/// <summary>
/// The same step sequence as ScenematicTrigger, held as a serializable object. The owning trigger
/// drives it through Initialize, FireTriggerEvnt and UpdateEvent each frame, and is told through
/// OnEventEnd when it finishes.
/// </summary>
[Serializable]
public class ScenematicEvent
{
    private BaseTrigger m_caller;
    [SerializeField]
    private ScenemaControllInfo[] m_ctrlInfos;

    [SerializeField]
    private NpcAttackTrigger m_afterTrigger;
    /// <summary>
    /// Starts at -1 so that the first advance lands on step 0.
    /// </summary>
    private int m_curCtrlInfoID = -1;
    private bool m_isEnter;

    private BaseScenemaCamCtrler m_scenemaCamCtrler;
    private QuarterViewCamCtrler m_quarterCamCtrler;
    private Vector3 m_mainCamOrigin;

    [SerializeField]
    private Transform[] m_movePath = new Transform[2];
    [SerializeField]
    private Transform[] m_lookPath = new Transform[2];

    public ScenematicEvent()
    {
    }

    public ScenemaControllInfo[] ctrlInfos
    {
        get { return m_ctrlInfos; }
    }


    /// <summary>
    /// Must be called before FireTriggerEvnt, because it stores the quarter-view controller that
    /// every later step uses.
    /// </summary>
    public virtual void Initialize(BaseTrigger caller)
    {
        m_caller = caller;
        m_quarterCamCtrler = Camera.main.GetComponent<QuarterViewCamCtrler>();

        foreach (ScenemaControllInfo ctrlInfo in m_ctrlInfos)
        {
            ctrlInfo.Initialize();
        }
    }

    public void UpdateEvent()
    {
        if (m_isEnter)
        {
            ScenemaControllInfo ctrlInfo = GetCtrlInfo(m_curCtrlInfoID);
            // Only steps whose look type is hero, or that have a look target, move the camera;
            // other steps leave it where it is.
            if (ctrlInfo.cameraCtrl.m_lookType == CameraTriggerLookType.hero || ctrlInfo.cameraCtrl.m_lookTarget)
            {
                iTween.PutOnPath(Camera.main.gameObject, m_movePath, m_scenemaCamCtrler.percentage);
                m_quarterCamCtrler.transform.LookAt(iTween.PointOnPath(m_lookPath, m_scenemaCamCtrler.percentage));
                m_quarterCamCtrler.UpdateFrustumPlanes();
            }
        }
    }

    public virtual void FireTriggerEvnt()
    {
        // An empty sequence returns without touching the camera or the cutscene state.
        if (m_ctrlInfos.Length == 0)
        {
            return;
        }

        if (m_isEnter)
        {
            return;
        }

        m_curCtrlInfoID = -1;
        // Refreshes the quarter-view controller before its position is recorded as
        // m_mainCamOrigin.
        m_quarterCamCtrler.UpdateCtrl();
        m_mainCamOrigin = m_quarterCamCtrler.transform.position;
        SystemManager.Instance.DoTriggerScenematic(false);

        // Calling the end handler directly moves the index from -1 to 0 and starts the first step.
        OnScenemaCtrlEventEnd(1.0f);
    }

    private void DoCameraMovingStart(float fromPosion, float toPosition, float runningTime, float afterCB_Delay)
    {
        if (m_scenemaCamCtrler == null)
        {
            m_scenemaCamCtrler = Camera.main.gameObject.AddComponent<BaseScenemaCamCtrler>();
            m_scenemaCamCtrler.RegistCB(OnScenemaCtrlEventEnd);
        }
        m_scenemaCamCtrler.SlideTo(fromPosion, toPosition, runningTime, afterCB_Delay);


        if (!m_isEnter)
        {
            m_movePath[0].position = m_quarterCamCtrler.transform.position;
            // GetLookStart can read m_lookPath[1] here because it is read before m_lookPath[1] is
            // overwritten further down, so the new look path starts where the previous one ended.
            m_lookPath[0].position = GetLookStart(m_curCtrlInfoID);
            Vector3 lookPos = GetLookPos(m_curCtrlInfoID);
            // Unlike BaseCameraTrigger, the camera pivots around the look position without the
            // offset; the offset affects only the look end point.
            SystemUtil.PivotRotate(m_movePath[1], lookPos, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_Pitch, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_Yaw, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_camDistance);
            m_lookPath[1].position = calcLookPos(lookPos , m_curCtrlInfoID);
            m_quarterCamCtrler.enabled = false;
        }
        m_isEnter = true;
    }

    private void OnScenemaCtrlEventEnd(float destposition)
    {
        m_isEnter = false;
        ProcNextScenemaCtrl(destposition);
    }

    /// <summary>
    /// When a step has both a camera move and dialogue, only the slider's completion advances the
    /// sequence, because the actor callback is registered only when no camera move exists.
    /// </summary>
    private void ProcNextScenemaCtrl(float destposition)
    {
        m_curCtrlInfoID++;
        if (m_curCtrlInfoID < m_ctrlInfos.Length)
        {
            bool existCamCtrl = false;
            ScenemaControllInfo ctrlInfo = GetCtrlInfo(m_curCtrlInfoID);
            if (ctrlInfo.cameraCtrl.m_lookType == CameraTriggerLookType.hero || ctrlInfo.cameraCtrl.m_lookTarget)
            {
                ProcNextCameraMoving();
                existCamCtrl = true;
            }

            if (ctrlInfo.actorCtrl.actor)
            {
                ProcNextActorCtrl(ctrlInfo.actorCtrl, existCamCtrl);
            }

        }
        else
        {
            OnEventEnd();
        }
    }

    private bool ProcNextCameraMoving()
    {
        if (m_curCtrlInfoID < m_ctrlInfos.Length)
        {
            DoCameraMovingStart(0.0f, 1.0f, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_lookMovingRunningtime,
                GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_afterEnd_Delay);
            return true;
        }
        return false;
    }

    private void ProcNextActorCtrl(ScenemaActorControllInfo actorCtrl, bool existCamCtrl)
    {
        actorCtrl.PrepareTalk();
        actorCtrl.Talk();
        if (!existCamCtrl)
        {
            // RegistCB keeps only the first callback, so registering again on later passes has no
            // effect.
            actorCtrl.RegistCB(OnScenemaCtrlEventEnd);
            
        }
        m_isEnter = true;

    }

    /// <summary>
    /// Restores the quarter-view controller, removes the slider from the main camera, then notifies
    /// the caller.
    /// </summary>
    private void OnCameraEventsEnd()
    {
        m_quarterCamCtrler.enabled = true;
        UnityEngine.Object.Destroy(m_scenemaCamCtrler);
        m_scenemaCamCtrler = null;

        m_caller.OnEventEnd();
    }

    private void OnEventEnd()
    {
        // Player and UI control are turned back on before the camera is handed back.
        SystemManager.Instance.DoPcControlEnable();
        SystemManager.Instance.DoUiControlEnable(true);
        OnCameraEventsEnd();
    }
    //////////////////////////////////////////////////////////////////////////
    /// doing math logic
    private Vector3 GetLookStart(int id)
    {
        if (id == 0)
        {
            return m_quarterCamCtrler.lookPos;
        }
        else
        {
            // m_lookPath[1] still holds the previous step's look end at this point.
            return m_lookPath[1].position;

        }
    }

    private Vector3 GetLookPos(int id)
    {
        Vector3 lookPos = Vector3.zero;
        switch(GetCtrlInfo(id).cameraCtrl.m_lookType)
        {
            case CameraTriggerLookType.center:
                // Midpoint between the pin point and the look target.
                lookPos = m_quarterCamCtrler.pinPointTransform.position + (GetCtrlInfo(id).cameraCtrl.m_lookTarget.position - m_quarterCamCtrler.pinPointTransform.position) * 0.5f;
                break;
            case CameraTriggerLookType.target:
                lookPos = GetCtrlInfo(id).cameraCtrl.m_lookTarget.position;
                break;
            case CameraTriggerLookType.hero:
                lookPos = m_quarterCamCtrler.lookPos;
                break;
            default:
                DebugUtil.Error("BaseCameraTrigger:GetLookPos Error undefined type = " + GetCtrlInfo(id).cameraCtrl.m_lookType.ToString());
                break;
        }
        return lookPos;
    }

    private Vector3 calcMovePos(Vector3  lookPos, Vector3 lookOffset, Vector3 camDir, float camDistance)
    {
        if (GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_lookType == CameraTriggerLookType.hero)
        {
            // For hero steps, the camera position recorded when the event fired is returned
            // instead of a ray point.
            return m_mainCamOrigin;
        }
        else
        {
            Vector3 controlPos = lookPos + lookOffset;
            Ray ray = new Ray(controlPos, camDir);
            return ray.GetPoint(camDistance);
        }
    }

    /// <summary>
    /// For hero steps the offset is ignored. For other types, a look position (2,0,1) with offset
    /// (0,1,0) gives (2,1,1).
    /// </summary>
    private Vector3 calcLookPos(Vector3 lookPos, int id)
    {
        if (GetCtrlInfo(id).cameraCtrl.m_lookType == CameraTriggerLookType.hero)
        {
            return lookPos;
        }
        else
        {
            Vector3 controlPos = lookPos + GetCtrlInfo(id).cameraCtrl.m_lookOffset;
            return controlPos;
        }

    }

    //////////////////////////////////////////////////////////////////////////
    /// support function

    private ScenemaControllInfo GetCtrlInfo(int id)
    {
        // No bounds check; callers keep id between 0 and Length - 1.
        return m_ctrlInfos[id];
    }

    public int GetMovePathCount()
    {
        return m_movePath.Length;
    }

    public int GetLookPathCount()
    {
        return m_lookPath.Length;
    }
    /// <summary>
    /// Out-of-range indices are logged and the path is left unchanged.
    /// </summary>
    public void SetMovePath(int i, Transform trans)
    {
        if (i < 0 || i >= m_movePath.Length)
        {
            DebugUtil.Error("ScenematicEvent:SetMovePath error");
            return;
        }
        m_movePath[i] = trans;
    }

    public void SetLookPath(int i, Transform trans)
    {
        if (i < 0 || i >= m_lookPath.Length)
        {
            DebugUtil.Error("ScenematicEvent:SetLookPath error");
            return;
        }
        m_lookPath[i] = trans;
    }
}


/// <summary>
/// Component form of the cutscene: it is fired through the base contact trigger, waits until every
/// actor is ready, and deactivates its own game object when the last step ends.
/// </summary>
public class ScenematicTrigger : BaseContectTrigger
{

    [SerializeField]
    private ScenemaControllInfo[] m_ctrlInfos;
    public ScenemaControllInfo[] ctrlInfos
    {
        get { return m_ctrlInfos; }
        set { m_ctrlInfos = value; }
    }

    [SerializeField]
    private NpcAttackTrigger m_afterTrigger;
    int m_curCtrlInfoID = -1;
    bool m_isEnter;

    BaseScenemaCamCtrler m_scenemaCamCtrler;
    QuarterViewCamCtrler m_quarterCamCtrler;
    Vector3 m_mainCamOrigin;

    /// <summary>
    /// Exposed through followerTrans.
    /// </summary>
    [SerializeField]
    private Transform[] m_followerTransform = new Transform[2];
    [SerializeField]
    private Transform[] m_movePath = new Transform[2];
    [SerializeField]
    private Transform[] m_lookPath = new Transform[2];

    public Transform[] followerTrans
    {
        get { return m_followerTransform; }
    }

    protected override float ClickHoldTime
    {
        get
        {
            return 0.5f;
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        // Here the trigger type is set after base.Initialize, whereas BaseCameraTrigger sets it
        // before.
        m_eTriggerType = ENUM_TRIGGER_TYPE.CameraControl;
        m_quarterCamCtrler = Camera.main.GetComponent<QuarterViewCamCtrler>();

        foreach (ScenemaControllInfo ctrlInfo in m_ctrlInfos)
        {
            ctrlInfo.Initialize();
        }

    }

    public override void UpdateTrigger()
    {
        // Nothing runs, including the base update, until every step's actor reports ready.
        if (!isReady())
        {
            return;
        }

        base.UpdateTrigger();
        // The active check stops camera updates once the object has deactivated itself at the end.
        if (m_isEnter && gameObject.activeInHierarchy)
        {
            ScenemaControllInfo ctrlInfo = GetCtrlInfo(m_curCtrlInfoID);
            if (ctrlInfo.cameraCtrl.m_lookType == CameraTriggerLookType.hero || ctrlInfo.cameraCtrl.m_lookTarget)
            {
                
                iTween.PutOnPath(Camera.main.gameObject, m_movePath, m_scenemaCamCtrler.percentage);                
                m_quarterCamCtrler.transform.LookAt(iTween.PointOnPath(m_lookPath, m_scenemaCamCtrler.percentage));
                
                m_quarterCamCtrler.UpdateFrustumPlanes();
                
            }

        }

    }

    void OnDrawGizmos()
    {
        // The index is -1 before the first step and Length after the last, and both fall outside
        // the array, hence the range check.
        if (m_curCtrlInfoID > -1 && m_curCtrlInfoID < m_ctrlInfos.Length && m_isEnter)
        {
            ScenemaControllInfo ctrlInfo = GetCtrlInfo(m_curCtrlInfoID);
            if (ctrlInfo.cameraCtrl != null)
            {
                if (ctrlInfo.cameraCtrl.m_lookType == CameraTriggerLookType.hero || ctrlInfo.cameraCtrl.m_lookTarget)
                {
                    iTween.DrawPath(m_movePath, Color.magenta);
                    iTween.DrawPath(m_lookPath, Color.cyan);
                    Gizmos.color = Color.black;
                }
            }


        }
    }

    public override void FireTrigger()
    {
        base.FireTrigger();


        if (m_isEnter)
        {
            return;
        }
        
        m_curCtrlInfoID = -1;
        m_quarterCamCtrler.UpdateCtrl();
        m_mainCamOrigin = m_quarterCamCtrler.transform.position;
        // Registers this trigger as the running cutscene; OnTriggerEventsEnd clears it again with
        // null.
        SystemManager.Instance.DoTriggerScenematic(this);
        // Puts the hero into its stand animation and halts the NPCs before the first step.
        SystemManager.Instance.userInfo.user.actorCtrler.aniStateController.SetCurrentAniChaine(CHAR_ANI_INDEX.STAND);
        NpcManager npcMgr = ((CharacterSceneMain)SystemManager.Instance.sceneMain).npcMgr;
        npcMgr.StopImmediate();
        
        OnScenemaCtrlEventEnd(1.0f);

    }
    private void DoCameraMovingStart(float fromPosion, float toPosition, float runningTime, float afterCB_Delay)
    {
        if (m_scenemaCamCtrler == null)
        {
            m_scenemaCamCtrler = Camera.main.gameObject.AddComponent<BaseScenemaCamCtrler>();
            m_scenemaCamCtrler.RegistCB(OnScenemaCtrlEventEnd);
            
        }
        m_scenemaCamCtrler.SlideTo(fromPosion, toPosition, runningTime, afterCB_Delay);


        if (!m_isEnter)
        {
            m_movePath[0].position = m_quarterCamCtrler.transform.position;
            m_lookPath[0].position = GetLookStart(m_curCtrlInfoID);
            Vector3 lookPos = GetLookPos(m_curCtrlInfoID);
            SystemUtil.PivotRotate(m_movePath[1], lookPos, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_Pitch, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_Yaw, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_camDistance);
            m_lookPath[1].position = calcLookPos(lookPos , m_curCtrlInfoID);

            m_quarterCamCtrler.enabled = false;
        }
        m_isEnter = true;
    }

    private void OnScenemaCtrlEventEnd(float destposition)
    {
        m_isEnter = false;
        ProcNextScenemaCtrl(destposition);
    }

    private void ProcNextScenemaCtrl(float destposition)
    {
		// After the object is deactivated, late callbacks from the slider or balloons cannot start
		// further steps.
		if (gameObject.activeInHierarchy == false)
		{
            return;
		}

        m_curCtrlInfoID++;
        if (m_curCtrlInfoID < m_ctrlInfos.Length)
        {
            bool existCamCtrl = false;
            ScenemaControllInfo ctrlInfo = GetCtrlInfo(m_curCtrlInfoID);
            if (ctrlInfo.cameraCtrl.m_lookType == CameraTriggerLookType.hero || ctrlInfo.cameraCtrl.m_lookTarget)
            {
                ProcNextCameraMoving();
                existCamCtrl = true;

            }

            // A missing actor only logs a warning. An actor that is not ready also only logs, and
            // its dialogue still starts.
            if (ctrlInfo.actorCtrl.actor != null)
            {
                if (!ctrlInfo.actorCtrl.actor.ready)
                {
                    Debug.LogWarning("actor is not ready");
				}				
				ProcNextActorCtrl(ctrlInfo.actorCtrl, existCamCtrl);
            }
            else
            {
                DebugUtil.Warning("Can't find actor id = " + m_curCtrlInfoID);
            }
        }
        else
        {
            OnTriggerEventsEnd();
        }

    }

    private bool ProcNextCameraMoving()
    {
        if (m_curCtrlInfoID < m_ctrlInfos.Length)
        {
            DoCameraMovingStart(0.0f, 1.0f, GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_lookMovingRunningtime,
                GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_afterEnd_Delay);
            return true;
        }
        return false;
    }

    private void ProcNextActorCtrl(ScenemaActorControllInfo actorCtrl , bool existCamCtrl)
    {
        actorCtrl.PrepareTalk();
        actorCtrl.Talk();
        if (!existCamCtrl)
        {
            actorCtrl.RegistCB(OnScenemaCtrlEventEnd);

        }
        m_isEnter = true;

    }

    private void OnCameraEventsEnd()
    {
        m_quarterCamCtrler.enabled = true;
        UnityEngine.Object.Destroy(m_scenemaCamCtrler);
        m_scenemaCamCtrler = null;
    }

    /// <summary>
    /// Restores the camera, clears the running cutscene and deactivates the object; overrides can
    /// add work before calling this.
    /// </summary>
    protected override void OnTriggerEventsEnd()
    {
        OnCameraEventsEnd();
        SystemManager.Instance.DoTriggerScenematic(null);
        gameObject.SetActive(false);
    }
    //////////////////////////////////////////////////////////////////////////
    /// doing math logic
    Vector3 GetLookStart(int id)
    {
        if (id == 0)
        {
            return m_quarterCamCtrler.lookPos;
        }
        else
        {
            return m_lookPath[1].position;
        }
    }

    Vector3 GetLookPos(int id)
    {
        Vector3 lookPos = Vector3.zero;
        switch(GetCtrlInfo(id).cameraCtrl.m_lookType)
        {
            case CameraTriggerLookType.center:
                lookPos = m_quarterCamCtrler.pinPointTransform.position + (GetCtrlInfo(id).cameraCtrl.m_lookTarget.position - m_quarterCamCtrler.pinPointTransform.position) * 0.5f;
                break;
            case CameraTriggerLookType.target:
                lookPos = GetCtrlInfo(id).cameraCtrl.m_lookTarget.position;
                break;
            case CameraTriggerLookType.hero:
                lookPos = m_quarterCamCtrler.lookPos;
                break;
            default:
                DebugUtil.Error("BaseCameraTrigger:GetLookPos Error undefined type = " + GetCtrlInfo(id).cameraCtrl.m_lookType.ToString());
                break;
        }
        return lookPos;
    }

    Vector3 calcMovePos(Vector3  lookPos, Vector3 lookOffset, Vector3 camDir, float camDistance)
    {
        if (GetCtrlInfo(m_curCtrlInfoID).cameraCtrl.m_lookType == CameraTriggerLookType.hero)
        {
            return m_mainCamOrigin;
        }
        else
        {
            Vector3 controlPos = lookPos + lookOffset;
            Ray ray = new Ray(controlPos, camDir);
            return ray.GetPoint(camDistance);
        }
    }

    Vector3 calcLookPos(Vector3 lookPos, int id)
    {
        if (GetCtrlInfo(id).cameraCtrl.m_lookType == CameraTriggerLookType.hero)
        {
            return lookPos;
        }
        else
        {
            Vector3 controlPos = lookPos + GetCtrlInfo(id).cameraCtrl.m_lookOffset;
            return controlPos;
        }

    }

    //////////////////////////////////////////////////////////////////////////
    /// support function

    ScenemaControllInfo GetCtrlInfo(int id)
    {
        return m_ctrlInfos[id];
    }

    /// <summary>
    /// Entries without an actor control are skipped; any entry whose actor is not ready blocks the
    /// whole trigger.
    /// </summary>
    bool isReady()
    {
        foreach(ScenemaControllInfo ctrlInfo in m_ctrlInfos)
        {
            if (ctrlInfo.actorCtrl != null  && !ctrlInfo.actorCtrl.isReady)
            {
                return false;
            }
        }
        return true;
    }

}

/// <summary>
/// With m_ignoreContact set, collider enter, stay and exit never reach the base trigger, so the
/// cutscene must be fired some other way.
/// </summary>
public class TutorialScenematicTrigger : ScenematicTrigger
{
    [SerializeField]
    private bool m_ignoreContact;

    protected override void Enter(Collider other)
    {
        if (!m_ignoreContact)
        {
            base.Enter(other);
        }
    }

    protected override void Stay(Collider other)
    {
        if (!m_ignoreContact)
        {
            base.Stay(other);
        }
    }
    protected override void Exit(Collider other)
    {
        if (!m_ignoreContact)
        {
            base.Exit(other);
        }
    }

    protected override void OnTriggerEventsEnd()
    {
        // The tutorial moves to its next state before the base deactivates this object.
        SystemManager.Instance.tutorialManager.NextState();
        base.OnTriggerEventsEnd();
    }
}
