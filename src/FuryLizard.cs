/*
 * A mob summon skill that cages a nearby target and then runs a chain of jumps, rolling attacks
 * and 180-degree turns, each driven by an animation frame callback. Connect merges the three frame
 * arrays into one list ordered by frame and registers a callback for each entry. It also builds an
 * attack zone on a ground bone, and its MeshBound later tests rolling hits. RunSkill pushes a
 * barrier, and InitSummonObject sizes the cage, resets the callback cursor and picks a rolling
 * side. Each OnSkillCB handles the entry at the cursor, and after the last entry the cursor wraps
 * and the barrier is popped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FuryCBInfo
{
    public int frame;
    public FuryCBType type;
}

public class FuryLizard : MobSummonSkill
{
    /// <summary>
    /// The list is keyed by animation frame, so Values come in ascending frame order, which is the
    /// order the callbacks arrive. Add throws on a duplicate key, so a frame number may appear only
    /// once across the jump, rolling and rotate arrays.
    /// </summary>
    private SortedList<int, FuryCBInfo> m_cbInfos = new SortedList<int, FuryCBInfo>();

    [SerializeField]
    private float m_cageSize = 3;

    private CageArea m_cage;

    [SerializeField]
    private int[] m_jumpStartFrames;
    [SerializeField]
    private int[] m_jumpEndFrames;
    [SerializeField]
    private int[] m_rotateFrames;

    /// <summary>
    /// Holds +1 or -1. It multiplies every jump turn angle, so all turns in one cast go to the same
    /// side.
    /// </summary>
    private int m_rollingDirection = 1;

    [SerializeField]
    private int[] m_rollingAttackFrames;
    [SerializeField]
    private float m_rollingAttackRange = 2.5f;
    [SerializeField]
    private float m_rollingAttackWidth = 1.0f;

    /// <summary>
    /// Position in m_cbInfos.Values of the entry the next OnSkillCB handles. It advances by one per
    /// callback and wraps to 0 after the last.
    /// </summary>
    [SerializeField]
    internal int m_curCBIndex;
    /// <summary>
    /// Index into m_jumpStartFrames and m_jumpEndFrames for the next jump. It wraps to 0 once it
    /// reaches the number of jump start frames.
    /// </summary>
    private int m_curJumpCount;

    private JumpTracer m_jumpTracer;

    HashSet<BaseCombatAgent> targetlist_summonObject = new HashSet<BaseCombatAgent>();
    HashSet<BaseCombatAgent> targetlist_skillCB = new HashSet<BaseCombatAgent>();

    [SerializeField]
    private string m_attackZonePath;

    GameObject m_attackZoneInstance;
    MeshBound m_attackBound;

    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        AnimationEventConnector eventConnector = owner.GetComponentInChildren<AnimationEventConnector>();

        int skillInstanceId = GetInstanceID();

        FuryCBInfo info = null;
        foreach (int jumpStartFrame in m_jumpStartFrames)
        {
            info = new FuryCBInfo();

            info.frame = jumpStartFrame;
            info.type = FuryCBType.Jump;

            m_cbInfos.Add(info.frame, info);
        }

        foreach (int rollingAttackFrame in m_rollingAttackFrames)
        {
            info = new FuryCBInfo();

            info.frame = rollingAttackFrame;
            info.type = FuryCBType.RollingAttack;

            m_cbInfos.Add(info.frame, info);
        }

        foreach (int rotateFrame in m_rotateFrames)
        {
            info = new FuryCBInfo();

            info.frame = rotateFrame;
            info.type = FuryCBType.Rotate;

            m_cbInfos.Add(info.frame, info);
        }


        // Enumerating the SortedList registers the frames in ascending order, one callback per
        // frame.
        IEnumerator<KeyValuePair<int, FuryCBInfo>> enumerator = m_cbInfos.GetEnumerator();
        while (enumerator.MoveNext())
        {
            eventConnector.RegistSkillCB(skillInstanceId, this, aniID, enumerator.Current.Value.frame);
        }

        // With no path, Connect ends here and no attack zone or MeshBound is created.
        if (string.IsNullOrEmpty(m_attackZonePath))
            return;

        GameObject original = null;

        string path = m_attackZonePath;
        BundleLoadSystem bundleLoader = SystemManager.Instance.bundleLoadSystem;
        // In package mode the path is rewritten to a bundle path and loaded from the CHARS bundle
        // phase; otherwise it is loaded directly from the path.
        if (bundleLoader.packageMode == true)
        {
            FileSystemUtil.MakeBundleGameObjPath(ref path);
            original = bundleLoader.LoadResource<GameObject>(SCENE_BUNDLE_INFO_PHASE.CHARS, path);
        }
        else
        {
            original = FileSystemUtil.Load(path) as GameObject;
        }

        m_attackZoneInstance = Object.Instantiate(original) as GameObject;
        m_attackZoneInstance.name = this.name + "'s " + m_attackZoneInstance.name;

        Transform groundPartBone = owner.actorCtrler.aniStateController.aniHandler.aniHandle.transform.Find(Find_char_bone_names.Bone_String[(int)Bone_ID.R_B2_H]);
        m_attackZoneInstance.transform.position = groundPartBone.position;
        m_attackZoneInstance.transform.rotation = owner.transform.rotation;

        Vector3 scale = m_attackZoneInstance.transform.localScale;
        // The zone's x scale is the width and its y and z scales are the range. With the defaults,
        // width 1.0 and range 2.5 give a scale of (1, 2.5, 2.5).
        scale.x = m_rollingAttackWidth;
        scale.y = m_rollingAttackRange;
        scale.z = m_rollingAttackRange;
        m_attackZoneInstance.transform.localScale = scale;

        // The world position and rotation are set before parenting, so the zone starts at the bone
        // and then follows it as it animates.
        m_attackZoneInstance.transform.parent = groundPartBone;

        m_attackBound = m_attackZoneInstance.GetComponentInChildren<MeshBound>();
    }

    public override void DisConnect()
    {
        base.DisConnect();

        m_attackZoneInstance = null;
    }

    public override float RunSkill()
    {
        // This barrier is popped in OnSkillCB when the last frame callback wraps the cursor back
        // to 0.
        ownerChar.m_combatAgent.PushBarrier();

        float delay = base.RunSkill();

        return delay;
    }

    protected override int GenerateSummonObject()
    {
        // 소환될 때 이펙트..
        ComplexEffect.Generate(ownerChar.transform.position, Quaternion.identity, m_aniEffectPaths[0]);

        return base.GenerateSummonObject();
    }

    protected override void InitSummonObject(GameObject go)
    {
        targetlist_summonObject.Clear();

        GetTarget(ownerChar.m_combatAgent, targetlist_summonObject);

        // Returning here leaves m_cage, the cursor, the jump count and the rolling side as the
        // previous cast left them.
        if (targetlist_summonObject.Count == 0)
            return; // 가까이에 타겟이 없으므로 아예 소환을 하지 않는다.

        m_cage = go.GetComponent<CageArea>();
        m_cage.owner = ownerChar;
        // The cage lives for exactly the length of this skill's animation.
        m_cage.lifeTime = ownerChar.actorCtrler.aniStateController.GetAniLength(aniID);

        HashSet<BaseCombatAgent>.Enumerator enumerator = targetlist_summonObject.GetEnumerator();
        // The inherited GetTarget adds at most the one nearest agent, and the set was cleared
        // above. The first element is therefore that nearest target.
        enumerator.MoveNext();
        BaseCombatAgent m_closestCombatAgent = enumerator.Current;

        float distBetween = Vector3.Distance(m_closestCombatAgent.transform.position, ownerChar.transform.position);

        Vector3 size = go.transform.localScale;
        // The cage grows with the distance to the target. With m_cageSize 3 and a target 4 units
        // away, each axis scales to 7.
        size.x = m_cageSize + distBetween;
        size.y = m_cageSize + distBetween;
        size.z = m_cageSize + distBetween;
        go.transform.localScale = size;

        m_curCBIndex = 0;
        m_curJumpCount = 0;

        // Integer Random.Range excludes the maximum, so it returns 0 or 1, giving each side an
        // even chance.
        int throwResult = Random.Range(0, 2);
        m_rollingDirection = 1;
        if (throwResult == 0)
            m_rollingDirection = -1;
    }

    public override void OnSkillCB()
    {
        switch (m_cbInfos.Values[m_curCBIndex].type)
        {
            case FuryCBType.Jump:
                Vector3 targetPos = ownerChar.transform.position;
                float targetCharRadius = 0;
                // 첫번째 점프일 경우(어차피 두번째 이후는 타겟 팔 길이애 묶인다.)
                if (m_curCBIndex == 0)
                {
                    // A target is looked up only when the cursor is at the first entry. Any other
                    // jump keeps the owner's own position and a radius of 0, which
                    // ProcNextDestination ignores after the first jump.
                    targetlist_skillCB.Clear();
                    GetTarget(ownerChar.m_combatAgent, targetlist_skillCB);
                    if (targetlist_skillCB.Count > 0)
                    {
                        HashSet<BaseCombatAgent>.Enumerator enumerator = targetlist_skillCB.GetEnumerator();
                        if (enumerator.MoveNext())
                        {
                            BaseCombatAgent closestCombatAgent = enumerator.Current;
                            targetPos = closestCombatAgent.transform.position;
                            targetCharRadius = closestCombatAgent.m_CharInfo.actorCollider.GetRadius(ownerChar.transform);
                        }
                    }
                }

                // ProcNextDestination reads m_curJumpCount before it is incremented here, so it
                // picks this jump's angle and frames.
                ProcNextDestination(targetPos, targetCharRadius);
                ++m_curJumpCount;
                if (m_curJumpCount >= m_jumpStartFrames.Length)
                    m_curJumpCount = 0;
                break;
            case FuryCBType.RollingAttack:
                DoRollingAttack();
                break;
            case FuryCBType.Rotate:
                // Turns the owner in place by half a circle around world up.
                ownerChar.transform.Rotate(Vector3.up, 180.0f);
                break;
            default:
                DebugUtil.Warning("undefine type");
                break;
        }

        ++m_curCBIndex;
        // After the last frame entry the cursor wraps and the barrier pushed in RunSkill is
        // released.
        if (m_curCBIndex >= m_cbInfos.Count)
        {
            m_curCBIndex = 0;
            ownerChar.m_combatAgent.PopBarrier();
        }
    }

    private void ProcNextDestination(Vector3 targetPos, float targetRadius)
    {
        Vector3 simStart = ownerChar.transform.position;
        float shaftDir = 0;
        // The first jump faces the target and then turns by atan(radius / distance). With radius 1
        // and distance 4, that is about 14.04 degrees, signed by m_rollingDirection, so the owner
        // lands beside the target's edge rather than on its center.
        if (m_curJumpCount == 0)
        {
            targetPos.y = simStart.y;	// 첫번째 점프의 경우 타겟의 위치를 바라본다.

            // 현재 내 위치에서 타겟을 바라보나 오너의 중아잉...타겟 중앙이 결정나는데 점프를 했을경우
            // 결정된 오너의 중앙이 타겟의 바깥 중위에서 피격이 될 가능성이 있다.
            // 피격을 하기 위해서는 오너의 위치를 타겟응ㄹ 향해서 가기 위해 회전을 했을 때
            float distBetween = Vector3.Distance(simStart, targetPos);
            shaftDir = Mathf.Atan(targetRadius / distBetween) * Mathf.Rad2Deg * m_rollingDirection;
            ownerChar.Look(targetPos);
        }
        else if (m_curJumpCount == 1)
            shaftDir = 18 * m_rollingDirection;
        else
            shaftDir = 36 * m_rollingDirection;

        // Angles beyond one full turn keep their remainder with the same sign; for example 400
        // becomes 40 and -400 becomes -40.
        if (shaftDir > 360)
            shaftDir %= 360;
        else if (shaftDir < -360)
            shaftDir %= 360;

        // If the target sits exactly at the owner with a radius of 0, 0/0 yields NaN. This guard
        // turns that case into no turn.
        if (float.IsInfinity(shaftDir) || float.IsNaN(shaftDir))
            shaftDir = 0;
        ownerChar.transform.Rotate(Vector3.up, shaftDir);

        // The ray and the capsule start 1 unit up, and the landing point is lowered by the same 1
        // unit, so it keeps the owner's original height.
        simStart.y += 1;

        Ray ray = new Ray(simStart, ownerChar.transform.forward);
        RaycastHit m_hit = new RaycastHit();

        // point0 is the bottom of the owner's collider in world space (position + center - half
        // height), and point1 is one full height above it.
        Vector3 point0 = ownerChar.transform.position + ownerChar.actorCollider.center + (Vector3.down * (ownerChar.actorCollider.height * 0.5f));
        Vector3 point1 = point0 + (Vector3.up * ownerChar.actorCollider.height);

        point0.y += 1;
        point1.y += 1;

        // The capsule is swept forward up to m_cageSize * 10 units (30 with the default) against
        // the ground layer mask. If nothing is hit, no jump and no ground effect happen.
        if (Physics.CapsuleCast(point0, point1, ownerChar.actorCollider.GetRadius(), ownerChar.transform.forward, out m_hit, m_cageSize * 10f, SystemManager.Instance.navAgentMgr.Ground_layerMask))
        {
            // The landing point is one collider radius short of the hit along the forward ray. A
            // hit at 8 with radius 0.5 lands at 7.5.
            Vector3 targetPoint = ray.GetPoint(m_hit.distance - ownerChar.actorCollider.GetRadius());
            targetPoint.y -= 1;

            // The tracer is added to the owner once and reused for every later jump. Its end
            // callback spawns the landing effect.
            if (m_jumpTracer == null)
            {
                m_jumpTracer = this.ownerChar.gameObject.AddComponent<JumpTracer>();
                m_jumpTracer.charInfo = this.ownerChar;
                m_jumpTracer.sub = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle.gameObject;
                m_jumpTracer.lobHeightValue = 1.5f;
                m_jumpTracer.endFlyCB = OnEndFlyCB;
            }

            // The start and end frames are chosen by the jump index, so m_jumpEndFrames needs at
            // least as many entries as m_jumpStartFrames.
            m_jumpTracer.startFrame = m_jumpStartFrames[m_curJumpCount];
            m_jumpTracer.endFrame = m_jumpEndFrames[m_curJumpCount];

            m_jumpTracer.PrepareFly();
            m_jumpTracer.StartFly(targetPoint);


            // The ground attack effect spawns at the attack zone's parent, the ground bone, and is
            // parented to it so it moves with the jump.
            GameObject groundAttackObj = ComplexEffect.Generate(m_attackBound.transform.parent.position, m_attackBound.transform.parent.rotation, m_aniEffectPaths[1]);
            groundAttackObj.transform.parent = m_attackBound.transform.parent;
        }
    }

    private void OnEndFlyCB()
    {
        ComplexEffect.Generate(ownerChar.transform.position, ownerChar.transform.rotation, m_aniEffectPaths[2]);
    }

    private void OnFuryAffect(BaseCombatAgent target)
    {
        // The death flag that the melee call reports is not read afterwards.
        bool nDead = false;
        ownerChar.m_combatAgent.OnMeleeSkillOne(target, ownerChar.GetWeapon(0), this, ref nDead);
    }

    /// <summary>
    /// 때릴 타겟을 모두 찾는다.
    /// 무기줌 갑자기 왜 파라메터로 안받고 자체적으로 찾나 싶을 수도 있지만 몹 스킬이다보니
    /// 최대한 범용성 있게 가기 때문에 유저의 조건을 찾는다.
    /// </summary>
    private void FindAttackTarget(BaseCombatAgent skillOwner, List<BaseCombatAgent> targetList)
    {
        // The candidate pool is the local user, the friend PC and the owner's current target, with
        // Contains keeping the target from being added twice. Unlike the inherited GetTarget,
        // every candidate inside the MeshBound is kept, not only the nearest.
        List<BaseCombatAgent> findList_target = new List<BaseCombatAgent>();
        UserInfoSystem sysInfo = SystemManager.Instance.userInfo;
        findList_target.Add(sysInfo.user.m_combatAgent);
        if (sysInfo.charInfoSystem.friendsManager.friendPcInfo != null)
            findList_target.Add(sysInfo.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);
        if (skillOwner.target != null && findList_target.Contains(skillOwner.target) == false)
            findList_target.Add(skillOwner.target);

        float dist = 0;

        BaseCharInfo targetCharInfo = null;

        foreach (BaseCombatAgent a_combatAgent in findList_target)
        {
            targetCharInfo = a_combatAgent.m_CharInfo;
            if (targetCharInfo.alive == false)
                continue;

            if (ownerChar.CanAttackable(targetCharInfo.charIdentity) == false)
                continue;

            if (m_attackBound.Intersect(targetCharInfo, out dist) == false)
                continue;

            targetList.Add(a_combatAgent);
        }
    }

    public void DoRollingAttack()
    {
        // Each rolling callback hits every target inside the attack zone once.
        List<BaseCombatAgent> targetList = new List<BaseCombatAgent>();
        FindAttackTarget(ownerChar.m_combatAgent, targetList);

        foreach (BaseCombatAgent damageTarget in targetList)
        {
            OnFuryAffect(damageTarget);
        }
    }
}
