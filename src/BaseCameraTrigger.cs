/*
 * Plays a scripted series of camera moves, one for each entry in m_ctrlInfos, after taking the
 * main camera away from its quarter-view controller. FireTrigger stops the player character and
 * starts the first move. DoCameraMovingStart attaches a BaseScenemaCamCtrler to the main camera,
 * which slides a percentage from 0 to 1 and calls OnCameraMovingEnd when it finishes. While
 * m_isEnter is set, OnGUI puts the camera on the two-point move path at that percentage and aims
 * it along the look path. OnCameraMovingEnd starts the next move, or after the last one restores
 * the quarter-view controller, destroys the slider and deactivates the trigger object.
 */
using UnityEngine;


public class BaseCameraTrigger : BaseContectTrigger 
{

    /// <summary>
    /// Ordered camera moves, played from index 0 upward.
    /// </summary>
    [SerializeField]
    private CameraTriggerControllInfo[] m_ctrlInfos;

    /// <summary>
    /// Index of the move in progress; set to 0 on fire and equal to m_ctrlInfos.Length once the
    /// sequence has finished.
    /// </summary>
    [SerializeField]
    private int m_curCtrlInfoID;
    /// <summary>
    /// True while a move is running; it blocks re-firing and gates the per-frame camera placement
    /// and gizmos.
    /// </summary>
    bool m_isEnter;

    /// <summary>
    /// Added to the main camera on the first move and destroyed after the last one.
    /// </summary>
    BaseScenemaCamCtrler m_scenemaCamCtrler;

    /// <summary>
    /// Both paths are rewritten at the start of each move: index 0 holds the start point and index
    /// 1 the end point.
    /// </summary>
    [SerializeField]
    private Transform[] m_movePath = new Transform[2];
    [SerializeField]
    private Transform[] m_lookPath = new Transform[2];


    public override void Initialize()
    {
        m_eTriggerType = ENUM_TRIGGER_TYPE.CameraControl;
        base.Initialize();
        
    }

    void OnGUI()
    {
        if (m_isEnter)
        {
            // percentage is the slider's 0..1 progress, so the camera pose follows the slide
            // without animating the transforms directly.
            iTween.PutOnPath(Camera.main.gameObject, m_movePath, m_scenemaCamCtrler.percentage);
            CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
            sceneMain.quarterViewCamCtrler.transform.LookAt(iTween.PointOnPath(m_lookPath, m_scenemaCamCtrler.percentage));
            // The quarter-view controller is disabled during the move, so its frustum planes are
            // refreshed here by hand after the manual rotation.
            sceneMain.quarterViewCamCtrler.UpdateFrustumPlanes();
        }
    }

    void OnDrawGizmos()
    {
        // The index check matters because m_curCtrlInfoID equals Length after the last move, and
        // GetCtrlInfo does not check bounds.
        if (m_curCtrlInfoID < m_ctrlInfos.Length && m_isEnter)
        {                  
                iTween.DrawPath(m_movePath, Color.magenta);
                iTween.DrawPath(m_lookPath, Color.cyan);
                Gizmos.color = Color.black;
                Gizmos.DrawLine(Camera.main.transform.position, GetCtrlInfo(m_curCtrlInfoID).m_lookTarget.position);
        }
    }

    public override void FireTrigger()
    {
		base.FireTrigger();

        //fire event
        if (m_isEnter)
        {
            // A fire that arrives while a move is running is ignored.
            return;
        }

        m_curCtrlInfoID = 0;
        // Stops the player's path and sends it an Idle message so it does not walk during the
        // cutscene.
        DoPcControlDisable();
        DoCameraMovingStart(0.0f, 1.0f, GetCtrlInfo(m_curCtrlInfoID).m_lookMovingRunningtime, 
            GetCtrlInfo(m_curCtrlInfoID).m_afterEnd_Delay);
        
    }

    private void DoPcControlDisable()
    {
        CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
        sceneMain.mainPC.pathAgent.StopPath();
        BaseGameMsg msg = new BaseGameMsg(GameMsgType.Idle);
        sceneMain.mainPC.fsmAgent.GetCurState().Push(msg);

    }

