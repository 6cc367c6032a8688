/*
 * Laser beam driven by a four-state machine. GrowUp raycasts against ground to cap the length,
 * then each tick stretches localScale.z by m_growUpSize, fires the callback and switches to
 * dealing; GrowDown shrinks scale.z to zero, fires its callback and returns to ready. Every tick
 * outside ready also runs UpdateDealing, which damages each live friendly character whose
 * intersect collider bounds overlap this object's collider bounds. LazerSetting carries the same
 * tuning values and is copied into the fields by the three-argument GrowUp.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LazerSetting
{
    public DamageMode m_damageMode;
    public float m_updateInterval = 0.033f;
    public float m_grouUpSize = 0.5f;

    public int m_damage = (int)1;
    /// <summary>
    /// Percent of the target's maxHP, used when the damage mode is neither the zero value nor
    /// caller.
    /// </summary>
    public float m_damagePercent = (float)5.0;
}

public class Lazer : MonoBehaviour
{
    public enum lazerState
    {
        ready,
        growup,
        dealing,
        growdown
    };


    [SerializeField] private DamageMode m_damageMode;
    [SerializeField] private float m_updateInterval = 0.033f;
    [SerializeField] private float m_growUpSize = 0.2f;
    [SerializeField] private float m_growUpMax = 20.0f;

    [SerializeField] private int m_damage = (int)1;
    [SerializeField] private float m_damagePercent = (float)5.0;


    private lazerState m_state = lazerState.ready;
    private Char_Identity m_ownerIdentity;
    private float m_lastUpdate = 0.0f;
    private LazerGrowEndCB m_growEndCB;
    private float m_growUpLimit;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if(SystemManager.Instance.pause)
            return;

        if (m_state == lazerState.ready)
            return;

        float curTime = Time.time;
        // At most one step per frame and per m_updateInterval, so a fast frame rate does not speed
        // the beam up.
        if (curTime - m_lastUpdate < m_updateInterval)
            return;
        m_lastUpdate = curTime;

        switch (m_state)
        {
            case lazerState.growup:
                UpdateGrowUp();
                break;
            case lazerState.dealing:
                UpdateDealing();
                break;
            case lazerState.growdown:
                UpdateGrowDown();
                break;
        }

    }

    public void GrowUp(Char_Identity ownerIdentity, LazerGrowEndCB upEndCB)
    {
        m_ownerIdentity = ownerIdentity;


        Ray lazerRay = new Ray(transform.position, transform.forward);
        RaycastHit hitinfo = new RaycastHit();
        int groundMask = SystemManager.Instance.navAgentMgr.Ground_layerMask;

        // The beam stops at the first ground hit. Each GrowUp casts again over the full
        // m_growUpMax.
        m_growUpLimit = m_growUpMax;
        if (Physics.Raycast(lazerRay, out hitinfo, m_growUpMax, groundMask))
        {
            // The hit distance becomes the scale.z target in UpdateGrowUp.
            m_growUpLimit = hitinfo.distance;
        }
        else
        {
            Debug.Log("no hit");
        }

        m_growEndCB = upEndCB;
        // Resetting the timer makes the first growth step wait a full interval.
        m_lastUpdate = Time.time;
        m_state = lazerState.growup;
    }

    public void GrowUp(Char_Identity ownerIdentity, LazerGrowEndCB upEndCB, LazerSetting setting)
    {
        m_updateInterval = setting.m_updateInterval;
        m_growUpSize = setting.m_grouUpSize;

        m_damageMode = setting.m_damageMode;
        m_damage = setting.m_damage;
        m_damagePercent = setting.m_damagePercent;

        GrowUp(ownerIdentity, upEndCB);
    }

    private void UpdateGrowUp()
    {
        UpdateDealing();

        Vector3 localScale = transform.localScale;
        // Growth stops on the first tick at or past the limit, so the beam can overshoot by under
        // one step, e.g. limit 1.0 with step 0.3 ends near 1.2.
        if (localScale.z < m_growUpLimit)
        {
            localScale.z += m_growUpSize;
            transform.localScale = localScale;
        }
        else
        {
            // The callback is required and fires once, since the state leaves growup right after.
            m_growEndCB();
            m_state = lazerState.dealing;
        }

        // else (reach max) -> switch to dealing
    }

    private void UpdateDealing()
    {
        HashSet<BaseCharInfo> userList = CombatManager.GetUserFriendlyList();
        bool worked = false;
        Collider intersectCollider = null;
        foreach (BaseCharInfo user in userList)
        {
            // A null entry ends the scan and makes the fallback below check the SystemManager user
            // instead.
            if (user == null)
            {
                worked = true;
                break;
            }
            else if (user.alive == false)
                continue;


            intersectCollider = user.actorCollider.GetIntersectCollider();
            if (intersectCollider == null)
                continue;


            if (collider.bounds.Intersects(intersectCollider.bounds))
            {
                CombatNotifyInfo info = new CombatNotifyInfo();
                info.notifyType = CombatNotifyType.OnDamage;
                // The zero enum value and caller both give flat m_damage. Other modes give a share
                // of maxHP truncated by the int cast, e.g. 5 percent of 250 is 12.5, dealt as 12.
                if (m_damageMode == 0)
                {
                    info.damage = m_damage;
                }
                else if (m_damageMode == DamageMode.caller)
                {

                    info.damage = m_damage;
                }
                else
                {
                    info.damage = (int)(m_damagePercent / 100.0f * user.parameter.maxHP);
                }

                info.effectType = EffectType.Complex;
                info.caller = null;
                info.useDamagedFlash = true;
                info.effectID = 0;
                // Hit point is jittered within a unit sphere around the target.
                info.point = user.transform.position + Random.insideUnitSphere;

                user.m_combatAgent.OnDamage(info);
            }
        }


        // Same damage rules, applied only to the single user held by SystemManager.
        if (worked)
        {
            BaseCharInfo userInfo = SystemManager.Instance.userInfo.user;
            intersectCollider = userInfo.actorCollider.GetIntersectCollider();
            if (userInfo.alive && intersectCollider != null && collider.bounds.Intersects(intersectCollider.bounds))
            {
                CombatNotifyInfo info = new CombatNotifyInfo();
                info.notifyType = CombatNotifyType.OnDamage;
                if (m_damageMode == 0)
                {
                    info.damage = m_damage;
                }
                else if (m_damageMode == DamageMode.caller)
                {

                    info.damage = m_damage;
                }
                else
                {
                    info.damage = (int)(m_damagePercent / 100.0f * userInfo.parameter.maxHP);
                }

                info.effectType = EffectType.Complex;
                info.caller = null;
                info.useDamagedFlash = true;
                info.effectID = 0;
                info.point = userInfo.transform.position + Random.insideUnitSphere;

                userInfo.m_combatAgent.OnDamage(info);
            }

        }
    }

    public void GrowDown(LazerGrowEndCB downEndCB)
    {
        // Callers may call this from any state; the beam shrinks from its current scale.
        m_growEndCB = downEndCB;
        m_lastUpdate = Time.time;
        m_state = lazerState.growdown;
    }


    private void UpdateGrowDown()
    {

        // The shrinking beam still deals damage each tick.
        UpdateDealing();

        Vector3 localScale = transform.localScale;
        // The step that crosses zero leaves scale.z negative for one tick, e.g. 0.5 with step 0.2
        // goes 0.3, 0.1, -0.1. The next tick clamps to 0 and fires the callback.
        if (localScale.z > 0.0f)
        {
            localScale.z -= m_growUpSize;
            transform.localScale = localScale;
        }
        else
        {
            localScale.z = 0.0f;
            transform.localScale = localScale;
            m_growEndCB();
            m_state = lazerState.ready;
        }
    }

}
