/*
 * One skill, carried as a MonoBehaviour on a skill object and bound to an owning character. Awake
 * picks the damage and MP formulas, either from the inspector settings or from an XML entry.
 * Connect then links the skill to the owner's animation event connector and attaches a damage zone
 * whose BoundCheck limits target searches. RunSkill picks targets, queues this skill once per
 * animation event on the owner's combat agent, and starts the animation, movement and sound.
 * Later, OnAffectStart and OnHitAffect drive effects and hits. OnSkillEnd or CancelSkill clears
 * the running flag. The status-effect helpers skip targets behind a barrier, and some of them
 * first try to interrupt the target's running skill.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SkillAniEvent_ActionType = PublicDefine.AniEvent.SkillAniEvent_ActionType;

[System.Serializable]
[AddComponentMenu("Scripts/Animus/Skill/Base Skill")]
public class BaseSkill : MonoBehaviour
{
    /// <summary>
    /// Not serialized or assigned in this class, so it keeps its default unless a derived skill
    /// sets it. ActiveSkillManager relies on it to choose the melee or ranged table.
    /// </summary>
    protected SkillRangeType m_rangeType;
    [SerializeField]
    private SkillBenefitType m_skillBenefitType = SkillBenefitType.Negative; // 스킬의 혜택

    /// <summary>
    /// Slot index, -1 until assigned through the index setter. ActiveSkillManager.RemoveSkill uses
    /// it as the dictionary key.
    /// </summary>
    [SerializeField]
    private int m_index = -1;
    [SerializeField]
    private string m_skillName;
    [SerializeField]
    protected float m_coolTime;

    [SerializeField]
    private CHAR_ANI_INDEX m_aniID;
    [SerializeField]
    protected string m_damageZonePath;

    protected BaseCharInfo m_ownerChar = null;
    protected AnimationEventConnector m_aniEventConnector = null;
    protected GameObject m_damageZoneInstance = null;

    // 스킬의 사용자 레벨
    [SerializeField]
    protected int m_level = 1;

    // 데미지 계수
    [SerializeField]
    protected float m_Damage_Param1 = 1.0f;
    [SerializeField]
    protected float m_Damage_Param2 = 1.0f;

    // MP 소모량 계수
    [SerializeField]
    private float m_MP_Consume_Param1 = 1.0f;
    [SerializeField]
    private float m_MP_Consume_Param2 = 1.0f;
    
    protected BoundCheck m_skillBound = null;

    [SerializeField]
    private bool m_moving = false;

    [SerializeField]
    protected int m_effectID;
    [SerializeField]
    protected EffectType m_effectType;
    [SerializeField]
    protected string[] m_aniEffectPaths = null;
    protected Transform m_WeaponEffectTrans;

    [SerializeField]
    protected AudioClip m_soundFx;
    [SerializeField]
    protected float m_soundFxRandomPitchRange = 0.0f; 

    [SerializeField]
    private SkillAniEvent_ActionType m_skillActionType;

    // state
    protected bool m_running = false;

    [SerializeField]
    private bool m_useRotate = true;

    [SerializeField]
    private SkillDamageFormulaType m_damageFormulaType;
    [SerializeField]
    private SkillMPFormulaType m_mpFormulaType;
    /// <summary>
    /// When true, Awake replaces the inspector's formula types and coefficients with the XML entry
    /// for m_skillCode.
    /// </summary>
    [SerializeField]
    private bool m_loadParamsFromXML = false;
    [SerializeField]
    private int m_skillCode = 0;

    /// <summary>
    /// Targets gathered by ProcessTarget for the current cast, cleared at the start of each
    /// RunSkill.
    /// </summary>
    private HashSet<BaseCombatAgent> m_targetList = new HashSet<BaseCombatAgent>();
    protected SkillDamageFormula m_damageFormula = null;
    private SkillMPFormula m_mpFormula = null;

    public SkillBenefitType skillBenefitType
    {
        get
        {
            return m_skillBenefitType;
        }
    }

    public SkillRangeType rangeType
    {
        get
        {
            return m_rangeType;
        }
    }

    public int index
    {
        set
        {
            m_index = value;
        }
        get
        {
            return m_index;
        }
    }

    public BaseCharInfo ownerChar
    {
        get
        {
            return m_ownerChar;
        }
    }

    protected virtual float coolTime
    {
        get
        {
            return m_coolTime;
        }
    }

    public int level
    {
        get
        {
            return m_level;
        }
        set
        {
            m_level = value;
        }
    }

    public float Damage_Param1
    {
        get
        {
            return m_Damage_Param1;
        }
    }

    public float Damage_Param2
    {
        get
        {
            return m_Damage_Param2;
        }
    }

    public BoundCheck skillBound
    {
        get
        {
            return m_skillBound;
        }
    }

    public bool isMoving
    {
        get
        {
            return m_moving;
        }
    }

    public int effectID
    {
        get
        {
            return m_effectID;
        }
    }

    public string[] aniEffectPaths
    {
        get
        {
            return m_aniEffectPaths;
        }
    }

    public CHAR_ANI_INDEX aniID
    {
        get
        {
            return m_aniID;
        }
    }

    public virtual int damageEffectID
    {
        get
        {
            return -1;
        }
    }

    public virtual EffectType damageEffectType
    {
        get
        {
            return EffectType.Billboard;
        }
    }

    public HashSet<BaseCombatAgent> preTargetList
    {
        get
        {
            return m_targetList;
        }
    }

    public bool useRotate
    {
        get
        {
            return m_useRotate;
        }
    }

    public AudioClip soundFx
    {
        get
        {
            return m_soundFx;
        }
    }

    public SkillAniEvent_ActionType skillActionType
    {
        get
        {
            return m_skillActionType;
        }
    }    

    public bool running
    {
        get
        {
            return m_running;
        }
    }

    public SkillDamageFormula damageFormula
    {
        get
        {
            return m_damageFormula;
        }
    }

    /// <summary>
    /// Init runs first, so the animation effect paths are registered before the formulas are
    /// chosen.
    /// </summary>
    void Awake()
    {
        Init();

        if (m_loadParamsFromXML == true)
        {
            ActiveSkillParamXmlLoader activeSkillParamList = SystemManager.Instance.ActiveSkillParamList;
            ActiveSkillParam xmlparam = activeSkillParamList.GetActiveSkillParam(m_skillCode);
            LoadParamsFromXML(xmlparam);
        }
        else
        {
            m_damageFormula = SkillParamCalculation.GetDamageFormula(m_damageFormulaType);
            m_mpFormula = SkillParamCalculation.GetMPFormula(m_mpFormulaType);
        }
    }    

    /// <summary>
    /// Every animation effect path is registered with the resource cache, so those effects are
    /// known to it before they are spawned.
    /// </summary>
    protected virtual void Init()
    {
        foreach (string path in m_aniEffectPaths)
        {
            SystemManager.Instance.resourceCashSys.RegistResource(path);
        }
    }

    /// <summary>
    /// Overwrites both formula types, both delegates and all four coefficients, so the XML values
    /// win over the inspector values.
    /// </summary>
    protected virtual void LoadParamsFromXML(ActiveSkillParam xmlparam)
    {
        m_damageFormulaType = xmlparam.dmgFormulaType;
        m_damageFormula = SkillParamCalculation.GetDamageFormula(m_damageFormulaType);
        m_Damage_Param1 = xmlparam.dmgParam1;
        m_Damage_Param2 = xmlparam.dmgParam2;

        m_mpFormulaType = xmlparam.mpFormulaType;
        m_mpFormula = SkillParamCalculation.GetMPFormula(m_mpFormulaType);
        m_MP_Consume_Param1 = xmlparam.mpParam1;
        m_MP_Consume_Param2 = xmlparam.mpParam2;        
    }

    /// <summary>
    /// Must run before RunSkill, which uses the owner, the animation event connector and the damage
    /// zone bound set up here.
    /// </summary>
    public virtual void Connect(BaseCharInfo owner)
    {
        m_ownerChar = owner;
        m_aniEventConnector = m_ownerChar.gameObject.GetComponentInChildren<AnimationEventConnector>();
        AttactchDamageZone(m_ownerChar.transform);

        // In package mode, the skill icon material comes from the mission scene. If no material is
        // left afterwards, the renderer is hidden.
        if (renderer != null && SystemManager.Instance.bundleLoadSystem.packageMode == true)
        {
            //UI icon은 MissionSceneMain에서 전담해서 처리한다.
            MissionSceneMain main = SystemManager.Instance.missionSceneMain;
            Material newMat = main.GetSkillIconMat(renderer);
            if (newMat != null)
            {
                renderer.sharedMaterial = newMat;
            }
            
            if (renderer.sharedMaterial == null)
            {
                renderer.enabled = false;
            }
        }
    }

    void OnDestroy()
    {
        DisConnect();
    }

    /// <summary>
    /// Only drops the reference to the damage zone; the zone object itself stays parented to the
    /// owner.
    /// </summary>
    public virtual void DisConnect()
    {
        m_damageZoneInstance = null;
    }

    void Update()
    {
        UpdateSkill();
    }

    protected virtual void UpdateSkill()
    {
    }

    /// <summary>
    /// The order matters. ProcessTarget fills the target list before the start hook runs, and the
    /// skill queue is rebuilt before the animation is started.
    /// </summary>
    public virtual float RunSkill()
    {
        m_running = true;

        ProcessTarget(); // 타겟 잡기

        // 스킬 시작시 거는 이펙트 ...
        OnSkillStart();

        m_ownerChar.m_combatAgent.ClearSkillQue();

        // The queue gets one entry for each animation event of this skill's animation. For
        // example, three events push this skill three times, so each event can take one entry.
        int aniEventCount = m_aniEventConnector.GetSkillAniEventCount(aniID);

        while(aniEventCount-- > 0)
        {
            m_ownerChar.m_combatAgent.PushSkillQue(this);
        }

        // 애니 시작
        AnimationStateController aniCntrl = m_ownerChar.actorCtrler.aniStateController;
        aniCntrl.RunAni(aniID);

        // 스킬 시작시 트랜스폼 조작...
        RunTransform();

        // 스킬 시작시 소리 출력
        RunSoundFx();

        // 텀을 줄이기 위해서 공속을 만큼 스킵해준다.
        CheckAndSkipAttack();

        return coolTime;
    }

    public virtual void OnSkillStart()
    {
    }

    public virtual void OnAffectStart()
    {
        // 이펙트 출력
        OnAffectStartVisualEffect();

        // 사운드 처리
        OnAffectStartSoundEffect();
    }

    /// <summary>
    /// Billboard spawns the effect ID at the effect point. AniEffect and Complex spawn every path
    /// in m_aniEffectPaths. Any other type only logs.
    /// </summary>
    protected virtual Vector3 OnAffectStartVisualEffect()
    {
        Vector3 efctPos = GetEffectPoint();

        switch (m_effectType)
        {
            case EffectType.Billboard: EffectManager.Instance.CreateBillboardEffect(efctPos, m_effectID); break;
            case EffectType.AniEffect: RunAniEffect(); break;
            case EffectType.Complex: RunComlexEffect(); break;
            default: DebugUtil.Log("Wrong Effect Type") ; break;
        }

        return efctPos;
    }

    protected virtual void OnAffectStartSoundEffect()
    {           
    }

    /// <summary>
    /// Visual effect, then sound, then ApplyHit, all with the same target and damage.
    /// </summary>
    public void OnHitAffect(BaseCombatAgent target, int damage)
    {
        OnHitAffectVisualEffect(target, damage);

        OnHitAffectSoundEffect(target, damage);

        // 피격 처리
        ApplyHit(target, damage);
    }

    protected virtual void OnHitAffectVisualEffect(BaseCombatAgent target, int damage)
    {
    }

    protected virtual void OnHitAffectSoundEffect(BaseCombatAgent target, int damage)
    {
    }

    protected virtual void ApplyHit(BaseCombatAgent target, int damage)
    {
    }

    /// <summary>
    /// Only clears the running flag; the skill queue is left as it is.
    /// </summary>
    public virtual void OnSkillEnd()
    {           
        m_running = false;
    }

    protected virtual void RunTransform()
    {        
    }

    /// <summary>
    /// The sound source is parented to the owner, so it follows the character while it plays.
    /// </summary>
    protected virtual void RunSoundFx()
    {
        if (m_soundFx)
        {
            AudioSource source = SoundManager.Instance.PlayAudioClip(m_soundFx, ownerChar.transform.position, 1.0f, 0.0f, m_soundFxRandomPitchRange);
            source.transform.parent = ownerChar.transform;
            source.name = name + "'s Sound";
        }
    }

    /// <summary>
    /// Acts only when the owner's FSM is in the Skill state. It passes the current animation's
    /// length to the combat state's Skip2NextAttack.
    /// </summary>
    protected virtual void CheckAndSkipAttack()
    {
        ActorFSMState skill = m_ownerChar.fsmAgent.GetCurState();

        if (skill.ID == ActorStateID.Skill)
        {
            AnimationStateController aniCntrl = ownerChar.actorCtrler.aniStateController;
            float duration = aniCntrl.GetAniLength(aniCntrl.curstate);
            ((CombatState)skill).Skip2NextAttack(duration);         
        }
    }

    public virtual void RunAniEffect()
    {
        Vector3 efctPos = GetEffectPoint();
        Quaternion efctRot = GetEffectRotate();               

        for (int i = 0; i < aniEffectPaths.Length; i++)
        {
            AniEffect.Generate(efctPos, efctRot, aniEffectPaths[i]);
        }        
    }

    public virtual void RunComlexEffect()
    {
        Vector3 efctPos = GetEffectPoint();
        Quaternion efctRot = GetEffectRotate();
        
        for (int i = 0; i < aniEffectPaths.Length; i++)
        {
            ComplexEffect.Generate(efctPos, efctRot, aniEffectPaths[i]);
        }
    }

    /// <summary>
    /// Delegates to the formula chosen in Awake, with the level, the incoming damage and both
    /// damage coefficients.
    /// </summary>
    public virtual int CalcDamage(float nomalDamage)
    {
        return m_damageFormula(m_level, nomalDamage, new float[] { m_Damage_Param1, m_Damage_Param2 });
    }

    public virtual int GetMP_Consumption()
    {
        return m_mpFormula(m_level, new float[] { m_MP_Consume_Param1, m_MP_Consume_Param2 });
    }

    /// <summary>
    /// One unit in front of the owner, along its forward direction.
    /// </summary>
    public virtual Vector3 GetEffectPoint()
    {   
        Vector3 efctPos = m_ownerChar.m_SelfTransform.position + m_ownerChar.m_SelfTransform.forward.normalized * 1.0f;

        return efctPos;
    }

    /// <summary>
    /// Same point as GetEffectPoint, raised by 1.2. With the owner at the origin facing +z, the
    /// result is (0, 1.2, 1).
    /// </summary>
    public virtual Vector3 GetHitEffectPoint()
    {
        Vector3 efctPos = m_ownerChar.m_SelfTransform.position + m_ownerChar.m_SelfTransform.forward.normalized * 1.0f;

        efctPos.y += 1.2f;

        return efctPos;
    }

    /// <summary>
    /// The attach transform of weapon 0 is looked up once and cached for all later calls.
    /// </summary>
    public Transform GetWeaponEffectTrans()
    {
        if (m_WeaponEffectTrans == null)
        {
            Weapon weapon = m_ownerChar.GetWeapon(0);                        
            m_WeaponEffectTrans = weapon.GetEffectAttachTransform(0);   
        }
        return m_WeaponEffectTrans;
    }

    /// <summary>
    /// If the owner's agent has no target, or cannot attack it, the nearest attackable agent within
    /// m_skillBound is added instead, when one exists. Otherwise the current target is added. The
    /// list is appended to, never cleared here.
    /// </summary>
    public virtual void GetTarget(BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
    {
        if(skillOwner.target == null || (ownerChar.CanAttackable(skillOwner.target.m_CharInfo.charIdentity) == false) )
        {
            // 주위에 공격할 적이 있다..
            BaseCombatAgent tgt = CombatManager.GetAttackableListForAttackOne(skillOwner.m_CharInfo, m_skillBound);

            if(tgt != null)
            {
                targetList.Add(tgt);
                // A found target that the owner cannot attack is logged, and the editor is paused.
                if (ownerChar.CanAttackable(tgt.m_CharInfo.charIdentity) == false)
                {
                    DebugUtil.Log(((UnityEngine.Object)ownerChar).name + " attack " + ((UnityEngine.Object)tgt).name);
                    UnityEngine.Debug.Break();
                }
            }

            return;
        }

        targetList.Add(skillOwner.target);
    }


    public virtual void GetAffectTarget(BaseCombatAgent skillOwner, ref HashSet<BaseCombatAgent> targetList)
    {
        GetTarget(skillOwner, targetList);
    }

    public virtual Quaternion GetEffectRotate()
    {
        return m_ownerChar.m_SelfTransform.rotation;
    }

    /// <summary>
    /// Checks direct children first, then searches each child's subtree depth-first. It returns the
    /// first match, or null.
    /// </summary>
    protected Transform FindChildTransformByName(string childname, Transform parentTrans)
    {
        Transform childTrans = parentTrans.FindChild(childname);

        if(childTrans)
        {
            return childTrans;
        }

        Transform targetTrans = null;
        for(int i=0; i<parentTrans.childCount; ++i)
        {
            targetTrans = parentTrans.GetChild(i);
            childTrans = FindChildTransformByName(childname, targetTrans);

            if(childTrans)
            {
                return childTrans;
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing when no path is set, which leaves m_skillBound null for GetTarget.
    /// </summary>
    protected virtual void AttactchDamageZone(Transform parentTrans)
    {
        if(m_damageZonePath == null || m_damageZonePath == String.Empty)
            return;

        GameObject go = null;

        BundleLoadSystem bundlemgr = SystemManager.Instance.bundleLoadSystem;
        string path = m_damageZonePath;
		
        go = FileSystemUtil.Load(path) as GameObject;

        // The zone is placed at the parent's position and rotation, then parented, so it follows
        // the owner.
        m_damageZoneInstance = (GameObject)Instantiate(go);

        m_damageZoneInstance.name = name + "'s " + m_damageZoneInstance.name;
        m_damageZoneInstance.transform.position = parentTrans.position;
        m_damageZoneInstance.transform.rotation = parentTrans.rotation;
		
        m_damageZoneInstance.transform.parent = parentTrans;
        m_skillBound = m_damageZoneInstance.GetComponent<BoundCheck>();
        m_skillBound.AdjustVolume();

        go = null;
    }

    /// <summary>
    /// With no current target, targets are searched for. With a living target, only that target is
    /// used. A dead current target leaves the list empty.
    /// </summary>
    protected virtual void ProcessTarget()
    {        
        m_targetList.Clear();

        if (m_ownerChar.m_combatAgent.target == null)
        {
            GetTarget(m_ownerChar.m_combatAgent, m_targetList);
            // The owner turns toward the first target the set enumerates, but only when something
            // was found and rotation is enabled.
            if (preTargetList.Count != 0 && useRotate == true)
            {
                HashSet<BaseCombatAgent>.Enumerator iter = m_targetList.GetEnumerator();
                iter.MoveNext();
                m_ownerChar.Look(iter.Current.m_CharInfo.actorCollider.GetLookPos(ownerChar.transform));
            }        
        }
        else if(m_ownerChar.m_combatAgent.target.m_CharInfo.alive == true)
        {
            m_targetList.Add(m_ownerChar.m_combatAgent.target);
        }
    }

    public virtual void OnSkillCB()
    {        
    }

    /// <summary>
    /// Skipped for a barrier-protected target. Unlike stun, knockback and rise, it does not try to
    /// cancel the target's skill.
    /// </summary>
    protected void ApplyIceSlowDown(BaseCombatAgent target, float affectTime, float slowDownRate, Color newColor)
    {
        if (target.barrierUse == true)
        {
            return;
        }

        target.m_CharInfo.geReceiver.ApplyIceSlowDown(target, affectTime, slowDownRate, newColor);
    }
    
    /// <summary>
    /// Applied with no barrier check and no skill cancel. This skill is passed along as the source
    /// of the damage over time.
    /// </summary>
    protected void ApplyFireBurningDOT(BaseCombatAgent target, float affectTime, float interval, Color newColor, string burningEffectPath, int DOT_Percent)
    {
        target.m_CharInfo.geReceiver.ApplyFireBurningDOT(this, target, affectTime, interval, newColor, burningEffectPath, DOT_Percent);
    }

    protected void ApplyStun(BaseCombatAgent target, float stunTime)
    {
        if (target.barrierUse == true)
        {
            return;
        }

        // If the target's running skill cannot be cancelled, the stun is not applied.
        if (CheckAndCancelTargetSkill(target) == false)
        {            
            return;
        }

        target.m_CharInfo.geReceiver.ApplyStun(target, stunTime);
    }

    /// <summary>
    /// Knockback sized by damage. Direction handling is left to the receiver, which gets the owner
    /// and the direction mode.
    /// </summary>
    protected void ApplyKnockback(BaseCombatAgent target, int damage, bool ownerDirectionMode = true)
    {                
        if (target.barrierUse == true)
        {
            return;
        }

        if (CheckAndCancelTargetSkill(target) == false)
        {
            return;
        }

        target.m_CharInfo.geReceiver.ApplyKnockback(target, damage, ownerDirectionMode, ownerChar);
    }

    /// <summary>
    /// Knockback with an explicit force and duration instead of damage. It has the same barrier and
    /// cancel gates.
    /// </summary>
    protected void ApplyKnockback(BaseCombatAgent target, float forceValue, float forceTime, bool ownerDirectionMode = true)
    {
        if (target.barrierUse == true)
        {
            return;
        }

        if (CheckAndCancelTargetSkill(target) == false)
        {
            return;
        }

        target.m_CharInfo.geReceiver.ApplyKnockback(target, forceValue, forceTime, ownerDirectionMode, ownerChar);
    }

    protected void ApplyRise(BaseCombatAgent target)
    {
        if (target.barrierUse == true)
        {
            return;
        }

        if (CheckAndCancelTargetSkill(target) == false)
        {
            return;
        }

        target.m_CharInfo.geReceiver.ApplyRise(target);
    }

    protected void AttachOwnerStepWalk(float moveSpeed)
    {
        OwnerStepWalk.Affect(ownerChar, aniID, moveSpeed);
    }

    public virtual void DoAffect()
    {
    }

    /// <summary>
    /// Returns true when the target has no queued skill or its head skill is not running. Otherwise
    /// it returns whether that skill was cancelled.
    /// </summary>
    public bool CheckAndCancelTargetSkill(BaseCombatAgent target)
    {
        BaseSkill skill = target.PeekSkillQue();

        if (skill == null || skill.running == false)
        {
            return true;
        }

        return skill.CancelSkill();
    }

    /// <summary>
    /// A skill that is not running is not cancelled. When popping is requested and the owner's
    /// queue has entries, exactly one entry is removed.
    /// </summary>
    public virtual bool CancelSkill(bool skillPop=true)
    {
        if (m_running == false)
        {
            return false;
        }

        m_running = false;

        if (skillPop == true && ownerChar.m_combatAgent.GetSkillQueCount() != 0)
        {
            ownerChar.m_combatAgent.PopSkillQue();
        }    

        return true;
    }
}
