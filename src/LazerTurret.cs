/*
 * Runs a twin-beam laser turret as a per-frame state machine. Init creates two beam effects, two
 * eye glows and two damage areas, one of each per eye, and leaves the turret idle in Ready.
 * StartWait starts a loop: wait, light the eyes, turn by m_rotateDegree, raycast each beam onto
 * m_beamTargetCollider, grow the beams, open the door rule's door, damage for m_dillingTime,
 * retract, turn back, close the door and wait again. StopWaiting halts the loop by dropping to
 * None. GamePause toggles a pause; its length is added to the damage timer and the toggle is
 * passed on to the damage areas.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class LazerTurret : MonoBehaviour
{
	/// <summary>
	/// Order matters: UpdateState skips every phase below Waiting, so None and Ready are idle
	/// states.
	/// </summary>
	public enum LazerTurretPhase
	{
		None = 0,	// NONE
		Ready,		// Ready
		Waiting,	// 대기중
		Ready2Rotate,	// 회전 준비
		Rotating,	// 회전중
		Ready2Firing,	// 발사 준비
		Firing,		// 발사중
		Dilling,	// 처리중
		CeaseFiring,// 발사 중지
		Ready2Rollback,	// Rollback 준비
		Rollback_Rotate,// 원위치로 회전
		Rollback_Wait,	// Rollback 대기중
	}

	#region Field
// Rotate Value -->
	[SerializeField] private float m_ready2RotateInterval = 1.0f;		// 회전 준비 구간(회전 준비 시 대기시간)
	[SerializeField] private float m_rollback_WaitInterval = 1.0f;		// 롤백 대기 구간
	[SerializeField] private float m_ready2RollbackInterval = 1.0f;		// Rollback 준비
	/// <summary>
	/// Signed turn in degrees from the start heading. A negative value makes Init set m_dir to -1
	/// so the turret turns the other way.
	/// </summary>
	[SerializeField] private float m_rotateDegree = 90f;
	/// <summary>
	/// Turn speed in degrees per second, used both for the outward turn and the turn back.
	/// </summary>
	[SerializeField] private float m_rotateInterval = 45f;
	[SerializeField] private LazerTurretPhase m_state;
	[SerializeField] private float m_waitInterval; 						// 발사를 위한 대기 인터벌
	private float m_waitStartTime;										// 대기 시작 시간
	private float m_ready2RotateStartTime;								// 회전 준비 시작 시간
	private float m_rollback_WaitStartTime;								// 롤백 대기 시작 시간
	private float m_ready2RollbackStartTime;							// Rollback 준비 시작 시간
	/// <summary>
	/// Sign of +1 or -1 applied to each outward rotation step; rollback uses its negation.
	/// </summary>
	private float m_dir = 1.0f;
	private float m_startY;
	/// <summary>
	/// Absolute target yaw, m_startY + m_rotateDegree. It can be above 360 or below 0, which the
	/// euler angle assignment accepts.
	/// </summary>
	private float m_targetY;
	/// <summary>
	/// Angle turned so far relative to m_startY, unwrapped to 0..360 when turning positive and to
	/// -360..0 when turning negative.
	/// </summary>
	private float m_curAngle;
// <-- Rotate Value

// Firing Value -->
	[SerializeField] private Transform[] m_eyes;
	[SerializeField] private string m_beamEffectPath;
	[SerializeField] private Renderer[] m_beamRenderers;
	[SerializeField] private Collider m_beamTargetCollider;
	/// <summary>
	/// Arrays sized 2 give the turret exactly two eyes; m_eyes and m_beamRenderers must hold at
	/// least two entries for Init's loops.
	/// </summary>
	private GameObject[] m_beamEffectIns = new GameObject[2];
	/// <summary>
	/// World hit point of each beam, lifted 0.05 above the collider; the damage areas are also
	/// placed here.
	/// </summary>
	private Vector3[] m_beamTargetPoints = new Vector3[2];
	/// <summary>
	/// Length that each beam's local z scale must reach before damage starts.
	/// </summary>
	private float[] m_beamDists = new float[2];
	/// <summary>
	/// Rate at which beams grow and shrink, in z-scale units per second.
	/// </summary>
	[SerializeField] private float m_beamSpeed = 1.0f;
	[SerializeField] private float m_dillingTime = 2.0f;		// 총알 지속 시간
	private float m_dillingStartTime;							// 처리 시작 시간
// <-- Firing Value

// Shining Eye -->
	[SerializeField] private string m_shiningEyeEffectPath;
	private GameObject[] m_shiningEyeEffectIns = new GameObject[2];
	private List<ParticleSystem> m_shiningEyes = new List<ParticleSystem>();
// <-- Shining Eye

// DamageArea -->
	[SerializeField] private string m_damageAreaPath;
	[SerializeField] private int m_damage = 1;
	private DamageArea[] m_damageAreas = new DamageArea[2];
	private List<ParticleSystem> m_damageAreaEffects = new List<ParticleSystem>();
// <-- DamageArea

// Pause -->
	private bool m_paused;
	private float m_pauseStartTime;
	/// <summary>
	/// Running total of pause time since the current damage phase began; UpdateFiring resets it to
	/// 0.
	/// </summary>
	private float m_pausedTime;
	/// <summary>
	/// The total of the pauses during the current damage phase.
	/// </summary>
	private float pausedTime
	{
		get { return m_pausedTime; }
	}
// <-- Pause
	private Defeat_Door_Rule m_doorRule;
	#endregion // Field

	#region Unity Framework
	private void Start()
	{
		Init();
	}
	#endregion // Unity Framework

	#region Local Func.
	private void Init()
	{
		m_beamTargetPoints[0] = Vector3.zero;
		m_beamTargetPoints[1] = Vector3.zero;

		// 발사
		GameObject objPrefab = (GameObject)FileSystemUtil.Load(m_beamEffectPath);
		// Beams start at zero z scale, i.e. zero length, and grow along their local z in
		// UpdateFiring.
		Vector3 scale = Vector3.one;
		scale.z = 0;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			m_beamEffectIns[i] = GameObject.Instantiate(objPrefab) as GameObject;
			m_beamEffectIns[i].transform.parent = m_eyes[i];
			m_beamEffectIns[i].transform.localPosition = Vector3.zero;
			m_beamEffectIns[i].transform.localRotation = Quaternion.identity;
			m_beamEffectIns[i].transform.localScale = scale;
			// Replaces the inspector entry with the instantiated effect's renderer, which stays
			// hidden until a beam fires.
			m_beamRenderers[i] = m_beamEffectIns[i].GetComponentInChildren<Renderer>();
			m_beamRenderers[i].enabled = false;
		}

		// 샤이닝 아이
		objPrefab = (GameObject)FileSystemUtil.Load(m_shiningEyeEffectPath);
		for (int i=0;i<m_shiningEyeEffectIns.Length;++i)
		{
			m_shiningEyeEffectIns[i] = GameObject.Instantiate(objPrefab) as GameObject;
			m_shiningEyeEffectIns[i].transform.parent = m_eyes[i];
			m_shiningEyeEffectIns[i].transform.localPosition = Vector3.zero;
			ParticleSystem[] shiningEyeSystems = m_shiningEyeEffectIns[i].GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in shiningEyeSystems)
			{
				// Glows start stopped; UpdateWaiting plays every system collected here.
				p.Stop(true);
				m_shiningEyes.Add(p);
			}
		}

		// 데미지 영역(필드 범위 감지)
		objPrefab = (GameObject)FileSystemUtil.Load(m_damageAreaPath);
		GameObject objDamageArea = null;
		for (int i=0;i<m_damageAreas.Length;++i)
		{
			objDamageArea = GameObject.Instantiate(objPrefab) as GameObject;
			objDamageArea.transform.parent = m_eyes[i];
			objDamageArea.transform.localPosition = Vector3.zero;
			ParticleSystem[] damageAreaEffects = objDamageArea.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in damageAreaEffects)
			{
				p.Stop(true);
				m_damageAreaEffects.Add(p);
			}
			m_damageAreas[i] = objDamageArea.GetComponent<DamageArea>();
			// Each area deals m_damage, lives for m_dillingTime, and stays inactive until
			// UpdateFiring moves it to the beam hit point.
			m_damageAreas[i].m_damageZone.m_damage = m_damage;
			m_damageAreas[i].lifeTime = m_dillingTime;
			objDamageArea.SetActive(false);
		}
		objPrefab = null;

		// Heading is captured once, so the yaw at Start is the rest position that every rollback
		// returns to.
		m_startY = transform.rotation.eulerAngles.y;
		m_targetY = m_startY + m_rotateDegree;
		if (m_rotateDegree < 0)
		{
			m_dir = -1f;
		}

		// The rule must be a Defeat_Door_Rule, because UpdateFiring, UpdateDilling and
		// UpdateRollback_Rotate call it directly.
		m_doorRule = SystemManager.Instance.missionSceneMain.m_RuleMgr.rule as Defeat_Door_Rule;

		// Init leaves the turret idle; nothing moves until StartWait is called.
		m_state = LazerTurretPhase.Ready;
	}

	/// <summary>
	/// UpdateRollback_Wait also calls this to restart the cycle, so after the first call the turret
	/// loops on its own.
	/// </summary>
	public void StartWait()
	{
		m_waitStartTime = Time.time;
		m_state = LazerTurretPhase.Waiting;
	}

	public void StopWaiting()
	{
		// None is below Waiting, so UpdateState ignores the turret until StartWait is called
		// again.
		m_state = LazerTurretPhase.None;
	}

	private void OnDestroy()
	{
		// Only clears the array references; the instantiated objects are not destroyed here.
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			m_beamEffectIns[i] = null;
		}
		for (int i=0;i<m_shiningEyeEffectIns.Length;++i)
		{
			m_shiningEyeEffectIns[i] = null;
		}
	}
	#endregion // Local Func.

	#region Callback Functions.
	#endregion // Callback Functions.

	#region Private Func.
	#endregion // Private Func.

	#region Public Func.
	#endregion // Public Func.

	#region Update
	private void Update()
	{
		UpdateState();
	}

	private void UpdateState()
	{
		// 파괴됐거나 pause 걸린 경우는 패스
		if (m_state < LazerTurretPhase.Waiting || SystemManager.Instance.pause)
		{
			return;
		}

		switch (m_state)
		{
			case LazerTurretPhase.Waiting:
				UpdateWaiting();
				break;
			case LazerTurretPhase.Ready2Rotate:
				UpdateReady2Rotate();
				break;
			case LazerTurretPhase.Rotating:
				UpdateRotating();
				break;
			case LazerTurretPhase.Ready2Firing:
				UpdateReady2Firing();
				break;
			case LazerTurretPhase.Firing:
				UpdateFiring();
				break;
			case LazerTurretPhase.Dilling:
				UpdateDilling();
				break;
			case LazerTurretPhase.CeaseFiring:
				UpdateCeaseFiring();
				break;
			case LazerTurretPhase.Ready2Rollback:
				UpdateReady2Rollback();
				break;
			case LazerTurretPhase.Rollback_Rotate:
				UpdateRollback_Rotate();
				break;
			case LazerTurretPhase.Rollback_Wait:
				UpdateRollback_Wait();
				break;
		}
	}

	/// <summary>
	/// 대기 중
	/// </summary>
	private void UpdateWaiting()
	{
		float actTime = Time.time;
		// Time since StartWait; for example, with m_waitInterval 3 the eyes light on the first
		// frame that is at least 3 s later.
		if (actTime - m_waitStartTime < m_waitInterval)
		{
			return;
		}

		// 눈 빛 남
		foreach (ParticleSystem shiningEye in m_shiningEyes)
		{
			shiningEye.Play(true);
		}
		m_ready2RotateStartTime = Time.time;
		m_state = LazerTurretPhase.Ready2Rotate;
	}

	/// <summary>
	/// 회전 준비 중
	/// </summary>
	private void UpdateReady2Rotate()
	{
		float actTime = Time.time;
		if (actTime - m_ready2RotateStartTime < m_ready2RotateInterval)
		{
			return;
		}

		m_state = LazerTurretPhase.Rotating;
	}

	/// <summary>
	/// 회전 중
	/// </summary>
	private void UpdateRotating()
	{
		// Step is speed times frame time times sign, e.g. 45°/s at 0.02 s gives 0.9° per frame.
		float addAngle = m_rotateInterval * Time.deltaTime * m_dir;
		transform.Rotate(Vector3.up, addAngle);
		float curY = transform.rotation.eulerAngles.y;
		// eulerAngles.y reads back in 0..360, so the difference is unwrapped. Example: start at
		// 300 and read 20 gives -280, plus 360 is 80, still short of 90, so turning continues.
		m_curAngle = curY - m_startY;
		if (m_dir > 0)
		{
			if (m_curAngle < 0)
			{
				m_curAngle += 360f;
			}

			// 원하는 회전각을 넘어갔는지 체크
			if (m_rotateDegree - m_curAngle > 0)
			{
				return;
			}
		}
		else
		{
			// Negative turn example: start at 30 and read 350 gives 320, minus 360 is -40. With
			// m_rotateDegree at -90 that is still short, so turning continues until m_curAngle
			// reaches -90.
			if (m_curAngle > 0)
			{
				m_curAngle -= 360f;
			}

			// 원하는 회전각을 넘어갔는지 체크
			if (m_rotateDegree - m_curAngle < 0)
			{
				return;
			}
		}

		// Once the angle is reached or passed, yaw is snapped to m_targetY to remove the last
		// frame's overshoot; the other axes are kept.
		Vector3 rotAngle = transform.rotation.eulerAngles;
		rotAngle.y = m_targetY;
		Quaternion rot = transform.rotation;
		rot.eulerAngles = rotAngle;
		transform.rotation = rot;
		m_state = LazerTurretPhase.Ready2Firing;
	}
	
	/// <summary>
	/// 충돌체크
	/// </summary>
	private void UpdateReady2Firing()
	{
		// Runs for a single frame. It casts each beam forward up to 20 units against
		// m_beamTargetCollider only, records the hit, and moves to Firing whether or not the casts
		// hit.
		RaycastHit rayHit = new RaycastHit();

		Ray ray;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			ray = new Ray(m_beamEffectIns[i].transform.position, m_beamEffectIns[i].transform.forward);
			// A beam whose cast misses keeps its previous target point and distance, and its
			// renderer stays hidden.
			if (!m_beamTargetCollider.Raycast(ray, out rayHit, 20f))
			{
				DebugUtil.Log("UpdateReady2Firing : collision failed " + i);
				continue;
			}
			m_beamTargetPoints[i] = rayHit.point;
			m_beamTargetPoints[i].y += 0.05f;
			// Distance is measured to the lifted point; UpdateFiring grows the beam's z scale up
			// to this value.
			m_beamDists[i] = Vector3.Distance(m_beamEffectIns[i].transform.position, m_beamTargetPoints[i]);
			m_beamRenderers[i].enabled = true;
		}
		
		m_state = LazerTurretPhase.Firing;
	}

	/// <summary>
	/// 발사 중
	/// </summary>
	private void UpdateFiring()
	{
		// Grows each beam by m_beamSpeed per second until its z scale reaches its distance; 6
		// units at speed 1 takes about 6 s. The phase ends only on a frame when no beam grew.
		bool beaming = false;
		Vector3 scale;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			if (m_beamEffectIns[i].transform.localScale.z >= m_beamDists[i])
			{
				continue;
			}
			scale = m_beamEffectIns[i].transform.localScale;
			scale.z += m_beamSpeed * Time.deltaTime;
			m_beamEffectIns[i].transform.localScale = scale;
			beaming = true;
		}
		if (beaming)
		{
			return;
		}

		// 데미지 지역 발생
		for (int i=0;i<m_damageAreas.Length;++i)
		{
			m_damageAreas[i].transform.position = m_beamTargetPoints[i];
			m_damageAreas[i].gameObject.SetActive(true);
			m_damageAreas[i].AffectStart();
		}
		foreach (ParticleSystem p in m_damageAreaEffects)
		{
			p.Play(true);
		}

		m_doorRule.OpenDoor();
		m_doorRule.DoWaveOnOff(true);

		// Resets the pause total so that only pauses during this damage phase extend it.
		m_pausedTime = 0f;
		m_dillingStartTime = Time.time;
		m_state = LazerTurretPhase.Dilling;
	}

	/// <summary>
	/// 처리중
	/// </summary>
	private void UpdateDilling()
	{
		float actTime = Time.time;
		// Damage lasts m_dillingTime plus the time spent paused; 2 s with 0.5 s paused ends 2.5 s
		// after the start.
		if (actTime - (m_dillingStartTime + pausedTime) < m_dillingTime)
		{
			return;
		}

		Quaternion rot;
		Vector3 angle;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			// Moves each beam to its hit point and turns it 180° about y, so it now starts at the
			// hit point and points back toward the eye while retracting.
			m_beamEffectIns[i].transform.position = m_beamTargetPoints[i];
			rot = m_beamEffectIns[i].transform.localRotation;
			angle = m_beamEffectIns[i].transform.localRotation.eulerAngles;
			angle.y += 180f;
			rot.eulerAngles = angle;
			m_beamEffectIns[i].transform.localRotation = rot;
		}

		// The wave goes off here, but the damage areas keep running until the beams have
		// retracted.
		m_doorRule.DoWaveOnOff(false);

		m_state = LazerTurretPhase.CeaseFiring;
	}

	/// <summary>
	/// 발사 중단 중
	/// </summary>
	private void UpdateCeaseFiring()
	{
		// Shrinks each beam at m_beamSpeed until its z scale drops below 0, so the last step
		// leaves it slightly negative before the reset below.
		bool beaming = false;
		Vector3 scale;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			if (m_beamEffectIns[i].transform.localScale.z < 0)
			{
				continue;
			}
			scale = m_beamEffectIns[i].transform.localScale;
			scale.z -= m_beamSpeed * Time.deltaTime;
			m_beamEffectIns[i].transform.localScale = scale;
			beaming = true;
		}
		if (beaming)
		{
			return;
		}

		// Puts each beam back in its Init pose: at the eye, zero length, unrotated and hidden.
		scale = Vector3.one;
		scale.z = 0f;
		Quaternion rot;
		for (int i=0;i<m_beamEffectIns.Length;++i)
		{
			m_beamEffectIns[i].transform.localPosition = Vector3.zero;
			m_beamEffectIns[i].transform.localScale = scale;
			rot = m_beamEffectIns[i].transform.localRotation;
			rot.eulerAngles = Vector3.zero;
			m_beamEffectIns[i].transform.localRotation = rot;
		}
		m_beamRenderers[0].enabled = false;
		m_beamRenderers[1].enabled = false;

		// Damage stops here, but the area objects stay active until UpdateReady2Rollback hides
		// them after m_ready2RollbackInterval.
		for (int i=0;i<m_damageAreas.Length;++i)
		{
			m_damageAreas[i].AffectStop();
		}
		foreach (ParticleSystem p in m_damageAreaEffects)
		{
			p.Stop();
		}

		m_ready2RollbackStartTime = Time.time;
		m_state = LazerTurretPhase.Ready2Rollback;
	}

	/// <summary>
	/// Ready2Rollback
	/// </summary>
	private void UpdateReady2Rollback()
	{
		float actTime = Time.time;
		if (actTime - m_ready2RollbackStartTime < m_ready2RollbackInterval)
		{
			return;
		}

		// 데미지 지역이 사라짐.
		for (int i=0;i<m_damageAreas.Length;++i)
		{
			m_damageAreas[i].gameObject.SetActive(false);
		}
		m_state = LazerTurretPhase.Rollback_Rotate;
	}

	/// <summary>
	/// 원위치로 회전
	/// </summary>
	private void UpdateRollback_Rotate()
	{
		// Turns opposite to m_dir, at the same speed, back toward m_startY.
		float addAngle = m_rotateInterval * Time.deltaTime * -m_dir;
		transform.Rotate(Vector3.up, addAngle);
		float curY = transform.rotation.eulerAngles.y;
		m_curAngle = curY - m_startY;
		if (m_dir > 0f)
		{
			if (m_curAngle < 0f)
			{
				m_curAngle += 360f;
			}

			// 원하는 회전각을 넘어갔는지 체크
			if (m_targetY - m_curAngle > m_startY)
			{
				return;
			}
		}
		else
		{
			if (m_curAngle > 0f)
			{
				m_curAngle -= 360f;
			}

			// 원하는 회전각을 넘어갔는지 체크
			if (m_targetY - m_curAngle < m_startY)
			{
				return;
			}
		}

		// Snaps to the exact start yaw, then closes the door and starts the wait after rollback.
		Vector3 rotAngle = transform.rotation.eulerAngles;
		rotAngle.y = m_startY;
		Quaternion rot = transform.rotation;
		rot.eulerAngles = rotAngle;
		transform.rotation = rot;

		m_rollback_WaitStartTime = Time.time;
		m_doorRule.CloseDoor();
		m_state = LazerTurretPhase.Rollback_Wait;
	}

	/// <summary>
	/// 원위치 대기 중
	/// </summary>
	private void UpdateRollback_Wait()
	{
		float actTime = Time.time;
		if (actTime - m_rollback_WaitStartTime < m_rollback_WaitInterval)
		{
			return;
		}

		// Eye glows go out after the wait, and StartWait begins the next cycle.
		foreach (ParticleSystem shiningEye in m_shiningEyes)
		{
			shiningEye.Stop();
		}
		StartWait();
	}

	#region Pause
	/// <summary>
	/// Each call flips the pause. Resuming adds the paused span to m_pausedTime; paused at 10 s and
	/// resumed at 12.5 s adds 2.5 s. The toggle is also sent to every damage area, so calls must
	/// come in pause/resume pairs.
	/// </summary>
	public void GamePause()
	{
		m_paused = !m_paused;

		if (m_paused)
		{
			m_pauseStartTime = Time.time;
		}
		else
		{
			m_pausedTime += Time.time - m_pauseStartTime;
		}

		foreach (DamageArea damageArea in m_damageAreas)
		{
			damageArea.GamePause();
		}
	}
	#endregion // Pause
	#endregion // Update
}
