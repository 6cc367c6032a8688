/*
 * A base class for mob skills that finds a target and builds the damage zone. GetTarget looks only
 * at the local user, the friend PC and the owner's current target, and keeps the nearest one that
 * is alive, attackable and inside m_skillBound. AttactchDamageZone loads the zone prefab and takes
 * its BoundCheck as m_skillBound, sizing it to m_range plus the owner's collider radius.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MobBaseSkill : BaseSkill
{
    /// <summary>
    /// The set is reused across calls and cleared at the start of each GetTarget.
    /// </summary>
    private HashSet<BaseCombatAgent> findList_target = new HashSet<BaseCombatAgent>();
    [SerializeField]
    protected float m_range = 1.5f;

    /// <summary>
    /// 정의된 스킬 범위내에서 주변사람을 찾는다.
    /// </summary>
    public override void GetTarget(BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
    {
        findList_target.Clear();

        UserInfoSystem sysInfo = SystemManager.Instance.userInfo;
        findList_target.Add(sysInfo.user.m_combatAgent);
        if (sysInfo.charInfoSystem.friendsManager.friendPcInfo != null)
            findList_target.Add(sysInfo.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);
        if (skillOwner.target != null && findList_target.Contains(skillOwner.target) == false)
            findList_target.Add(skillOwner.target);

        float dist = 0;
        float minDist = 0;
        BaseCombatAgent firendCombatAgent = null;
        BaseCharInfo targetCharInfo = null;

        // The bound's intersection pass is started before the Intersect calls in the loop.
        m_skillBound.startIntersect();

        foreach (BaseCombatAgent a_combatAgent in findList_target)
        {
            targetCharInfo = a_combatAgent.m_CharInfo;
            if (targetCharInfo.alive == false)
                continue;

            if (ownerChar.CanAttackable(targetCharInfo.charIdentity) == false)
                continue;

            if (m_skillBound.Intersect(targetCharInfo, out dist) == false)
                continue;

            // The first passing candidate sets the minimum, and later ones replace it only when
            // strictly closer. A tie keeps the earlier candidate.
            if (firendCombatAgent == null || dist < minDist)
            {
                firendCombatAgent = a_combatAgent;
                minDist = dist;
            }
        }

        // At most one agent is added. targetList itself is not cleared, so the caller decides
        // whether it starts empty.
        if (firendCombatAgent != null)
            targetList.Add(firendCombatAgent);

    }

    protected override void AttactchDamageZone(Transform parentTrans)
    {
        if (string.IsNullOrEmpty(m_damageZonePath))
            return;

        GameObject original = null;
        string path = m_damageZonePath;

        original = FileSystemUtil.Load(path) as GameObject;

        m_damageZoneInstance = Object.Instantiate(original) as GameObject;

        m_damageZoneInstance.name = this.name + "'s " + m_damageZoneInstance.name;

        m_damageZoneInstance.transform.position = parentTrans.position;
        m_damageZoneInstance.transform.rotation = parentTrans.rotation;
        // Position and rotation are copied before parenting, so the zone sits on parentTrans and
        // then follows it.
        m_damageZoneInstance.transform.parent = parentTrans;

        m_skillBound = m_damageZoneInstance.GetComponent<BoundCheck>();
        // The reach is measured from the owner's surface. With m_range 1.5 and a collider radius
        // of 0.5, the bound's range becomes 2.0.
        m_skillBound.m_range = m_range + ownerChar.actorCollider.GetRadius();
        m_skillBound.AdjustVolume();

        original = null;
    }
}
