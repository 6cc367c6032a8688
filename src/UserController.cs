/*
 * Drives the user's character from the joystick and button input. Init first initializes the PC
 * chain manager with the input handler, then finds the controls, then runs the base Init. Chain
 * updates, input, movement and looking run only while PcControlEnable is set. The state update,
 * effects and sounds always run. The nextProcState flag is cleared last.
 */
using UnityEngine;
using System;

public class UserController : PcController
{
	// 컨트롤 관련 처리 자료 구조 
	[SerializeField]
	private CharacterController		m_character = null;
	/// <summary>
	/// The attacking state from the last movement update, used to find when an attack starts or
	/// ends.
	/// </summary>
	private bool					m_lastAttacking = false;

	//오디오리스너를 Z축 기준으로만 회전시키기 위한 장치
	private GameObject	m_audioListener = null;
	private Transform	m_audioLstnT = null;
	
	[SerializeField]
	private PcAniStateChainManager m_pcAniChainManager = new PcAniStateChainManager();
	[SerializeField]
	private UserInputHandler m_inputHandler = new UserInputHandler();
	
	private Vector3			m_movement = Vector3.zero;
	[SerializeField]
	private float			m_speed = 5f;
	private Vector3 		velocity = Vector3.zero;
	
	public override AniStateChainManager	aniChainManager
	{
		get
		{
			return m_pcAniChainManager;
		}
	}
	
	/// <summary>
	/// Scales the base speed by the path agent's speed relative to the default user speed. For
	/// example, an agent at twice the default speed gives 10 with the default of 5.
	/// </summary>
	private float speed
	{
		get
		{
			return m_speed * m_charInfo.pathAgent.GetSpeed()/NavPathAgent.defaultUserSpeed;
		}
	}

	/// <summary>
	/// PickInputHandler blocks wheel zoom while this is true.
	/// </summary>
	public bool LastBtnState
	{
		get
		{
			return m_inputHandler.lastButtonState;
		}
	}
	
	/// <summary>
	/// Disabling the component also stops UpdateControll.
	/// </summary>
	private void OnEndGame()
	{
		m_inputHandler.ProcessEndGame();
		enabled = false;
    }
	
	public override void Init (ActorFSMAgent fsmAgent)
	{
		m_pcAniChainManager.Init(m_aniStateController, m_inputHandler, fsmAgent);

		ResetCtrler();

		base.Init(fsmAgent);
	}
	
	/// <summary>
	/// Called from OnDestroy to release the PC chain manager.
	/// </summary>
	protected override void Final()
	{
		m_pcAniChainManager.Final();
	}
	
    /// <summary>
    /// Re-initializes with the input handler as well, matching Init.
    /// </summary>
    public override void AniChainManagerInit(ActorFSMAgent fsmAgent)
    {
		m_pcAniChainManager.Init(m_aniStateController, m_inputHandler, fsmAgent);
    }

    protected override void StateControllerInit()
    {
        m_aniStateController.Init(m_aniHandler, aniChainManager, m_stepWalk);
    }
	
	protected override void UpdateControll()
	{
		if (m_aniStateController.aniHandler == null)
		{
			return;
		}
		
		if (SystemManager.Instance.PcControlEnable == true)
		{
			aniChainManager.UpdateChain(true);
		}

		m_aniStateController.UpdateState();
		
		if (SystemManager.Instance.PcControlEnable == true)
		{
			m_inputHandler.UpdateInput();

			UpdateMovemnet();
		
			LookUpdate(m_inputHandler.curAttackState);
		}
		
	    // AngleAxis with angle 0 is the identity, so the linked listener's world rotation is
	    // pinned each frame.
	    if (m_audioListener != null)
        {
			m_audioLstnT.rotation = Quaternion.AngleAxis(0, Vector3.up);
		}
		
		UpdateWeaponEffect();
		UpdateAttackSwing();
		
		PlayAniSound();
		
		m_aniStateController.nextProcState = false;;
	}