    private void DoCameraMovingStart(float fromPosion,  float toPosition, float runningTime, float afterCB_Delay)
    {
        if(m_scenemaCamCtrler == null)
        {
            // The slider is created once and its end callback registered once; later moves reuse
            // it until OnCameraMovingEnd destroys it.
            m_scenemaCamCtrler = Camera.main.gameObject.AddComponent<BaseScenemaCamCtrler>();
            m_scenemaCamCtrler.RegistCB(OnCameraMovingEnd);
        }
        m_scenemaCamCtrler.SlideTo(fromPosion, toPosition, runningTime, afterCB_Delay);


        // OnCameraMovingEnd clears m_isEnter before it starts the next move, so the path endpoints
        // are rebuilt for every move.
        if (!m_isEnter)
        {
            CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
            m_movePath[0].position = sceneMain.quarterViewCamCtrler.transform.position;
            m_lookPath[0].position = GetLookStart(m_curCtrlInfoID);
            Vector3 lookPos = GetLookPos(m_curCtrlInfoID);
            // The control point is the look position shifted by m_lookOffset; PivotRotate places
            // the camera's end point around it using pitch, yaw and distance.
            Vector3 controlPos = lookPos + GetCtrlInfo(m_curCtrlInfoID).m_lookOffset;
            SystemUtil.PivotRotate(m_movePath[1], controlPos, GetCtrlInfo(m_curCtrlInfoID).m_Pitch, GetCtrlInfo(m_curCtrlInfoID).m_Yaw, GetCtrlInfo(m_curCtrlInfoID).m_camDistance);
            m_lookPath[1].position = calcLookPos(lookPos , GetCtrlInfo(m_curCtrlInfoID).m_lookOffset);

            // Disabled so the quarter-view controller does not fight the scripted pose.
            sceneMain.quarterViewCamCtrler.enabled = false;
        }
        m_isEnter = true;
    }

    private void OnCameraMovingEnd(float destposition)
    {
        CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
        // Cleared first so the next DoCameraMovingStart rebuilds the paths.
        m_isEnter = false;
        // Example with 3 entries: after move 0 the index becomes 1 and the next move starts; after
        // move 2 it becomes 3, which is not below 3, so cleanup runs.
        if (m_curCtrlInfoID < m_ctrlInfos.Length)
        {
            m_curCtrlInfoID ++;
            if (m_curCtrlInfoID < m_ctrlInfos.Length)
            {
                DoCameraMovingStart(0.0f, 1.0f, GetCtrlInfo(m_curCtrlInfoID).m_lookMovingRunningtime,
                    GetCtrlInfo(m_curCtrlInfoID).m_afterEnd_Delay);
            }
            else
            {
                sceneMain.quarterViewCamCtrler.enabled = true;
                UnityEngine.Object.Destroy(m_scenemaCamCtrler);
                m_scenemaCamCtrler = null;
                gameObject.SetActive(false);
            }
        }
        else
        {
            sceneMain.quarterViewCamCtrler.enabled = true;
            UnityEngine.Object.Destroy(m_scenemaCamCtrler);
            m_scenemaCamCtrler = null;
            gameObject.SetActive(false);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    /// doing math logic
    Vector3 GetLookStart(int id)
    {
        // The first move starts looking where the quarter-view camera looked; later moves start at
        // the previous move's look end (its look position plus offset), so the gaze stays
        // continuous.
        if (id == 0)
        {
            return SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.lookPos;
        }
        else
        {
            Vector3 lookPos = GetLookPos(id - 1);
            return calcLookPos(lookPos, GetCtrlInfo(id - 1).m_lookOffset);
        }
    }

    Vector3 GetLookPos(int id)
    {
        CharacterSceneMain sceneMain = SystemManager.Instance.characterSceneMain;
        Vector3 lookPos = Vector3.zero;
        switch(GetCtrlInfo(id).m_lookType)
        {
            case CameraTriggerLookType.center:
                // Midpoint between the pin point and the target; for example, pin (0,0,0) and
                // target (4,0,2) give (2,0,1).
                lookPos = sceneMain.quarterViewCamCtrler.pinPointTransform.position + (GetCtrlInfo(id).m_lookTarget.position - SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.pinPointTransform.position) * 0.5f;
                break;
            case CameraTriggerLookType.target:
                lookPos = GetCtrlInfo(id).m_lookTarget.position;
                break;
            case CameraTriggerLookType.hero:
                lookPos = sceneMain.quarterViewCamCtrler.lookPos;
                break;
            default:
                // An unknown look type is logged, and Vector3.zero is returned.
                DebugUtil.Error("BaseCameraTrigger:GetLookPos Error undefined type = " + GetCtrlInfo(id).m_lookType.ToString());
                break;
        }
        return lookPos;
    }

    Vector3 calcMovePos(Vector3  lookPos, Vector3 lookOffset, Vector3 camDir, float camDistance)
    {
        Vector3 controlPos = lookPos + lookOffset;
        Ray ray = new Ray(controlPos, camDir);
        return ray.GetPoint(camDistance);
    }

    Vector3 calcLookPos(Vector3 lookPos, Vector3 lookOffset)
    {
        Vector3 controlPos = lookPos + lookOffset;
        return controlPos;

    }

    //////////////////////////////////////////////////////////////////////////
    /// support function

    CameraTriggerControllInfo GetCtrlInfo(int id)
    {
        // No bounds check; callers must keep id below m_ctrlInfos.Length.
        return m_ctrlInfos[id];
    }
}
