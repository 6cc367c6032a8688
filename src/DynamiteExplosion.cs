/*
 * Drives a thrown dynamite through a sequence of states. On Start it attaches a damage zone loaded
 * from a path and begins flying. After flyTime real seconds it touches down, which plays an
 * animation and applies a random yaw. After groundDelay more seconds it hides the model, plays the
 * explosion animation and particles, and hits every target inside the zone's bound with the
 * owner's melee skill. Once no explosion particle is still playing, it destroys its game object.
 */
using UnityEngine;
using System.Collections.Generic;


public class DynamiteExplosion : MonoBehaviour {
	[SerializeField]
	private Animation m_controlAnimation;
	
	[SerializeField]
	private Renderer m_model;	
	
	[SerializeField]
	private string[] m_aniNames;
	
	[SerializeField]
	private ParticleSystem m_fuzeEffect;
	
	[SerializeField]
	private ParticleSystem[] m_explodeEffects;

	private float m_lastStartTime;

	/// <summary>
	/// The default is 2 seconds; the flyTime property overrides it when it is set before Start
	/// runs.
	/// </summary>
	private float m_flyTime = 2.0f;

	[SerializeField]
	private float m_groundDelay = 2.0f;

	public float flyTime {
		set {
			m_flyTime = value;
		}
	}

	/// <summary>
	/// TouchDown (1) and Explosion (2) also serve as indexes into m_aniNames, so that array needs
	/// at least three entries.
	/// </summary>
	public enum DynamiteState
	{
		Ready = -1,
		Fly,
		TouchDown,
		Explosion
	}

	[SerializeField]
	private float m_explodeAffectRange = 0.5f;

	BaseSkill m_ownSkill;
	public BaseSkill ownSkill
	{
		set
		{
			m_ownSkill = value;
		}
	}

	protected GameObject m_damageZoneInstance;
	protected BoundCheck m_affectBound;

	[SerializeField]
	protected string m_damageZonePath;

	DynamiteState m_curState = DynamiteState.Ready;



	void Start () {
		// The zone is attached before the flight begins and is parented to the dynamite, so its
		// bound travels with it.
		AttactchDamageZone();

		StartFly();
	}

	void StartFly()
	{
		m_curState = DynamiteState.Fly;
		m_lastStartTime = Time.realtimeSinceStartup;
	}
	protected void AttactchDamageZone()
	{
		// With an empty path no zone is created and m_affectBound stays null.
		if( string.IsNullOrEmpty(m_damageZonePath) == true )
			return ;

		GameObject damageZone = null;
		string effectModelPath = m_damageZonePath;
		BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;

		// DamageZone GO를 로드한다.
		if( bundleLoadSystem.packageMode == true )
		{
		  // In package mode the path is converted to bundle form and loaded from the CHARS bundle;
		  // otherwise it is loaded directly.
		  FileSystemUtil.MakeBundleGameObjPath(ref effectModelPath);
		  damageZone = (GameObject)bundleLoadSystem.LoadResource<GameObject>(
						SCENE_BUNDLE_INFO_PHASE.CHARS, 
						effectModelPath
					);
		} else
		{
		  damageZone = (GameObject)FileSystemUtil.Load(effectModelPath);
		}

		// DamageZone 인스턴스를 생성합니다.
		m_damageZoneInstance = (GameObject)GameObject.Instantiate(damageZone);
		m_damageZoneInstance.layer = gameObject.layer;
		m_damageZoneInstance.name = name + "'s " + m_damageZoneInstance.name;
		m_damageZoneInstance.transform.position = transform.position;
		m_damageZoneInstance.transform.rotation = transform.rotation;
		m_damageZoneInstance.transform.parent = transform;
		m_affectBound = m_damageZoneInstance.GetComponent<BoundCheck>();
		// The zone's own range is replaced by m_explodeAffectRange, whose default is 0.5, and the
		// volume is then recomputed from it.
		m_affectBound.m_range = m_explodeAffectRange;
		m_affectBound.AdjustVolume();
		damageZone = null;
	}

	// Update is called once per frame
	void Update () {
		// Elapsed time is measured from the start of the current state, because m_lastStartTime is
		// stamped again at touchdown.
		float elapsedTime = Time.realtimeSinceStartup - m_lastStartTime;
		
		switch (m_curState)
		{
		case DynamiteState.Fly:
		{
			if (elapsedTime > m_flyTime)
			{
				m_curState = DynamiteState.TouchDown;
				OnTouchDown();
				
				// With the stamp reset here, the ground delay counts from landing; for example, a
				// fly time of 2 and a ground delay of 2 make the explosion come about 4 seconds
				// after Start.
				m_lastStartTime = Time.realtimeSinceStartup;
			}
			break;
		}
			
		case DynamiteState.TouchDown:
		{
			if (elapsedTime > m_groundDelay)
			{
				m_model.renderer.enabled = false;
				OnExplosion();
				m_curState = DynamiteState.Explosion;
			}
			break;
		}

		case DynamiteState.Explosion:
		{			
			// Waiting for the particles keeps the explosion from being cut off; with an empty
			// array, the object is destroyed on the next frame.
			if (isAnyParticlePlay() == false)
			{
				Object.DestroyObject(gameObject);
			}
			break;
		}
			
		}

	}
	
	bool isAnyParticlePlay()
	{

		foreach (ParticleSystem particle in m_explodeEffects)
		{
			if (particle.isPlaying == true)
				return true;
		}
		
		return false;
	}
	
	void OnTouchDown()
	{	
		// m_curState has already been set to TouchDown here, so this plays m_aniNames[1].
		m_controlAnimation.Play(m_aniNames[(int)m_curState]);
		float randomRot = Random.Range(0.0f, 360.0f);
		transform.Rotate(Vector3.up, randomRot);
	}
	
	void OnExplosion()
	{
		m_controlAnimation.Play(m_aniNames[(int)DynamiteState.Explosion]);
		m_fuzeEffect.enableEmission = false;
		
		foreach(ParticleSystem particle in m_explodeEffects)
		{
			// Each explosion system emits a single particle, which makes isPlaying true until that
			// particle dies.
			particle.Emit(1);
		}
    
        // 다이나마이트 폭발에 피격 된 에이전트 전체에게 스킬을 발동한다.
		targetList_explosion.Clear();
        // Targets are taken from the zone bound, relative to the skill owner's combat agent.
        CombatManager.GetTargetListUserFriendly(m_ownSkill.ownerChar.m_combatAgent, ref targetList_explosion, m_affectBound);
        Weapon weapon = m_ownSkill.ownerChar.GetWeapon(0);
        bool sndPlay = false;
        foreach(BaseCombatAgent agent in targetList_explosion)
        {
          m_ownSkill.ownerChar.m_combatAgent.OnMeleeSkillOne(agent, weapon, m_ownSkill, ref sndPlay);
        }
	}

	// DynamiteExplosion이 OnExplosion에서 배열을 할당하여 일으키는 가비지 문제를 수정하기 위해서 명시적인 HashSet을 두었습니다.
	private HashSet<BaseCombatAgent> targetList_explosion = new HashSet<BaseCombatAgent>();
}