	private void UpdateMovemnet()
	{
		bool isAttacking = m_aniStateController.IsAttacking();
		
		// 움직임 2차 처리 : 캐릭터마다 달리 움직이는 경우가 있고, 특정 공격이 있을 경우 담당한다.
		// 이벤트에서 직접 적으로 네비게이션 메쉬를 이동시키던가, 상대에게서 스냅을 맞춰야 한다면 여기서!
		if (m_aniStateController.IsSkillAniRunning() == true)
		{
			return;
		}
		else if (m_aniStateController.curstate == CHAR_ANI_INDEX.RA_DODGE_BACKWARD)
		{
			return;
		}

		if (UnityEngine.Camera.main == null)
		{
			return;
		}
		
		// The input is turned into camera-relative movement on the ground plane, normalized and
		// then scaled by speed.
		m_movement = UnityEngine.Camera.main.transform.TransformDirection(new Vector3(m_inputHandler.curInput.x, 0, m_inputHandler.curInput.y));
		m_movement.y = 0;
        m_movement.Normalize();
		m_movement *= speed;
		m_movement += velocity;

		if (m_character.isGrounded == false)
		{
			m_movement += Physics.gravity;
		}
		
		// A change in the attacking flag resets the step walker on both edges. While attacking,
		// the character steps along the input direction, or along forward when there is no input.
		if (isAttacking == true)
		{
			if (m_lastAttacking == false)
			{
				OnAttackStart();	
			}
			
			// 공격의 경우에는 항상 앞을 보도록.
			Vector3 character_dir = m_movement;
			character_dir.y = 0;
			if (character_dir.magnitude == 0)
			{
				character_dir = m_thisTransform.forward.normalized;
			}
			else
			{
				character_dir = character_dir.normalized;
			}
			FaceMovementDirection(character_dir);
			CharStepMove(character_dir, true);
		}
		else
		{
			if (m_lastAttacking == true)
			{
				OnAttackEnd();
			}			
			
			// Near-zero movement resets the step walker, so the walk restarts from step 0.
			if (m_movement.magnitude < 0.01f)
			{
				m_aniStateController.ResetStepWalk(0);	
			}			
			FaceMovementDirection(m_movement);
	
			CharStepMove(m_movement, false);
		}
		
		m_lastAttacking = isAttacking;
	}
	
	private void OnAttackStart()
	{
		m_aniStateController.ResetStepWalk(0);	
	}
	
	private void OnAttackEnd()
	{
		m_aniStateController.ResetStepWalk(0);	
	}

	private void FaceMovementDirection (Vector3 movement)
	{
		if (m_charInfo.alive == false)
		{
			return;
		}
		
		// During an attack the facing changes only on a state-entry frame, so it stays locked in
		// the middle of a swing.
		if (m_aniStateController.IsAttacking() == true && m_aniStateController.nextProcState == false)
		{
			return;
		}
		
		Vector3 tfrmDir = movement * 10f;
		tfrmDir.y = 0f;
		
		// After the factor of 10, this turns only for a horizontal movement above 0.01. For
		// example, 0.005 gives 0.05, which is ignored.
		if (tfrmDir.magnitude > 0.1f)
		{
			// This character turns towards the joycon "target angle"
			m_thisTransform.forward = tfrmDir.normalized;
		}	
	}
	
	//Joystick와 Button 두개가 없을수도 있기에 따로 호출해준다.
	public void ResetCtrler()
	{
		// Either lookup may return null when the control is absent, and the null is passed on.
		Joystick overLookJoycon = FindObjectOfType(typeof(Joystick)) as Joystick;
		Button2D btn = FindObjectOfType(typeof(Button2D)) as Button2D;
		m_inputHandler.ResetCtrler(overLookJoycon, btn);
	}

	#region Inherited
	public override ActorControlledBy actualController
	{
		get
		{
			return ActorControlledBy.User;	
		}
	}
	#endregion

	public void LinkAudioListener(GameObject listener)
	{
		m_audioListener = listener;
		m_audioLstnT = listener.transform;
	}
	
	public void UnlinkAudioListener()
	{
		m_audioListener = null;
		m_audioLstnT = null;
	}
}
