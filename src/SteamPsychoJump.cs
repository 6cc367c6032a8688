/*
 * Runs a leap in which three animation frame events move the phase field from StandBy through Up
 * and TraceAirWalk to Down, while UpdateSkill carries the airborne chase between the second and
 * third events. The first event tweens the model upward and calls PushBarrier. The second disables
 * the collider and pauses all animation, so the owner hovers while DoTrace moves it toward the
 * chosen target. Once the air-walk time runs out, OnTraceEnd tweens the model down and resumes
 * animation. The third event lands the hit with DoAffect, ends the skill and calls PopBarrier.
 */
using UnityEngine;
using System.Collections.Generic;

public class SteamPsychoJump : TargetEffectedSkill
{
    public enum SteamPsychoJumpPhase
    {
        Ready,
        StandBy,
        Up,
        TraceAirWalk,
        Down,

        RollBack2Ready,
    }
    /// <summary>
    /// After RollBack2Ready, no OnSkillCB branch matches, so further events are ignored until
    /// OnSkillStart sets StandBy again.
    /// </summary>
    private SteamPsychoJumpPhase m_curPhase;

    /// <summary>
    /// Frame numbers of the three animation events; Connect converts them to seconds at 30 frames
    /// per second.
    /// </summary>
    [SerializeField]
    private int m_jumpStartFrame = 39;
    [SerializeField]
    private int m_airWalkStartFrame = 45;
    [SerializeField]
    private int m_downEndFrame = 47;
    /// <summary>
    /// Seconds of real time the owner stays airborne chasing the target.
    /// </summary>
    [SerializeField]
    private float m_TraceAirWalkTime = 3.0f;
    [SerializeField]
    private float m_lobHeight = 20.0f;
    [SerializeField]
    private float m_traceUpdateInterval = 0.01f;
    [SerializeField]
    private float m_traceSpeed = 3.5f;
    [SerializeField]
    private float m_stunTime = 3.0f;

    private float m_TraceAirWalkStart = 0.0f;

    private Animation m_ownerAnim;
    private float m_jumpUpTime;
    private float m_jumpDownTime;

    /// <summary>
    /// Chosen in OnSkillStart and cleared in OnTraceEnd; null means the owner hovers in place
    /// during the trace.
    /// </summary>
    private BaseCombatAgent m_traceTarget = null;
    private float m_lastTraceUpdateTime = 0.0f;

    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        // All three events are registered under this object's instance ID and the skill's
        // animation ID; they differ only in frame.
        int skillID = GetInstanceID();
        AnimationEventConnector anim_con = owner.GetComponentInChildren<AnimationEventConnector>();
        anim_con.RegistSkillCB(skillID, this, aniID, m_jumpStartFrame);
        anim_con.RegistSkillCB(skillID, this, aniID, m_airWalkStartFrame);
        anim_con.RegistSkillCB(skillID, this, aniID, m_downEndFrame);

