/*
 * Reads the move joystick and fire button each frame through UpdateInput, producing curInput for
 * movement and queuing fire presses that curAttackState reports. While the game is paused, a
 * spinner or global panel is up, or the game UI is hidden, both controls are deactivated and input
 * is zero. On Android and iPhone the on-screen controls are used; elsewhere, keyboard keys,
 * gamepad axes and buttons drive movement, firing, skill icons and mission item icons. ResetCtrler
 * swaps in new controls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

[System.Serializable]
public class UserInputHandler 
{
    [SerializeField]
    private Joystick m_moveJoystick = null;
    [SerializeField]
    private Button2D m_fireBtn = null;

    [SerializeField]
    Vector2 m_curInput = Vector2.zero;
    public Vector2 curInput 
    { 
        get 
        {
            return m_curInput;
        }
    }

    bool m_lastBtnState = false;
    public bool lastButtonState
    {
        get
        {
            return m_lastBtnState;
        }
    }

    /// <summary>
    /// True while any press is queued. Once more than m_btnDelay has passed since the last press,
    /// the read clears the queue yet still returns true, so only the next read gives false. For
    /// example, after a press at 5.0, a read at 5.2 is true and keeps the queue, and a read at 5.4
    /// is true and clears it.
    /// </summary>
    public bool curAttackState
    {
        get
        {
            if(m_btnInputQue.Count != 0)
            {
                if( (Time.realtimeSinceStartup - m_lastBtnInput) > m_btnDelay)
                {
                    m_btnInputQue.Clear();
                    m_lastBtnInput = 0;
                }
                return true;
            }
            return false;
        }
    }

    public void ProcessEndGame()
    {
        m_moveJoystick.Disable();
    }

    public void UpdateInput()
    {
        // Nothing happens until both controls are assigned, by serialization or ResetCtrler.
        if (m_fireBtn == null || m_moveJoystick == null)
        {
            return;
        }

		BaseSceneMain baseSceneMain = SystemManager.Instance.sceneMain;
	    if(null == baseSceneMain) 
		    return;
		
        GameUIManager gameUiManager = baseSceneMain.GameUIMgr;
		bool gameUiManagerPanelVisible = gameUiManager.visibleForMenu;

        bool spinAnimFinished = false;
        bool anyGlobalPanelIsOpen = false;

        if (GlobalUIManager.Exists == true)
        {
            GlobalUIManager globalUIManager = GlobalUIManager.instance;
            spinAnimFinished = globalUIManager.SpinnerPanel.Activated;
            anyGlobalPanelIsOpen = globalUIManager.AnyPanelIsOpen;
        }

        // Input is blocked when the scene is paused, the spinner panel is activated, any global
        // panel is open, or the game UI menu is not visible.
        bool unableToUseController = (baseSceneMain.pause || spinAnimFinished || anyGlobalPanelIsOpen || !gameUiManagerPanelVisible);
        if (unableToUseController)
        {
            // m_disableFlag makes the ControlActivated changes happen only on the blocked and
            // unblocked transitions rather than every frame.
            if( !m_disableFlag )
            {
                m_fireBtn.ControlActivated = false;
                m_moveJoystick.ControlActivated  = false;

                m_disableFlag = true; 
            } 

            // Every blocked frame zeroes movement and resets the joystick; attack input is not
            // read.
            m_curInput = Vector2.zero;
            m_moveJoystick.ResetJoystick();
        }
        else
        {
            if( m_disableFlag == true )
            {
                m_fireBtn.ControlActivated = true;
                m_moveJoystick.ControlActivated = true;

                m_disableFlag = false;
            }

            m_curInput = GetInput();
            UpdateAttackBtn();
        }	
    }

    void UpdateAttackBtn()
    {
        bool isBtnDown = false;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On mobile the fire button counts as down in its push or normal state.
            if (m_fireBtn.state == BtnState.push || m_fireBtn.state == BtnState.normal)
                isBtnDown = true;
        }
        else
        {
            if (Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl) ||
                Input.GetButton("Fire1"))
            {
                // While the key is held, each frame counts as another press as long as the queue
                // is non-empty. If the queue has been cleared while the key is still held,
                // m_lastBtnState stays true and blocks further presses until release.
                if( m_btnInputQue.Count != 0)
                {
                    isBtnDown = true;
                }
                else if (m_lastBtnState == false)
                {
                    isBtnDown = true;
                }
            }

            SkillIconManager skillMgr = ((CombatSkillManager)SystemManager.Instance.userInfo.user.reactor.activeSkilManager).skillIconMgr as SkillIconManager;
            if( (bool)skillMgr )
            {
                // These else-if chains fire at most one skill and one item per frame, with the
                // lower number winning.
                if (Input.GetKey(KeyCode.Keypad1) || Input.GetButton("Fire2"))
                {
                    skillMgr.OnIconClick_1();
                }
                else if (Input.GetKey(KeyCode.Keypad2) || Input.GetButton("Fire3"))
                {
                    skillMgr.OnIconClick_2();
                }
                else if (Input.GetKey(KeyCode.Keypad3) || Input.GetButton("Fire4"))
                {
                    skillMgr.OnIconClick_3();
                }
            }

	        MissionItemIconManager itemMgr = ((CombatSkillManager)SystemManager.Instance.userInfo.user.reactor.activeSkilManager).missionItemIconMgr as MissionItemIconManager;
            if( (bool)itemMgr )
            {
                if (Input.GetButton("Item1"))
                {
                    itemMgr.OnIconClick_1();
                }
                else if (Input.GetButton("Item2"))
                {
                    itemMgr.OnIconClick_2();
                }
                else if (Input.GetButton("Item3"))
                {
                    itemMgr.OnIconClick_3();
                }
            }
        }

        if (isBtnDown == true)
        {
            // The timestamp of the latest press drives the expiry in curAttackState.
            m_lastBtnInput = Time.realtimeSinceStartup;
            m_btnInputQue.Enqueue(isBtnDown);
        }

        m_lastBtnState = isBtnDown;
    }

    float m_lastBtnInput = 0;
    bool m_disableFlag = false;
    [SerializeField]
    float m_btnDelay = 0.3f;
    Queue<bool> m_btnInputQue = new Queue<bool>();
    public void BtnQueClear()
    {
        m_btnInputQue.Clear();
    }

    Vector2 GetInput()
    {
        // Movement is zero without a picking scene, while scenemaRunning is set, without a UI
        // manager, or while any panel is active.
        PickingMovableSceneMain sceneMain = SystemManager.Instance.pickingMovableSceneMain;
        if (sceneMain == null)
        { 
            return Vector2.zero; 
        }
        if (SystemManager.Instance.scenemaRunning)
        { 
            return Vector2.zero; 
        }
        GameUIManager gameUIManager = sceneMain.GameUIMgr;
        if (gameUIManager == null)
        { 
            return Vector2.zero;
        }
        if (gameUIManager.activePanel != null)
        { 
            return Vector2.zero; 
        }

        
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Vector2 curInput = m_moveJoystick.position;

            // Joystick output is scaled to a 960x640 reference, so on a 1920 px wide screen x is
            // halved.
            curInput.x *= (float)960 / Screen.width;
            curInput.y *= (float)640 / Screen.height;

            return curInput;
        }
        else
        {
            float sensitive = 1.0f;

            Vector2 input = Vector2.zero;

            // Opposite keys cancel: D together with A gives x 0.
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                input.x += (+1.0f) * sensitive;
            }

            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                input.x += (-1.0f) * sensitive;
            }

            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                input.y += (+1.0f) * sensitive;
            }

            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                input.y += (-1.0f) * sensitive;
            }

            // An analog axis beyond the ±0.03 dead zone replaces the keyboard value for that axis.
            if (Input.GetAxisRaw("X axis") > 0.03f || Input.GetAxisRaw("X axis") < -0.03f)
                input.x = Input.GetAxisRaw("X axis");
            if (Input.GetAxisRaw("Y axis") > 0.03f || Input.GetAxisRaw("Y axis") < -0.03f)
                input.y = Input.GetAxisRaw("Y axis");

            if (Input.acceleration.sqrMagnitude != 0.0f)
            {
                DebugUtil.Log("Input.acceleration = " + Input.acceleration.ToString());
            }
            if (input.sqrMagnitude != 0.0f)
            {
                input.x *= sensitive;
                input.y *= sensitive;
            }

            return input;
        }
    }

    public void ResetCtrler(Joystick moveJoystick, Button2D fireBtn)
    {
        // Replaces the controls without resetting m_disableFlag or their ControlActivated state.
        m_moveJoystick = moveJoystick;
        m_fireBtn = fireBtn;
    }
}
