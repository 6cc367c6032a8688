/*
 * Turns raw mouse or touch input into PointInputMessage objects for a PointInputHandler.
 * UpdateInput is the per-frame entry point: it clears the three slot states, fills them from
 * touches on Android and iPhone or from the mouse elsewhere, and queues one message per active
 * slot. It then has the handler process its queue and copies current points into last points.
 * Pinch gestures and the scroll wheel bypass the slots and are sent as wheel messages with index
 * 1000.
 */
using UnityEngine;

public class PointDeviceController : MonoBehaviour
{
    [SerializeField]
    private PointInputHandler m_msgHandler = null;
    public PointInputHandler msgHandler
    {
        get
        {
            return m_msgHandler;
        }
    }

	// 터치가 인식을 하는 범위, 기본 전체 화면
    private Rect m_inputRect;
    public Rect inputRect
    {
        get
        {
            return m_inputRect;
        }
        set
        {
            m_inputRect = value;
        }
    }

    /// <summary>
    /// Three slots: touches beyond the third and mouse buttons beyond index 2 are ignored.
    /// </summary>
    private PointInputType[] m_InputState = new PointInputType[3];		///< 터치 최대 허용 개수.
    private Vector3[] m_lastPoint = new Vector3[3];		///< 마지막 터치 위치.
    private Vector3[] m_curPoint = new Vector3[3];		///< 현재 터치 위치.
    private float[] m_lastMouseUpTime = new float[3];	///< 마지막 터치 시간(더블 터치 체크).

    [SerializeField]
    float m_touchZoomSensortive = 0.04f;				///< 손가락 줌 민감도.
    [SerializeField]
    float m_mouseZoomSensortive = 3.733f;				///< 마우스 줌 민감도.
    [SerializeField]
    float m_doubleClickSensortive = 0.2f;				///< 더블 터치 허용 시간 간격.

    void Awake()
    {
        m_inputRect = new Rect(0, 0, Screen.width, Screen.height);

		// 초기화.
        for (int i = 0; i < m_InputState.Length; ++i)
        {
            m_InputState[i] = PointInputType.none;
            m_lastPoint[i] = Vector3.zero;
            m_curPoint[i] = Vector3.zero;
            m_lastMouseUpTime[i] = 0.0f;
        }
    }

    public void UpdateInput(POINTER_INFO ptr)
    {
        if (!enabled)
            return;
		
        // normal input handling
        for (int i = 0; i < m_InputState.Length; ++i)
        {
            // Cleared every frame, so a slot with no input this frame sends no message.
            m_InputState[i] = PointInputType.none;
        }

        // platform에 따른 동작 함수 실행.
        if (IsTouchDevice())
            UpdateTouchInput(ptr);
        else
            UpdateClickInput(ptr);

        // 현재 입력 상태를 읽고 최종 입력 상태 값을 저장.
        for (int index = 0; index < m_InputState.Length; ++index)
        {
            if (m_InputState[index] != PointInputType.none)
            {
                PointInputMessage msg = new PointInputMessage();

                msg.m_index = index;
                msg.m_state = m_InputState[index];
                // m_lastPoint still holds the previous frame's position here, because the backup
                // step runs only after messages are sent.
                msg.m_lastPoint = m_lastPoint[index];
                msg.m_currentPoint = m_curPoint[index];

                InputMsg(msg);
            }
        }
 
        // The handler drains its queue now, so these messages are handled within this call.
        ProcessMessage();

        // platform에 따른 이전 프레임 상태 값 대입 함수 실행.
        if (IsTouchDevice())
            BackupTouchInput();
        else
            BackupClickInput();
    }