        m_ownerAnim = ownerChar.actorCtrler.aniStateController.aniHandler.aniHandle;
        // With the default frames, the rise takes (45 - 39) / 30 = 0.2 s and the fall takes (47 -
        // 45) / 30 ≈ 0.067 s.
        m_jumpUpTime = (m_airWalkStartFrame - m_jumpStartFrame) / 30.0f;
        m_jumpDownTime = (m_downEndFrame - m_airWalkStartFrame) / 30.0f;
    }

    /// <summary>
    /// Candidates are only the player character and, if present, the friend character. The owner's
    /// current target is added first when it is neither of them, so it lands at index 0 ahead of
    /// the nearest candidate.
    /// </summary>
    public virtual void GetShortestTarget(BaseCombatAgent skillOwner, List<BaseCombatAgent> targetList)
    {
        List<BaseCombatAgent> candidates = new List<BaseCombatAgent>();      

        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        candidates.Add(userInfo.user.m_combatAgent);
        if (userInfo.charInfoSystem.friendsManager.friendPcInfo != null)
        {
            candidates.Add(userInfo.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);
        }

        if (skillOwner.target != null && candidates.Contains(skillOwner.target) == false)
        {
            targetList.Add(skillOwner.target);
        }

        float distance = 0.0f;
        float nearest = 0.0f;
        BaseCombatAgent nearTarget = null;
        BaseCharInfo candidateCharInfo = null;
        foreach (BaseCombatAgent candidate in candidates)
        {
            candidateCharInfo = candidate.m_CharInfo;
            if (!candidateCharInfo.alive)
            {
                continue;
            }

            // 새로운 공격 가능 기준
            if (!ownerChar.CanAttackable(candidateCharInfo.charIdentity))
            {
                continue;
            }

            distance = Vector3.Distance(candidate.transform.position, skillOwner.transform.position);
            // The first valid candidate takes the slot, and only a strictly closer one replaces
            // it; at equal distance the earlier candidate stays.
            if (nearTarget == null || distance < nearest)
            {
                nearTarget = candidate;
                nearest = distance;
            }
        }

        if (nearTarget != null)
            targetList.Add(nearTarget);
    }

    /// <summary>
    /// Uses the same candidate set but skips the attack-rule check. The owner's current target, if
    /// not a candidate, is added whatever its distance. Each live candidate strictly closer than
    /// range to pos is added.
    /// </summary>
    private void ScanTargetList(Vector3 pos, float range, List<BaseCombatAgent> targetList)
    {
        List<BaseCombatAgent> candidates = new List<BaseCombatAgent>();

        UserInfoSystem userInfo = SystemManager.Instance.userInfo;
        candidates.Add(userInfo.user.m_combatAgent);
        if (userInfo.charInfoSystem.friendsManager.friendPcInfo != null)
        {
            candidates.Add(userInfo.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);
        }

        if (ownerChar.m_combatAgent.target != null && candidates.Contains(ownerChar.m_combatAgent.target) == false)
        {
            targetList.Add(ownerChar.m_combatAgent.target);
        }

        float distance = 0.0f;
        BaseCharInfo candidateCharInfo = null;
        foreach (BaseCombatAgent candidate in candidates)
        {
            candidateCharInfo = candidate.m_CharInfo;
            if (!candidateCharInfo.alive)
                continue;

            distance = Vector3.Distance(candidate.transform.position, pos);
            if (distance < range)
            {
                targetList.Add(candidate);
            }
        }
    }

    public override void OnSkillStart()
    {
        base.OnSkillStart();

        List<BaseCombatAgent> targets = new List<BaseCombatAgent>();
        GetShortestTarget(ownerChar.m_combatAgent, targets);
        // With no target found, the trace does nothing and the owner only rises and falls in
        // place.
        if (targets.Count != 0)
        {
            m_traceTarget = targets[0];
        }

        m_curPhase = SteamPsychoJumpPhase.StandBy;
    }

    public override void OnSkillCB()
    {
        if (m_curPhase == SteamPsychoJumpPhase.StandBy)
        {
            // iTween calls JumpProccessing by name with values from 0 to m_lobHeight, so renaming
            // that method stops the lift.
            iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0.0f,
                "to", m_lobHeight,
                "time", m_jumpUpTime,
                "easetype", iTween.EaseType.easeOutQuart,
                "onupdate", "JumpProccessing"));

            Vector3 point = ownerChar.transform.position;
            Quaternion rotate = ownerChar.transform.rotation;
            GameObject go = ComplexEffect.Generate(point, rotate, m_aniEffectPaths[0], false);
            Vector3 parentScale = ownerChar.transform.localScale;
            go.transform.localScale = parentScale;

            ownerChar.m_combatAgent.PushBarrier();      // 보스/유닛 유령상태 돌입 전에 무적화 처리를 한다.

            m_curPhase = SteamPsychoJumpPhase.Up;
        }
        else if (m_curPhase == SteamPsychoJumpPhase.Up)
        {
            // The collider stays off and animation stays paused for the whole air walk; the paused
            // clip cannot reach the third event frame until OnTraceEnd resumes it.
            ownerChar.actorCollider.enabled = false;
            ownerChar.actorCtrler.aniStateController.aniHandler.PauseAniAll(true);
            // Real time is used, so the air-walk duration does not scale with Time.timeScale.
            m_TraceAirWalkStart = Time.realtimeSinceStartup;

            m_curPhase = SteamPsychoJumpPhase.TraceAirWalk;
        }
        else if (m_curPhase == SteamPsychoJumpPhase.Down)
        {
            // The collider is re-enabled before DoAffect, and PopBarrier runs last, after
            // OnSkillEnd, pairing with the PushBarrier at lift-off.
            ownerChar.actorCollider.enabled = true;

            DoAffect();

            Vector3 point = ownerChar.transform.position;
            Quaternion rotate = ownerChar.transform.rotation;
            GameObject go = ComplexEffect.Generate(point, rotate, m_aniEffectPaths[1], false);
            Vector3 parentScale = ownerChar.transform.localScale;
            go.transform.localScale = parentScale;

            m_curPhase = SteamPsychoJumpPhase.RollBack2Ready;
            OnSkillEnd();

            ownerChar.m_combatAgent.PopBarrier();          // 보스/유닛 해제전에 무적화 해제 처리를 한다.
        }
    }

    protected virtual void JumpProccessing(float p)
    {
        // Only the model's local height is driven; X and Z are reset to zero, which keeps the
        // model centred on the owner while the owner itself moves.
        Vector3 pos = Vector3.zero;
        pos.y = p;

        m_ownerAnim.transform.localPosition = pos;
    }

    private void OnTraceEnd()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash(
            "from", m_lobHeight,
            "to", 0.0f,
            "time", m_jumpDownTime,
            "easetype", iTween.EaseType.easeInQuad,
            "onupdate", "JumpProccessing"));

        // Animation resumes so the rest of the clip reaches the landing event, and the owner turns
        // to face the target it chased.
        ownerChar.actorCtrler.aniStateController.aniHandler.PauseAniAll(false);
        if (m_traceTarget != null)
            ownerChar.transform.LookAt(m_traceTarget.transform);
        m_traceTarget = null;
        m_curPhase = SteamPsychoJumpPhase.Down;
    }
	override protected void UpdateSkill()
    {
        if (m_curPhase != SteamPsychoJumpPhase.TraceAirWalk)
            return;

        // With the default 3 s, DoTrace runs on every update until 3 s after the second event; the
        // first update past that calls OnTraceEnd once, since the phase then becomes Down.
        float trace_use_time = Time.realtimeSinceStartup - m_TraceAirWalkStart;
        if (trace_use_time < m_TraceAirWalkTime)
        {
            DoTrace();
            return;
        }

        OnTraceEnd();
    }

    public override void DoAffect()
    {
        List<BaseCombatAgent> targetList = new List<BaseCombatAgent>();
        // Hits are gathered around the landing position using effactableRange, not the skill
        // bound.
        ScanTargetList(ownerChar.transform.position, effactableRange, targetList);
        
        Weapon weapon = ownerChar.GetWeapon();
        if (targetList.Count == 0)
            return;

        float damage = 0.0f;

        foreach (BaseCombatAgent target in targetList)
        {
            if (target.m_CharInfo.alive == false)
                continue;

            CombatNotifyInfo info = new CombatNotifyInfo();

            // For each target, raw damage comes from the owner's attack range against the target's
            // defence, may be raised by a critical roll, and is then converted to an integer by
            // CalcDamage.
            damage = CombatManager.CalcDamage(ownerChar.parameter.AttackPointMin,
                ownerChar.parameter.AttackPointMax,
                target.m_CharInfo.parameter.DefencePoint);

            info.isCritical = CombatManager.CalcCritical(ref damage, ownerChar.m_combatAgent.GetCriticalChanceRate(), ownerChar.m_combatAgent.GetCriticalDamageDiameter());

            int intDamage = CalcDamage(damage);

            info.notifyType = CombatNotifyType.OnDamage;
            info.caller = ownerChar.m_combatAgent;
            info.damage = intDamage;
            info.sound = weapon.GetSoundClip(info.isCritical);
            info.sndVolume = weapon.soundVolume;
            info.useDamagedFlash = ownerChar.m_combatAgent.useDamagedFlash;
            info.effectType = damageEffectType;

            // bug #2887
            if (damageEffectID < 0)
            {
                // A negative damageEffectID falls back to the weapon's own hit effect.
                info.effectID = weapon.AttackDamageEffectID;
            }
            else
            {
                info.effectID = damageEffectID;
            }

            info.point = GetDamagePoint( target.m_CharInfo.actorCollider.GetDamagePoint( ownerChar.transform));

            target.OnDamage(info);
            ApplyStun(target, m_stunTime);
            ApplyKnockback(target, intDamage, false /* Skill */);

            // Targets killed by this hit are removed from the owner's target list.
            if (target != null && !target.m_CharInfo.alive)
            {
                ownerChar.m_combatAgent.DeleteTarget(target);
            }
        }
    }

    private void DoTrace()
    {
        // 타겟이 없으면 위치 변경은 동작하지 않음.
        if (m_traceTarget == null)
            return;

        // 타겟이 있다면, 타겟의 위치를 추적함.
        Vector3 destination = m_traceTarget.transform.position;

        // 연산 비용이 너무 큰 작업임. (연산깨진 유저는 랙 체크!!!!)
        // 가능하면 1 frame 내에서 여러번 호출하지 않도록 하는 것을 추천.
        float curTime = Time.time;
        // Between snaps the raw target position is used. On a snap update, the position is moved
        // onto the NavMesh for the owner's job layer, searching up to 1000 units.
        float delta = curTime - m_lastTraceUpdateTime;
        if (delta > m_traceUpdateInterval)
        {
            NavMeshHit result;
            if (NavMesh.SamplePosition(destination, out result, 1000.0f, SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job)))
            {
                destination = result.position;
            }

            m_lastTraceUpdateTime = curTime;
        }

        Vector3 distance = destination - ownerChar.transform.position;
        if (distance.magnitude < 0.5f)
        {
            return;
        }

        // At the default speed of 3.5 and a 0.02 s frame, each step is 0.07 units.
        Vector3 moveVector = distance.normalized * m_traceSpeed * Time.deltaTime;
        ownerChar.Move(moveVector, false);
    }

    /// <summary>
    /// Brings the next normal attack forward by the clip length plus the air-walk time, because the
    /// animation is paused during the trace.
    /// </summary>
    protected override void CheckAndSkipAttack()
    {
        ActorFSMState state = m_ownerChar.fsmAgent.GetCurState();
        if (state.ID == ActorStateID.CombatState)
        {
            AnimationStateController aniCtrler = ownerChar.actorCtrler.aniStateController;
            float length = aniCtrler.GetAniLength(aniCtrler.curstate);
            ((CombatState)state).Skip2NextAttack(length + m_TraceAirWalkTime);
        }
    }

    public override bool CancelSkill(bool skillPop = true)
    {
        // Refuses cancellation every time, so once started the jump runs to its landing.
        return false;
    }

    /// <summary>
    /// Empty: the lift-off and landing effects are spawned from OnSkillCB instead.
    /// </summary>
    public override void RunComlexEffect()
    {
    }
}
