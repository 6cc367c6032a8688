/*
 * Pair-pistol counterpart of EnemyGun with the same logic. GetTargetOne picks the nearest alive,
 * attackable player or friend agent inside the damage bound and records it as the look target.
 * CalcSpawnHeight takes the spawn offset from m_spawnTransformPath or, when that is empty, from
 * entry 8 of Find_char_bone_names.Bone_String.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPairPistol : PairPistol
{
    [SerializeField] 
    string m_spawnTransformPath = string.Empty;
	HashSet<BaseCombatAgent> findList_targetOne = new HashSet<BaseCombatAgent>();

    public override void GetTargetOne(Char_Identity callerIdentity, HashSet<BaseCombatAgent> targetList)
    {
        findList_targetOne.Clear();

		UserInfoSystem us = SystemManager.Instance.userInfo;

        findList_targetOne.Add(us.user.m_combatAgent);

		if(us.charInfoSystem.friendsManager.friendPcInfo != null)
            findList_targetOne.Add(us.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);

        // A target other than the player or friend is passed on without the range test.
        if (owner.m_combatAgent.target != null)
        {
            if (!findList_targetOne.Contains(owner.m_combatAgent.target))
                targetList.Add(owner.m_combatAgent.target);
        }

        float curDist = 0.0f;
        float minDist = 0.0f;
        BaseCombatAgent nearestTarget = null;

		BaseCharInfo charInfo = null;

        // startIntersect runs once before the Intersect calls of the loop below.
        m_damageBound.startIntersect();

        foreach (BaseCombatAgent target in findList_targetOne)
        {
			charInfo = target.m_CharInfo;
            if (!charInfo.alive)
                continue;

			if(!owner.CanAttackable(charInfo.charIdentity))
				continue;

            if (m_damageBound.Intersect(charInfo, out curDist))
            {
                if (nearestTarget == null || curDist < minDist)
                {
                    nearestTarget = target;
                    minDist = curDist;
                }
            }
        }

        if (nearestTarget != null)
            targetList.Add(nearestTarget);

        m_lookTarget = nearestTarget;
    }

    public override void CalcSpawnHeight(Transform aniTransform, Transform ownerTransform)
    {
		Transform findTransform;
        if (string.IsNullOrEmpty(m_spawnTransformPath))
        {
            string bone = Find_char_bone_names.Bone_String[8];
            findTransform = aniTransform.Find(bone);
        }
        else
            findTransform = aniTransform.Find(m_spawnTransformPath);

        // Difference of world y positions: a spawn point at y 1.8 over an owner at y 0.2 gives
        // 1.6.
        spawnHeight = findTransform.position.y - ownerTransform.position.y;
    }
}