	/// 터치 입력처리 테스트.
    private void UpdateTouchInput(POINTER_INFO ptr)
    {
		//두손가락으로 터치가 되면 줌인줌아웃한다, 
        if( Input.touchCount == 2 )
        {
		// Pinch zoom only applies in Town and Mission scenes; elsewhere a two-finger touch does
		// nothing at all, not even slot updates.
		if (SystemManager.Instance.sceneMain == null)
			return;

		BaseSceneMain sceneMain = SystemManager.Instance.sceneMain;
		if (sceneMain.sceneid != SCENE_ID.Town && sceneMain.sceneid != SCENE_ID.Mission)
			return;

		CharacterSceneMain cSM = (CharacterSceneMain)sceneMain;

            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            // If either finger is the one steering the joystick, the pair is not treated as a
            // pinch.
            if (cSM.joyStick.lastFingerId == touch0.fingerId ||
                cSM.joyStick.lastFingerId == touch1.fingerId)
                return;

            if (touch0.phase == TouchPhase.Moved || touch1.phase == TouchPhase.Moved)
            {
                Vector2 cur_distance = touch0.position - touch1.position;
                // Previous positions are rebuilt by subtracting each touch's deltaPosition.
                Vector2 pre_distance = ( touch0.position - touch0.deltaPosition) - ( touch1.position - touch1.deltaPosition );

                // Example: fingers now 120 px apart and 100 px before give zoomFactor 20, sent as
                // a wheel factor of -20 * 0.04 = -0.8. Spreading fingers gives a negative factor,
                // matching the negated mouse wheel.
                float zoomFactor = cur_distance.magnitude - pre_distance.magnitude;
                {
                    PointInputMessage msg = new PointInputMessage();
                    // Index 1000 lies outside the slot range and marks a slot-less wheel message.
                    msg.m_index = 1000;
                    msg.m_state = PointInputType.wheel;
                    msg.m_wheelfactor = -zoomFactor * m_touchZoomSensortive;
                    InputMsg(msg);
                }
            }
        }
        else// single touch
        {
            int count = Input.touchCount;
            // Only the first three touches are read, and the touch order from Input.GetTouch sets
            // the slot.
            if (count > m_InputState.Length)
                count = m_InputState.Length;

            for (int index = 0; index < count; ++index)
            {
                Touch touch = Input.GetTouch(index);
                m_curPoint[index] = touch.position;
                // As with the mouse, the press of a second or later quick tap is reported as
                // doubleInput in place of down; its other phases keep their states.
                if (touch.tapCount >= 2 && touch.phase == TouchPhase.Began)
                {
                    m_InputState[index] = PointInputType.doubleInput;
                }
                else
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            m_InputState[index] = PointInputType.down;
                            break;
                        case TouchPhase.Ended:
                            m_InputState[index] = PointInputType.up;
                            break;
                        case TouchPhase.Canceled:
                            m_InputState[index] = PointInputType.cancel;
                            break;
                        case TouchPhase.Stationary:
                            m_InputState[index] = PointInputType.press;
                            break;
                        case TouchPhase.Moved:
                            m_InputState[index] = PointInputType.move;
                            break;
                    }
                }
            }
        }
    }

	/// 손가락 정보 처리.
    private void BackupTouchInput()
    {
        // Slots with a live touch keep their current point as last point, and every unused slot is
        // set to slot 0's current point. With one touch, slots 1 and 2 both take slot 0's point;
        // with none, all three do.
        int jointType = 0;
        int count = Input.touchCount;
        if (count > m_InputState.Length)
            count = m_InputState.Length;
        for (; jointType < count; ++jointType)
        {
            m_lastPoint[jointType] = m_curPoint[jointType];
        }

        if (jointType < m_InputState.Length)
        {
            for (; jointType < m_InputState.Length; jointType++)
            {
                m_curPoint[jointType] = m_curPoint[0];
                m_lastPoint[jointType] = m_curPoint[0];
            }
        }
    }

	/// 마우스 입력처리.
    void UpdateClickInput(POINTER_INFO ptr)
    {
        // A scroll-wheel frame sends only the wheel message: button slots stay none and
        // m_curPoint[0] is not refreshed.
        float f = Input.GetAxis("Mouse ScrollWheel");
        if (f != 0.0f)
        {
            {
                PointInputMessage msg = new PointInputMessage();
                msg.m_index = 1000;
                msg.m_state = PointInputType.wheel;
                msg.m_wheelfactor = -f * m_mouseZoomSensortive;
                InputMsg(msg);
            }
        }
        else
        {
            // Touch count is only logged here; touches are not read on this path.
            if (0 < Input.touchCount)
                DebugUtil.Log("touchCount = " + Input.touchCount);

            m_curPoint[0] = Input.mousePosition;

            bool isPointInRect = true;
            bool isNoDiff = true;
            {
                // isNoDiff is true when the mouse has not moved since last frame's backup.
                if (m_lastPoint[0] != m_curPoint[0])
                {
                    isNoDiff = false;
                }
            }
            // Checks against the full screen, not m_inputRect.
            isPointInRect = IsScreenInside(m_curPoint[0]);

            for (int jointType = 0; jointType < m_InputState.Length; ++jointType)
            {
                if (Input.GetMouseButtonDown(jointType))
                {
                    m_InputState[jointType] = PointInputType.down;
                    // A press becomes doubleInput when the mouse hasn't moved since last frame and
                    // the same button was released less than m_doubleClickSensortive ago. For
                    // example, a release at 10.00 and a press at 10.15 give 0.15 < 0.2.
                    if (isNoDiff == true && Time.realtimeSinceStartup - m_lastMouseUpTime[jointType] < m_doubleClickSensortive)
                    {
                         m_InputState[jointType] = PointInputType.doubleInput;
                    }
                }
                else if (Input.GetMouseButtonUp(jointType))
                {
                    m_InputState[jointType] = PointInputType.up;
                    m_lastMouseUpTime[jointType] = Time.realtimeSinceStartup;
                }
                else if (Input.GetMouseButton(jointType))
                {
                    // A held button gives cancel outside the screen; otherwise it gives press if
                    // the mouse is still and move if it moved.
                    if (isPointInRect == false)
                    {
                        m_InputState[jointType] = PointInputType.cancel;
                    }
                    else if (isNoDiff == true)
                    {
                        m_InputState[jointType] = PointInputType.press;
                    }
                    else
                    {
                        m_InputState[jointType] = PointInputType.move;
                    }
                }
            }
        }
    }

	/// 마우스 입력 처리.
    void BackupClickInput()
    {
        // All slots collapse onto the mouse position, so the next frame's isNoDiff compares
        // against this frame's point.
        m_lastPoint[0] = m_lastPoint[1] = m_lastPoint[2] = m_curPoint[1] = m_curPoint[2] = m_curPoint[0];
    }
	/// 현재 플랫폼을 확인하고 터치가 가능한 플랫폼인지 확인.
    protected bool IsTouchDevice()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            return true;

        return false;
    }

	/// 입력 데이터를 통해 행동을 수행.
    void InputMsg(PointInputMessage msg)
    {
        // Messages are dropped, not queued, while the handler is disabled.
        if (m_msgHandler.enabled)
            m_msgHandler.PushQue(msg);
    }
	/// 입력 데이터를 통해 행동 명령 처리.
    void ProcessMessage()
    {
        if (m_msgHandler.enabled)
            m_msgHandler.ProcessMessage();
    }
	/// Screen 위치 확인. 
    bool IsScreenInside(Vector3 point)
    {
        if (point.x < 0 || point.x >= Screen.width ||
            point.y < 0 || point.y >= Screen.height)
            return false;

        return true;
    }
	/// 입력 범위 설정.
    bool IsInputRect(Vector3 point)
    {
        // Bounds are half-open: with xMin 0 and xMax 960, x = 0 is inside while x = 960 is
        // outside.
        if (point.x < m_inputRect.xMin || point.x >= m_inputRect.xMax ||
            point.y < m_inputRect.yMin || point.y >= m_inputRect.yMax)
            return false;

        return true;
    }
}
