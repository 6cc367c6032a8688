/*
 * A skill that throws a bomb. OnSkillStart spawns a bomb prefab at the owner's weapon and plays a
 * throw sound. At affect start, the bomb is detached and sent flying toward the effect point. The
 * explosion effect and sound are then generated at the bomb's current position, and damage points
 * lie halfway between the bomb and the target. The regular start sound is suppressed, and
 * DisConnect destroys any live bomb.
 */
using System;
using UnityEngine;
using PublicDefine;
using SkillAniEvent_DamageType = PublicDefine.AniEvent.SkillAniEvent_DamageType;

public class BombSkill : TargetEffectedSkill
{
    [SerializeField]
    protected GameObject m_bomb;
    protected Bomb m_bombInstance;
    [SerializeField]
    protected AudioClip m_throwSound;

    /// <summary>
    /// Any previous bomb is destroyed first, so at most one bomb instance exists per skill.
    /// </summary>
    protected void CreateBomb(Transform parentTrance)
    {
        RemoveBomb();

        GameObject go = (GameObject)Instantiate(m_bomb);
        go.transform.position = parentTrance.position;

        m_bombInstance = go.GetComponent<Bomb>();
        m_bombInstance.ownerSkill = this;
        // The bomb is given this skill, the effect range and the owner's identity before it is
        // parented to the weapon.
        m_bombInstance.Initialize(effactableRange, ownerChar.charIdentity);

        go.transform.parent = parentTrance;

        AudioSource soundSource = null;

        // The dedicated throw sound is used when one is set. Otherwise the weapon's action sound
        // plays. Either source is parented to the owner.
        if (m_throwSound)
        {
            soundSource = SoundManager.Instance.PlayAudioClip(m_throwSound, ownerChar.transform.position, 1.0f, 0.0f, m_soundFxRandomPitchRange);
        }
        else
        {
            soundSource = ownerChar.GetWeapon(0).PlaySound(WeaponSoundType.Action, ownerChar.transform.position);
        }

        if(soundSource != null)
            soundSource.transform.parent = ownerChar.transform;
    }

    public override void DisConnect()
    {
        base.DisConnect();

        RemoveBomb();
    }

    void RemoveBomb()
    {
        if (m_bombInstance != null)
        {
            Destroy(m_bombInstance.gameObject);
            m_bombInstance = null;
        }
    }

    public override void OnSkillStart()
    {
        // The bomb is created at weapon 0's transform, so it is held in hand until the affect
        // stage.
        CreateBomb(m_ownerChar.GetWeapon(0).transform);
    }

    protected override Vector3 OnAffectStartVisualEffect()
    {
        Vector3 efctPos = GetEffectPoint();

        // Without a bomb, the effect point is returned and nothing flies.
        if (m_bombInstance == null)
        {
            return efctPos;
        }

        // The bomb is detached from the weapon and its rotation reset before the flight starts.
        m_bombInstance.transform.parent = null;
        m_bombInstance.transform.rotation = Quaternion.identity;

        m_bombInstance.StartFly(efctPos);

        return efctPos;
    }

    public string GetExplodeEffectPath()
    {
        return m_aniEffectPaths[0];
    }

    /// <summary>
    /// Only the first effect path is used, spawned at the bomb's position rather than in front of
    /// the owner.
    /// </summary>
    public override void RunAniEffect()
    {
        Vector3 efctPos = m_bombInstance.transform.position;
        Quaternion efctRot = GetEffectRotate();

        AniEffect.Generate(efctPos, efctRot, m_aniEffectPaths[0]);

        if (m_soundFx)
        {
            AudioSource source = SoundManager.Instance.PlayAudioClip(m_soundFx, efctPos, 1.0f, 0.0f, m_soundFxRandomPitchRange);
            source.transform.parent = ownerChar.transform;
            source.name = name + "'sSound"; 
        }        
    }

    public override void RunComlexEffect()
    {
        Vector3 efctPos = m_bombInstance.transform.position;
        Quaternion efctRot = GetEffectRotate();

        ComplexEffect.Generate(efctPos, efctRot, m_aniEffectPaths[0]);

        if (m_soundFx)
        {
            AudioSource source = SoundManager.Instance.PlayAudioClip(m_soundFx, efctPos, 1.0f, 0.0f, m_soundFxRandomPitchRange);
            source.transform.parent = ownerChar.transform;
            source.name = name + "'sSound";
        }
    }	

    /// <summary>
    /// Halfway between the bomb and the target, one unit above the bomb. For example, a bomb at
    /// (0,0,0) and a target at (4,0,2) give (2,1,1).
    /// </summary>
    public override Vector3 GetDamagePoint(Vector3 targetPoint)
    {
        Vector3 dmgPoint = m_bombInstance.transform.position - (m_bombInstance.transform.position - targetPoint) / 2.0f;

        dmgPoint.y = m_bombInstance.transform.position.y + 1.0f;

        return dmgPoint;
    }

    /// <summary>
    /// Gives the same result as the base cancel.
    /// </summary>
    public override bool CancelSkill(bool skillPop = true)
    {
        if (base.CancelSkill(skillPop) == false)
        {
            return false;
        }

        return true;
    }

    protected override void RunSoundFx()
    {
        // 던지는 사운드는 RangedSkill 계열에서 출력하지 않는다.
        // 폭탄 또는 투사체에서 출력할 것.
    }
}
