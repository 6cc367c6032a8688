/*
 * Base for ranged skills. It marks the skill as the range type and aims its effect point at the
 * owner's current target, or at a fixed distance ahead. Its damage zone bound covers the
 * attackable range plus the owner's collider width.
 */
using UnityEngine;

public class RangedSkill : BaseSkill {
    [SerializeField]
    private bool m_defaultFireEffectUse = true;
    [SerializeField]
    private float m_attackableRange = 5.0f;             // CharacterControlSixAxis.cs 에 attackableRange가 별도로 정의되어 있음.

    public bool defaultFireEffectUse
    {
        get { return m_defaultFireEffectUse; }
    }

    public virtual float attackableRange
    {
        get { return m_attackableRange; }
    }

    override protected void Init()
    {
        m_rangeType = SkillRangeType.Range;
        base.Init();
    }

    public override Vector3 GetEffectPoint()
    {
        // Fallback point: with the owner at the origin facing +Z and a range of 5, this is (0, 0,
        // 5).
        Vector3 point = m_ownerChar.transform.position;
        point += m_ownerChar.transform.forward.normalized * attackableRange;
        BaseCombatAgent combatAgent = m_ownerChar.m_combatAgent;
        if (combatAgent.targetCount > 0)
        {
            // The target is refreshed before it is read; if none remains afterwards, the point
            // ahead of the owner is kept.
            combatAgent.UpdateTarget(false);
            if (combatAgent.target != null)
            {
                point = combatAgent.target.transform.position;
            }
        }
        return point;
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        // No base hit is applied here. This override only shakes the camera, and only for hits
        // above 1 damage dealt by the player's own character.
        if (target && damage > 1)
        {
            if (SystemManager.Instance.userInfo.user == ownerChar)
            {
                SystemManager.Instance.characterSceneMain.CamVib.DoVib();
            }
        }
    }

    protected override void AttactchDamageZone(Transform parentTrans)
    {
        if (string.IsNullOrEmpty(m_damageZonePath))
        {
            return;
        }

        BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
        Object loadObject = null;

        string name = m_damageZonePath;                                                
        loadObject = FileSystemUtil.Load(name);                

        GameObject loadedGo = (GameObject)loadObject;
        m_damageZoneInstance = (GameObject)GameObject.Instantiate(loadedGo);
        m_damageZoneInstance.name = this.name + "'s " + m_damageZoneInstance.name;

        m_damageZoneInstance.transform.position = parentTrans.position;
        m_damageZoneInstance.transform.rotation = parentTrans.rotation;
        m_damageZoneInstance.transform.parent = parentTrans;

        m_skillBound = m_damageZoneInstance.GetComponent<BoundCheck>();
        float radius = m_ownerChar.actorCollider.GetRadius();
        // With attackableRange 4 and a collider radius of 0.5, the bound range becomes 5 before
        // AdjustVolume scales the zone.
        m_skillBound.m_range = attackableRange + radius * 2.0f;                                   // ex : skill_Range(2) + radius(2.0f) * 2
        m_skillBound.AdjustVolume();

        loadedGo = null;
    }

    /// <summary>
    /// Empty virtual; it does nothing unless a subclass overrides it.
    /// </summary>
    virtual public void Shot(BaseCombatAgent caller, int attackType)
    {
    }
}
