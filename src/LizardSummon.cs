/*
 * A mob skill that puts a barrier on the owner, jumps in place, and drops randomly chosen NPCs
 * that fall and self-destruct. The barrier is pushed by RunSkill or by the frame callback,
 * whichever runs first, with m_barrierUse keeping pushes and pops paired. It is popped once
 * m_destructionTime seconds pass since the last generation, or when all summons die. Each NPC is
 * built asynchronously by the NpcGenerator coroutine and finished in LoadCompleteCB, which turns
 * off its auto attack, registers the observer and attaches a falling tracer.
 */
using UnityEngine;

public class LizardSummon : MobSummonSkill
{
    [SerializeField]
    private NpcPopInfo[] m_popInfomations;
    private NpcGenerator m_npcGenerator;
    [SerializeField]
    private Observer m_observer;

    /// <summary>
    /// Animation frame at which OnSkillCB raises the barrier effect and sets up the owner's jump.
    /// </summary>
    [SerializeField]
    private int m_barrierFrame = 22;
    private GameObject m_barrierInstance;

    /// <summary>
    /// Start, top and end frames handed to the owner's asymmetric jump tracer.
    /// </summary>
    [SerializeField]
    private int m_summonAniStart = 47;
    [SerializeField]
    private int m_summonAniEnd = 70;
    [SerializeField]
    private int m_aniEndFrame = 83;

    [SerializeField]
    private float m_jumpHeightValue = 2;
    /// <summary>
    /// Seconds, compared against Time.time, before the barrier drops. The same value is passed to
    /// each summon's self-destruct tracer.
    /// </summary>
    [SerializeField]
    private float m_destructionTime = 80;
    [SerializeField]
    private float m_explodeRange = 3f;

    AsymmetryJumpTracer m_owenrJumpTracer;

    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        AnimationEventConnector eventConnector = owner.GetComponentInChildren<AnimationEventConnector>();

