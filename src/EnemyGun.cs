/*
 * Enemy pistol that aims only at the local player and, when present, the friend character.
 * GetTargetOne gathers those agents into a reused set, keeps the nearest alive, attackable one
 * inside the damage bound, adds it to the caller's list and makes it the look target.
 * CalcSpawnHeight measures how far above the owner projectiles start. EnemyGunExt also swaps the
 * weapon's shared material once a bundle-loaded copy is available.
 */
using UnityEngine;
using System.Collections.Generic;


public class EnemyGun : Pistol
{
    [SerializeField] 
    string m_spawnTransformPath = string.Empty;//발사체 생성 위치
    HashSet<BaseCombatAgent> findList_targetOne = new HashSet<BaseCombatAgent>();

    public override void GetTargetOne(Char_Identity callerIdentity, HashSet<BaseCombatAgent> targetList)
    {
        findList_targetOne.Clear();		

		UserInfoSystem us = SystemManager.Instance.userInfo;

        findList_targetOne.Add(us.user.m_combatAgent);

        if(us.charInfoSystem.friendsManager.friendPcInfo != null)
            findList_targetOne.Add(us.charInfoSystem.friendsManager.friendPcInfo.m_combatAgent);

        // The owner's current target goes straight into targetList only when it is neither the
        // player nor the friend; those two are judged by the distance pass below instead.
        if (owner.m_combatAgent.target != null)
        {
            if (!findList_targetOne.Contains(owner.m_combatAgent.target))
                targetList.Add(owner.m_combatAgent.target);
        }

        float curDist = 0.0f;
        float minDist = 0.0f;
        BaseCombatAgent nearestTarget = null;

        BaseCharInfo charInfo = null;

        m_damageBound.startIntersect();

        foreach (BaseCombatAgent target in findList_targetOne)
        {
            charInfo = target.m_CharInfo;
            if (!charInfo.alive)
                continue;

            if (!owner.CanAttackable(charInfo.charIdentity))
                continue;

            if (m_damageBound.Intersect(charInfo, out curDist))
            {
                // Strict < keeps the first of equal distances: hits at 4.0 then 2.5 leave 2.5, and
                // a later 2.5 does not replace it.
                if (nearestTarget == null || curDist < minDist)
                {
                    nearestTarget = target;
                    minDist = curDist;
                }
            }
        }

        if (nearestTarget != null)
            targetList.Add(nearestTarget);

        // Assigned even when null, so a miss clears the previous look target.
        m_lookTarget = nearestTarget;
    }

    public override void CalcSpawnHeight(Transform aniTransform, Transform ownerTransform)
    {
		Transform findTransform;
        // An empty path falls back to entry 8 of Find_char_bone_names.Bone_String.
        if (string.IsNullOrEmpty(m_spawnTransformPath))
        {
            //DuckHunt 1-7monster gun, spawnFirePos을 monster 머리위치 몸쪽에서 내보내기 위함.
            string bone = Find_char_bone_names.Bone_String[8];
            findTransform = aniTransform.Find(bone);
        }
        else
            findTransform = aniTransform.Find(m_spawnTransformPath);

        spawnHeight = findTransform.position.y - ownerTransform.position.y;
    }
}


public class EnemyGunExt : EnemyGun
{
    float m_initTime = 0;
    Material m_weaponMat = null;
    float m_matSetDelay = 1.0f;
    [SerializeField]
    string m_weaponMatName = "MuzzleFlash_001-01 - Default";

    protected override void ProcessEnable()
    {
        base.ProcessEnable();
        m_initTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if(!enabled)
        return;

        // Runs only in package mode with a renderer and a pending start time. After m_matSetDelay
        // seconds it retries the lookup every frame until the material loads, and zeroing
        // m_initTime ends the retries.
        if (SystemManager.Instance.bundleLoadSystem.packageMode == true && m_modelRenderer && m_initTime != 0)
        {
            float dTime = Time.realtimeSinceStartup - m_initTime;
            if (dTime > m_matSetDelay)
            {
                SystemManager.Instance.bundleSceneManager.GetLoadedMaterial(m_weaponMatName, ref m_weaponMat);
                if (m_weaponMat != null)
                {
                    m_modelRenderer.sharedMaterial = m_weaponMat;
                    m_initTime = 0;
                }
            }
        }
    }
}
