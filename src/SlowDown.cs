/*
 * Slows a character's path agent for the effect's duration. Init pushes a reduced speed onto the
 * agent's speed stack, and ReleaseEffect pops it. For example, an original speed of 4 with a rate
 * of 0.5 pushes 2.
 */
using UnityEngine;

public class SlowDown : BaseGameEffect {
    [SerializeField]
    private float                   m_slowdownRate = 0.5f;
    private float                   m_originSpeed;
    private IPathAgent              m_pathAgent;
    private float                   m_timeKey;

    public float slowdownRate {
        set { m_slowdownRate = value; }
    }

    public override void Init(GameEffectManager gameEffectManager) {
        base.Init(gameEffectManager);
        types.Add(GameEffectType.SLOW);

        m_pathAgent = GetComponent<IPathAgent>();
        m_originSpeed = m_pathAgent.GetSpeed();
        float toSpeed = m_originSpeed * m_slowdownRate;
        // When more than one speed is already stacked, the entry under m_timeKey is popped before
        // the new one is pushed, and the returned key is kept for the release.
        if (m_pathAgent.speedCount() > 1)
            m_pathAgent.popSpeed(m_timeKey);
        m_timeKey = m_pathAgent.pushSpeed(toSpeed);
    }

    public override void ReleaseEffect() {
        // Pops only while more than one entry remains, so the bottom speed is never removed.
        if (m_pathAgent.speedCount() > 1)
            m_pathAgent.popSpeed(m_timeKey);

        base.ReleaseEffect();
    }
}
