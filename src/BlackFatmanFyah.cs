/*
 * Runs a timed fire-breath attack for a mob, and it is driven by two animation callbacks. Connect
 * sets up the damage zone, then registers OnSkillCB at the start and stop frames. The first
 * callback after OnSkillStart turns the fire on, the next turns it off, and a third marks the
 * cycle as rolled back. RunComlexEffect must have built the hidden fire effect on the fire bone
 * before the first callback. While the zone is active, UpdateSkill ticks it, and each hit adds a
 * burning damage-over-time effect chosen by the target's job.
 */
using UnityEngine;

public class BlackFatmanFyah : MobBaseSkill
{
	/// <summary>
	/// Phase of one cast. Ready is the default value before the first OnSkillStart. OnSkillCB does
	/// nothing in Ready or RollBack2Ready.
	/// </summary>
	public enum FatmanFyahPhase
	{
		Ready = 0,
		StandBy,
		StartFiring,
		Stopfiring,
		RollBack2Ready,
	};
	
	[SerializeField]
	float m_affectTime = 4.0f;
	[SerializeField]
	float m_interval = 2.0f;
	[SerializeField]
	Color m_color = Color.red;
	[SerializeField]
	int m_dotDamagePercent = 10;
	
	protected FatmanFyahPhase m_curPhase;
	[SerializeField]
    private int m_startFiringFrame;
	[SerializeField]
    private int m_stopFiringFrame;
	
	/// <summary>
	/// Created by RunComlexEffect. StartFire reads it without a null check, so it has to exist
	/// before the fire starts.
	/// </summary>
	protected ComplexEffect m_fireEffect;
	protected Transform m_fireBone;
	
	[SerializeField]
	protected ContinuousDamageZone m_fireDamageZone = new ContinuousDamageZone();
	
	protected override void Init()
	{
		base.Init();
	}
	
	public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        m_fireDamageZone.owner = ownerChar.m_combatAgent;
        m_fireDamageZone.ownSkill = this;
        // The zone takes its area from this skill's bound, so the flames hit whatever that bound
        // covers.
        m_fireDamageZone.affecfftBound = m_skillBound;

		int hashID = GetInstanceID();
        AnimationEventConnector aniEventConnector = owner.GetComponentInChildren<AnimationEventConnector>();
        // Both frames call the same OnSkillCB. The current phase decides whether a call starts or
        // stops the fire.
        aniEventConnector.RegistSkillCB(hashID, this, aniID, m_startFiringFrame);
        aniEventConnector.RegistSkillCB(hashID, this, aniID, m_stopFiringFrame);
		
		FindFireBone();
    }
	
	public virtual void FindFireBone()
	{
		m_fireBone = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[(int)Find_char_bone.fire]);
	}
	
	public override void OnSkillStart()
    {
        base.OnSkillStart();
        // Arms the phase machine so that the next animation callback starts the fire.
        m_curPhase = FatmanFyahPhase.StandBy;
    }

    public override void OnSkillCB()
    {
        if (m_curPhase == FatmanFyahPhase.StandBy)
        {
			StartFire();
        }
        else if (m_curPhase == FatmanFyahPhase.StartFiring)
        {
            StopFire();
        }
        else if (m_curPhase == FatmanFyahPhase.Stopfiring)
        {
            // A callback that arrives after the stop only moves the phase on, so the fire stays
            // off until OnSkillStart re-arms it.
            m_curPhase = FatmanFyahPhase.RollBack2Ready;
        }
    }
	
    protected virtual void StartFire()
	{
		PlaySoundFx();
        m_fireDamageZone.StartAffect();
		m_fireEffect.gameObject.SetActive(true);
		// Setting the phase here makes the next callback call StopFire.
		m_curPhase = FatmanFyahPhase.StartFiring;
	}
	
	protected virtual void StopFire()
	{
		// Each part is checked on its own, so cancelling before the zone or effect exists only
		// skips that part.
		if(m_fireDamageZone != null)
		{
			m_fireDamageZone.StopAffact();
		}
		
		if(m_fireEffect)
		{
			// Turns off particle looping instead of deactivating, which lets the particles already
			// emitted finish.
			m_fireEffect.ParticleLoopOff();
		}
		
		m_curPhase = FatmanFyahPhase.Stopfiring;
	}
	
	public override void RunComlexEffect()
	{
		GameObject effectObj = ComplexEffect.Generate(Vector3.zero, Quaternion.identity, m_aniEffectPaths[0]);

        Vector3 localScale = ownerChar.transform.localScale;
        effectObj.transform.localScale = localScale;

        m_fireEffect = effectObj.GetComponent<ComplexEffect>();
        m_fireEffect.Init();

        // Parenting to the fire bone makes the flames follow the mouth or weapon bone as it
        // animates. Rotation and position below are fixed local offsets from that bone.
        m_fireEffect.transform.parent = m_fireBone;
        Quaternion fireRotate = Quaternion.identity;
        fireRotate.eulerAngles = new Vector3(280, 260, 190);
        m_fireEffect.transform.localRotation = fireRotate;
        m_fireEffect.transform.localPosition = new Vector3(-0.0005f, 0.0025f, 0);
        
		// Kept hidden until StartFire turns it on at the start frame.
		effectObj.SetActive(false);
	}
	
	protected override void UpdateSkill()
    {
        m_fireDamageZone.UpdateAffact();
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
		if(target)
		{
        	base.ApplyHit(target, damage);
			
			string particlePath;
			// Each supported job gets its own burning particle, taken from effect paths 1 to 3.
			// Any other job logs an error and returns before the DOT, so that target takes only
			// the base hit.
			switch(target.m_CharInfo.Job)
			{
				case PC_JOB.FIGHTER:
					particlePath = m_aniEffectPaths[1];
					break;
				case PC_JOB.MAGICIAN:
					particlePath = m_aniEffectPaths[2];
					break;
				case PC_JOB.ASSASSIN:
					particlePath = m_aniEffectPaths[3];
					break;
				default:
					DebugUtil.Error("Unsupported Job = " + target.m_CharInfo.Job);
					return;
			}
			
			ApplyFireBurningDOT(target, m_affectTime, m_interval , m_color, particlePath, m_dotDamagePercent);
		}
    }
	
	/// <summary>
	/// Left empty because PlaySoundFx plays the sound at the fire start instead of when the skill
	/// runs.
	/// </summary>
	protected override void RunSoundFx()
    {
    }
	
	protected void PlaySoundFx()
    {
        if ((bool)m_soundFx)
        {
            AudioSource au = SoundManager.Instance.PlayAudioClip(m_soundFx, ownerChar.transform.position, 1f, 0f, m_soundFxRandomPitchRange);
            // Parented to the owner so that the sound moves with the mob while it breathes fire.
            au.transform.parent = ownerChar.transform;
            au.name = name + "'s Sound";
        }
    }

    public override bool CancelSkill(bool skillPop = true)
    {
        if ( base.CancelSkill(skillPop) == false ) 
        {
            return false;
        }
		// Stops the fire only after the base class agrees to cancel. A cancel that is refused
		// leaves the flames and damage zone running.
		StopFire();
        return true;
    }	
}
