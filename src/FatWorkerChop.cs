/*
 * A mob melee skill whose hits also lift the target, and which spawns an effect at one animation
 * frame. Connect finds the attack bone and registers a callback for m_effectStartFrame on the
 * skill animation. GetTarget measures candidates from that bone, so Connect must run before
 * targeting. ApplyHit adds the rise after the base damage, and OnSkillCB spawns the first effect
 * path at the owner.
 */
using System.Collections.Generic;
using UnityEngine;

public class FatWorkerChop : MobBaseSkill
{
    [SerializeField]
    private Bone_ID m_affectBone = Bone_ID.lFingerA; // 左手拳

    [SerializeField]
    private Transform m_affectTransform;

    [SerializeField]
    private int m_effectStartFrame = 63;

    private HashSet<BaseCombatAgent> findList_target = new HashSet<BaseCombatAgent>();

    public override void Connect(BaseCharInfo owner)
    {
        base.Connect(owner);

        Animation ani = owner.actorCtrler.aniStateController.aniHandler.aniHandle;
        // The bone enum is used as an index into the bone-name table. GetTarget measures distance
        // from this transform, not from the owner.
        m_affectTransform = ani.transform.Find(Find_char_bone_names.Bone_String[(int)m_affectBone]);

        int skillInstanceId = GetInstanceID();
        AnimationEventConnector eventConnector = ani.GetComponent<AnimationEventConnector>();

        // Registering with this skill's instance id and aniID makes the connector call OnSkillCB
        // when the animation reaches m_effectStartFrame.
        eventConnector.RegistSkillCB(skillInstanceId, this, aniID, m_effectStartFrame);
    }

    public override void GetTarget(BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
    {
        // The set is reused between calls, so it is cleared to drop the candidates from the last
        // call. Being a HashSet, it also keeps one entry if the friend agent is the user agent.
        findList_target.Clear();

        UserInfoSystem sysInfo = SystemManager.Instance.userInfo;
        findList_target.Add(sysInfo.user.m_combatAgent);
        if (sysInfo.charInfoSystem.friendsManager.friendPcInfo != null)
            findList_target.Add(sysInfo.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);

        BaseCharInfo targetCharInfo = null;
        foreach (BaseCombatAgent a_combatAgent in findList_target)
        {
            targetCharInfo = a_combatAgent.m_CharInfo;
            if (targetCharInfo.alive == false)
                continue;

            if (ownerChar.CanAttackable(targetCharInfo.charIdentity) == false)
                continue;

            // Distance runs from the fist bone to the target's pivot. For example, with m_range
            // 1.5 a target 1.2 away is added and one 1.6 away is not. targetList is not cleared
            // here, so additions go onto what the caller passed.
            if (Vector3.Distance(m_affectTransform.position, targetCharInfo.transform.position) < m_range)
                targetList.Add(a_combatAgent);
        }
        
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        // Only a target that converts to true gets damage and rise. The rise is applied after the
        // base hit.
        if (target)
        {
            base.ApplyHit(target, damage);
            ApplyRise(target);
        }
    }

    public override void OnSkillCB()
    {
        Vector3 pos = ownerChar.transform.position;
        Quaternion rot = ownerChar.transform.rotation;

        GameObject effectObj = AniEffect.Generate(pos, rot, m_aniEffectPaths[0]);
        Vector3 scale = ownerChar.transform.localScale;
        // The effect copies the owner's local scale, so a scaled mob gets a matching effect size.
        effectObj.transform.localScale = scale;
    }
}