        int skillInstanceId = GetInstanceID();
        eventConnector.RegistSkillCB(skillInstanceId, this, this.aniID, m_barrierFrame);
        m_npcGenerator = SystemManager.Instance.characterSceneMain.npcMgr.m_Generator;
    }

    /// <summary>
    /// Nothing is preloaded, because summons come from the NPC generator using m_popInfomations.
    /// </summary>
    protected override void LoadSummonObject()
    {
        // do nothing
    }

    /// <summary>
    /// True while this skill holds a pushed barrier, so the barrier is never pushed twice or popped
    /// without a push.
    /// </summary>
    bool m_barrierUse = false;
    /// <summary>
    /// Time.time when the barrier started or when the latest NPC was generated. The timeout counts
    /// from here, so each generation extends the barrier.
    /// </summary>
    float m_lastGenerate = 0;

    public override float RunSkill()
    {
        // Only the first RunSkill while no barrier is held pushes one, so repeated runs do not
        // stack barriers.
        if (m_barrierUse == false)
        {
            m_lastGenerate = Time.time;
            m_barrierUse = true;
            ownerChar.m_combatAgent.PushBarrier();
        }

        float delay = base.RunSkill();

        return delay;
    }

    public override void OnAffectStart()
    {
        base.OnAffectStart();
    }

    protected override Vector3 OnAffectStartVisualEffect()
    {
        return base.OnAffectStartVisualEffect();
    }

    protected override void StartGeneration()
    {
        base.StartGeneration();

        // m_owenrJumpTracer is created in OnSkillCB, so that callback must have run before
        // generation starts. The owner flies to its own position, which is a jump in place.
        m_owenrJumpTracer.StartFly(ownerChar.transform.position);
    }

    protected override int GenerateSummonObject()
    {
        // Integer Random.Range excludes the maximum, so any pop entry can be picked with equal
        // chance.
        int randNum = Random.Range(0, m_popInfomations.Length);
        NpcPopInfo select = m_popInfomations[randNum];
        NpcLoadParameter param = new NpcLoadParameter();
        param.NpcTypeID = select.m_npcID;
        param.pos = GetEffectPoint();
        param.rot = GetEffectRotate();
        param.paramID = select.m_paramID;
        param.cbFunc = LoadCompleteCB;          // 생성된 후 스킬 처리를 위해 델리게이트 등록

        // The NPC is created by a coroutine started by name, so it arrives later through
        // LoadCompleteCB rather than within this call.
        m_npcGenerator.StartCoroutine("CreateNpc", param);
        m_lastGenerate = Time.time;

        // The counter is incremented right after the coroutine starts. LoadCompleteCB reads it
        // when loading finishes, so the name suffix shows the count at that moment.
        ++m_curGeneration;

        return m_curGeneration;
    }

    
    public void LoadCompleteCB(GameObject obj, object boxingObj)
    {
        obj.name = obj.name + " " + m_curGeneration.ToString();
        ActorFSMAgent actorFSMAgent = obj.GetComponent<ActorFSMAgent>();

        actorFSMAgent.autoAttack = false;	// 자동공격 하지마...
        // 소환될 때 이펙트..
        GameObject aniEffectIns = ComplexEffect.Generate(obj.transform.position, obj.transform.rotation, m_aniEffectPaths[3]);
        aniEffectIns.transform.parent = obj.transform;

        // 죽을 경우 처리를 위해 옵져버 등록
        actorFSMAgent.ownerChar.addObserver(m_observer);

        SelfDestructorFallingTracer jumpTracer = obj.AddComponent<SelfDestructorFallingTracer>();

        jumpTracer.charInfo = actorFSMAgent.ownerChar;
        jumpTracer.startFrame = 0;
        // The summon falls from frame 0 to frame 20 with no lob height, a straight quick drop.
        jumpTracer.endFrame = 20;
        jumpTracer.lobTime = 0.1f;
        jumpTracer.lobHeightValue = 0.0f;

        Vector3 fallTargetPos = obj.transform.position;
        // The fall target keeps the spawn's x and z but uses the owner's height. The spawn point
        // was raised 10 units by GetEffectPoint.
        fallTargetPos.y = m_ownerChar.m_SelfTransform.position.y;

        jumpTracer.m_ownerSkill = this;
        jumpTracer.m_destructionTime = this.m_destructionTime;
        jumpTracer.m_explodeRange = this.m_explodeRange;
        jumpTracer.StartFly(fallTargetPos, actorFSMAgent.ownerChar);
    }

    protected override void UpdateSkill()
    {
        base.UpdateSkill();

        if (m_barrierUse == true)
        {
            // For example, with m_destructionTime 80 and the last generation at 100 s, the barrier
            // holds until 180 s.
            float deltaTime = Time.time - m_lastGenerate;
            if (deltaTime < m_destructionTime)
            {
                return;
            }

            // Timeout reached: the barrier is popped, the barrier effect is destroyed, and
            // m_running is cleared to end the skill.
            ownerChar.m_combatAgent.PopBarrier();

            m_barrierUse = false;
            m_lastGenerate = 0;
            Object.DestroyObject(m_barrierInstance);
            m_barrierInstance = null;
            m_running = false;
        }
    }

    public override Vector3 GetEffectPoint()
    {
        float ownerRadius = ownerChar.actorCollider.GetRadius();
        int mask = SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job);
        // A random spot within m_range of the owner is found by raycast on the nav layer mask for
        // the owner's job. It is then raised 10 units so summons drop in from above.
        Vector3 effectPoint = SystemUtil.GetRandomIntersectForMove(ownerChar.m_SelfTransform.position, 
            ownerRadius, 0, m_range, Physics_CastType.RayCast, mask);
        effectPoint.y += 10;
        return effectPoint;
    }

    public override void OnSkillEnd()
    {
    }

    public override void OnAllSummonDie()
    {
        if (m_barrierUse == true)
        {
            // The barrier is popped only if this skill pushed it, which keeps the push and pop
            // counts matched.
            ownerChar.m_combatAgent.PopBarrier();

            m_lastGenerate = 0;
            m_barrierUse = false;
        }

        GameObject.DestroyObject(m_barrierInstance);
        m_barrierInstance = null;
        m_running = false;
    }

    public override void OnSkillCB()
    {
        Vector3 ownerPos = ownerChar.transform.position;
        Quaternion ownerRot = ownerChar.transform.rotation;

        if (m_barrierInstance == null)
        {
            // The barrier effect is made once per barrier. If RunSkill already pushed the barrier,
            // only the effect is created here.
            m_barrierInstance = ComplexEffect.Generate(ownerPos, ownerRot, m_aniEffectPaths[1]);
            if (m_barrierUse == false)
            {
                m_lastGenerate = Time.time;
                m_barrierUse = true;
                ownerChar.m_combatAgent.PushBarrier();
            }
        }

        // The barrier effect is parented to the animation object, so it follows the owner's
        // animated body.
        m_barrierInstance.transform.parent = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.transform;

        ComplexEffect.Generate(ownerPos, ownerRot, m_aniEffectPaths[2]);

        if (m_owenrJumpTracer == null)
        {
            // The owner's jump tracer is added once and reused by StartGeneration on later casts.
            m_owenrJumpTracer = this.ownerChar.gameObject.AddComponent<AsymmetryJumpTracer>();
            m_owenrJumpTracer.charInfo = this.ownerChar;
            m_owenrJumpTracer.startFrame = m_summonAniStart;
            m_owenrJumpTracer.topFrame = m_summonAniEnd;
            m_owenrJumpTracer.endFrame = m_aniEndFrame;
            m_owenrJumpTracer.lobHeightValue = m_jumpHeightValue;
        }
    }
}
