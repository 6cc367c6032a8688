/*
 * Moves the main camera between its quarter-view position and a close view of the player character
 * when a menu panel opens or closes. DoSlideForword disables the quarter-view controller, enables
 * the scenema controller and hides other UI; DoSlide then builds two-point move and look paths.
 * DoSlideBackword restores the UI and slides over the same points swapped. UpdateScenema runs each
 * frame while m_slideWork is true and places the camera along the path at the controller's
 * percentage. OnScenemaEndCB clears that flag and, after closing, hands the camera back to the
 * quarter-view controller, while RotatePC saves the character's rotation on opening and restores
 * it on closing.
 */
using UnityEngine;
using System.Collections;

public class BaseSlideCamMenu : BaseNetworkPanel
{
    [SerializeField]
    protected BaseScenemaCamCtrler m_scenemaCamCtrler;

    private ScenemaPoint m_pathPoints;

    private Quaternion m_HeroRotateOrigin;

    private bool m_slideWork = false;
    protected bool m_openDirection = true;  // true : 메뉴창 진입, false : 메뉴창 이탈
    
    [SerializeField]
    private float m_viewOffsetX = 1.2f;

    [SerializeField]
    private float m_viewDistance = 3.8f;

    [SerializeField]
    protected Bone_ID m_viewBone = Bone_ID.ApproxBody_SPINE; 

    [SerializeField]
    private float m_pitch = 15.0f;

    protected ScenemaPoint pathPoints
    {
        get
        {
            if (m_pathPoints == null)
            {
                m_pathPoints = FindObjectOfType(typeof(ScenemaPoint)) as ScenemaPoint;
            }

            return m_pathPoints;
        }
    }

    // SystemManager.Instance.sceneMain가 반드시 있다는 가정하에import 진행
    public static bool CanShowSlideMenu
    {
        get
        {
            return SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.enabled;
        }
    }

    // Slide 들어가기
    protected void DoSlideForword()
    {
        Camera cam = Camera.main;
        // Always taken from the main camera here, replacing any inspector value.
        m_scenemaCamCtrler = cam.GetComponent<BaseScenemaCamCtrler>();

        PickingMovableSceneMain pickingSceneMain = (PickingMovableSceneMain)SystemManager.Instance.sceneMain;
        pickingSceneMain.TargetMark.targetTrans = null;

        SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.enabled = false;
        m_scenemaCamCtrler.enabled = true;

        GameUIManager gameUIMgr = SystemManager.Instance.sceneMain.GameUIMgr;
        gameUIMgr.SetInvisiblePanelForMenu(false, this);

        DoSlide(true);
    }

    // Slide 나가기
    protected void DoSlideBackword()
    {
        GameUIManager gameUIMgr = SystemManager.Instance.sceneMain.GameUIMgr;
        // The UI is shown again before the camera starts moving back.
        gameUIMgr.SetInvisiblePanelForMenu(true, this);

        DoSlide(false);
    }

    // Slide Process
    protected void DoSlide(bool dir)
    {
        // Set before RotatePC, which branches on it.
        m_openDirection = dir;

        RotatePC();

        if (m_openDirection == true)
        {
            CharacterSceneMain cmain = SystemManager.Instance.characterSceneMain;
            // Slide 경로 셋팅
            pathPoints.m_movePath[0].position = cmain.quarterViewCamCtrler.transform.position;
            pathPoints.m_lookPath[0].position = cmain.quarterViewCamCtrler.lookPos;

            Transform magicCircleTrans = cmain.mainPC.actorCtrler.aniStateController.aniHandler.aniHandle.transform;
            Vector3 viewTargetPos = magicCircleTrans.Find(Find_char_bone_names.Bone_String[(int)m_viewBone]).position;
            ActorCollider actorCol = cmain.mainPC.actorCollider;

            viewTargetPos.x += m_viewOffsetX * actorCol.height;
            pathPoints.m_lookPath[1].position = viewTargetPos;

            float d = m_viewDistance * actorCol.height;
            SystemUtil.PivotRotate(pathPoints.m_movePath[1], pathPoints.m_lookPath[1].position, m_pitch, 0, d);
        }
        else
        {
            // Closing reuses the two points from opening, swapped, so a DoSlide(true) must have
            // filled them first.
            Vector3 _temp = pathPoints.m_movePath[0].position;
            pathPoints.m_movePath[0].position = pathPoints.m_movePath[1].position;
            pathPoints.m_movePath[1].position = _temp;

            _temp = pathPoints.m_lookPath[0].position;
            pathPoints.m_lookPath[0].position = pathPoints.m_lookPath[1].position;
            pathPoints.m_lookPath[1].position = _temp;
        }

        m_scenemaCamCtrler.RegistCB(OnScenemaEndCB);
        m_scenemaCamCtrler.SlideTo(0.0f, 1.0f, 0.5f, 0.5f);

        m_slideWork = true;
        // The coroutine stops once OnScenemaEndCB sets m_slideWork to false.
        StartCoroutine(UpdateScenema());
    }

    void RotatePC()
    {
        CharacterSceneMain cmain = SystemManager.Instance.characterSceneMain;

        // PC 회전시키기
        Transform heroPCT = cmain.mainPC.transform;

        if (m_openDirection == true)
        {
            // The rotation is saved only when opening; closing restores this saved value.
            m_HeroRotateOrigin = heroPCT.rotation;
            heroPCT.LookAt(cmain.quarterViewCamCtrler.transform.position);

            // 카메라를 몸이 따라가지 않도록, 몸 회전축을 바라보게하고...
            Quaternion rot = heroPCT.rotation;
            // Zeroing the x and z components leaves only a turn about the vertical axis toward the
            // camera.
            rot.x = 0.0f;
            rot.z = 0.0f;
            heroPCT.rotation = rot;
        }
        else
        {
            heroPCT.rotation = m_HeroRotateOrigin;
        }
    }

    #region Callback_function
    // 끝났을 때 호출될 콜백 함수
    public void OnScenemaEndCB(float destposition)
    {
        m_slideWork = false;

        // Called again at the end: after opening it applies the camera-facing turn once
        // more while keeping the saved rotation, and after closing it restores the saved rotation.
        Quaternion heroRotateOrigin = m_HeroRotateOrigin;
        RotatePC();
        m_HeroRotateOrigin = heroRotateOrigin;

        if (m_openDirection == false)
        {
            SystemManager.Instance.characterSceneMain.quarterViewCamCtrler.enabled = true;
            m_scenemaCamCtrler.enabled = false;
        }
    }

    protected IEnumerator UpdateScenema()
    {
        while (m_slideWork == true)
        {
            CharacterSceneMain scenemain = SystemManager.Instance.characterSceneMain;

            // 기존에 잘 작동하던 'iTween.PutOnPath' 따라하기
            iTween.PutOnPath(Camera.main.gameObject, pathPoints.m_movePath, m_scenemaCamCtrler.percentage);

            // Position is applied to Camera.main, while the look direction goes through the
            // quarter-view controller's transform, whose frustum planes are then refreshed.
            scenemain.quarterViewCamCtrler.transform.LookAt(iTween.PointOnPath(pathPoints.m_lookPath, m_scenemaCamCtrler.percentage), Vector3.up);
            scenemain.quarterViewCamCtrler.UpdateFrustumPlanes();
            // One path update runs per frame, at the end of that frame.
            yield return new WaitForEndOfFrame();
        }

    }
    #endregion
}
