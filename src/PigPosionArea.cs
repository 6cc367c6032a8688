/*
 * Damage area that stretches along its local z axis in three phases. GrowUp raises the z scale
 * from zero to m_targetSize over m_targetGrowUpTime. Stable holds that size for m_stableDuration.
 * GrowDown moves the object to its far end, turns it around and shrinks it back to zero over
 * m_targetGrowDownTime. Each frame the BoundCheck range follows the z scale before the base
 * lifetime check runs, and the object is destroyed when the effect stops.
 */
using UnityEngine;

public class PigPosionArea : DamageArea {
    public enum PigPosionAreaState {
        GrowUp,
        Stable,
        GrowDown,
    }

    [SerializeField]
    private PigPosionAreaState m_state;

    [SerializeField]
    private float m_targetSize;

    [SerializeField]
    private float m_targetGrowUpTime;

    [SerializeField]
    private float m_targetGrowDownTime = 1.0f;

    [SerializeField]
    private float m_stableDuration = 3.0f;

    private float m_lastGrowTime = 1.0f;
    private float m_stableStartTime;

    public float targetSize {
        set { m_targetSize = value; }
    }

    public float targetGrowUpTime {
        set { m_targetGrowUpTime = value; }
    }

    public float targetGrowDownTime {
        set { m_targetGrowDownTime = value; }
    }

    public float stableDuration {
        set { m_stableDuration = value; }
    }

    protected override void Connect() {
        base.Connect();

        Vector3 t = transform.localScale;
        // Starts flat on z so that GrowUp begins at zero length.
        t.z = 0f;
        transform.localScale = t;
    }

    public override void AffectStart() {
        base.AffectStart();

        // Growth is timed from AffectStart, so the first step covers the time elapsed since then.
        m_lastGrowTime = Time.time;
    }

    public override void AffectStop() {
        base.AffectStop();

        DestroyObject(gameObject);
    }

    protected override void UpdateArea() {
        if (!m_isAffect)
            return;

        float curTime = Time.time;

        if (m_state == PigPosionAreaState.GrowUp) {
            Vector3 scale = transform.localScale;
            if (scale.z < m_targetSize) {
                float deltaTime = curTime - m_lastGrowTime;
                // The step is proportional to elapsed time. With a target of 4, a grow time of 2 s
                // and a 0.5 s frame, z grows by 1. The last step can overshoot, and the branch
                // below clamps it on the next frame.
                scale.z += m_targetSize * deltaTime / m_targetGrowUpTime;
                transform.localScale = scale;

                m_lastGrowTime = curTime;
            } 
            else if (scale.z >= m_targetSize && m_state != PigPosionAreaState.Stable) {
                // Clamps any overshoot to the target and starts the stable timer.
                scale.z = m_targetSize;
                transform.localScale = scale;

                m_stableStartTime = curTime;
                m_state = PigPosionAreaState.Stable;
            }
        } 
        else if (m_state == PigPosionAreaState.Stable) {
            float stableTime = curTime - m_stableStartTime;
            if (stableTime >= m_stableDuration) {
                m_lastGrowTime = curTime;
                // The move uses m_targetSize rather than the current scale, which equals it after
                // the clamp in GrowUp.
                Vector3 pos = transform.position + transform.forward * m_targetSize;
                transform.position = pos;
                transform.Rotate(Vector3.up, 180f);
                m_state = PigPosionAreaState.GrowDown;
            }
        } 
        else {
            Vector3 scale = transform.localScale;
            if (scale.z > 0f) {
                float deltaTime = curTime - m_lastGrowTime;
                scale.z -= m_targetSize * deltaTime / m_targetGrowDownTime;
                transform.localScale = scale;

                m_lastGrowTime = curTime;
            } 
            else if (scale.z <= 0f) {
                // Once z reaches zero the area stays in GrowDown at zero size until the base
                // lifetime stops it.
                scale.z = 0f;
                transform.localScale = scale;
            }
        }

        m_affectBound.m_range = transform.localScale.z;

        // The scaling above runs regardless of the global pause flag; only the base step checks
        // that flag.
        base.UpdateArea();
    }

    protected override void AttactchDamageZone() {
        base.AttactchDamageZone();

        // The child's own scale is reset to one, so the zone's size comes from this object's scale
        // alone.
        m_damageZoneInstance.transform.localScale = Vector3.one;
    }
}
