/*
 * Mob attack that moves the owner forward along its facing while the animation plays. RunSkill
 * queues the skill once per animation event, starts the animation and sends the path agent to a
 * point up to m_movementDistance ahead. Targets come from the skill bound, and both ending and a
 * successful cancel stop the path.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThiefWheelwind : MobBaseSkill
{
    [SerializeField]
    private float m_movementDistance = 3.2f;         // 충돌 raycast에서 target point까지의 거리.

    public override Vector3 GetEffectPoint()
    {
        Vector3 point = m_ownerChar.m_SelfTransform.position;
        return point;
    }

    public override float RunSkill()
    {
        m_running = true;
        m_ownerChar.m_combatAgent.ClearSkillQue();

        // Each animation event gets its own queue entry; the count is capped at 100, so a clip
        // with 3 events pushes the skill 3 times.
        int aniEventCount = m_aniEventConnector.GetSkillAniEventCount(aniID);

        if (aniEventCount > 0)
        {
            if (aniEventCount > 100)
            {
                aniEventCount = 100;
            }
            while (aniEventCount-- > 0)
            {
                m_ownerChar.m_combatAgent.PushSkillQue(this);
            }
        }

        m_ownerChar.actorCtrler.aniStateController.RunAni(aniID);

        RunTransform();
        RunSoundFx();
        CheckAndSkipAttack();

        return coolTime;
    }

    protected override void RunTransform()
    {
        // Auto-rotation is switched off in combat state so the owner keeps the facing used to pick
        // the move point.
        ActorFSMState state = ownerChar.GetComponent<ActorFSMAgent>().GetCurState();
        if (state.ID == ActorStateID.CombatState)
        {
            ((CombatState)state).autoRotate = false;
        }

        float radius = ownerChar.actorCollider.GetRadius();
        int layerMask = SystemManager.Instance.navAgentMgr.GetLayerMask(ownerChar.Job);
        // The cast uses the owner's collider radius and job layer mask, so the returned point can
        // be nearer than m_movementDistance.
        Vector3 movePoint = SystemUtil.IntersectForMove(ownerChar.transform.position, ownerChar.transform.forward, m_movementDistance, radius, Physics_CastType.CapsuleCast, true, layerMask);

        IPathAgent pathAgent = (IPathAgent)m_ownerChar.GetComponent<IPathAgent>();
        pathAgent.MoveToPoint(movePoint);
    }

    public override void GetAffectTarget(BaseCombatAgent skillOwner, ref HashSet<BaseCombatAgent> targetList)
    {
        CombatManager.GetTargetListUserFriendly(skillOwner, ref targetList, m_skillBound);
    }

    public override void RunComlexEffect()
    {
        Vector3 point = GetEffectPoint();
        Quaternion rotate = GetEffectRotate();
        GameObject go = ComplexEffect.Generate(point, rotate, m_aniEffectPaths[0], false);
        go.transform.parent = m_ownerChar.transform;
    }

    public override void OnSkillEnd()
    {
        base.OnSkillEnd();

        // Clearing collideChar on the NavPathAgent happens only here; CancelSkill stops the path
        // alone.
        IPathAgent pathAgent = ownerChar.pathAgent;
        pathAgent.StopPath(); // 스킬 스톱 시 characontroller가 이동하던거 멈춤!
        ((NavPathAgent)pathAgent).collideChar = false;  // Collide 처리 끝
    }

    public override bool CancelSkill(bool skillPop = true)
    {
        if (!base.CancelSkill(skillPop))
        {
            return false;
        }
        IPathAgent pathAgent = ownerChar.pathAgent;
        pathAgent.StopPath(); // 스킬 스톱 시 characontroller가 이동하던거 멈춤!
        return true;
    }

}
