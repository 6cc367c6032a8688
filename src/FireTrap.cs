/*
 * Fire trap that turns on its child particle emitters and lights when something enters, damages
 * the entering collider's BaseCombatAgent at most once per m_interval, and hides the visuals on
 * exit. m_Effected gates TrapStay and TerminateEffect. m_lastEffectedTime is shared by the damage
 * throttle and the non-continous stay timer.
 */
using UnityEngine;

public class FireTrap : BaseTrap {
    [SerializeField] private float m_interval = 1.0f;
    [SerializeField] private int m_damage = 10;
    private bool m_Effected = false;
    private float m_lastEffectedTime = 0.0f;

    private ParticleEmitter[] m_childParticles;
    private Light[] m_childLights;


    private void Start() {
        m_childParticles = GetComponentsInChildren<ParticleEmitter>();
        m_childLights = GetComponentsInChildren<Light>();
        // Visuals start hidden; SetEnableParticles walks the arrays gathered here, so Start must
        // run before any trap hook.
        SetEnableParticles(false, false);
    }

    public override void TrapEnter(Collider other) {
        // m_Effected is cleared on exit, so each fresh entry lights the flames again.
        if (m_Effected == true)
            return;
        SetEnableParticles(true, true);
        DoTrapEffect(other);
        m_Effected = true;
    }

    public override void TrapStay(Collider other) {

        if (m_Effected == false) {
            return;
        }


        if (continous) {
            DoTrapEffect(other);
            return;
        } else {
            // Without continous, damage happens only on entry; stay just hides the flames once
            // m_interval has passed since that hit, e.g. interval 1 and a hit at t=3 means flames
            // go off at t≥4.
            float currentTime = Time.realtimeSinceStartup;
            if (currentTime - m_lastEffectedTime < m_interval) {
                return;
            }
            TerminateEffect();
            m_lastEffectedTime = currentTime;
        }

    }

    public override void TrapExit(Collider other) {
        TerminateEffect();
        m_Effected = false;
    }

    public override void DoTrapEffect(Collider other) {
        float currentTime = Time.realtimeSinceStartup;
        // realtimeSinceStartup ignores time scale. With m_lastEffectedTime starting at 0, the
        // first hit needs at least m_interval seconds since startup.
        if (currentTime - m_lastEffectedTime < m_interval) {
            return;
        }

        // The entering collider must carry a BaseCombatAgent.
        BaseCombatAgent agent = other.GetComponent<BaseCombatAgent>();
        agent.OnTrap(m_damage);
        m_lastEffectedTime = currentTime;
    }

    private void TerminateEffect() {
        if (m_Effected == false)
            return;

        SetEnableParticles(false, false);
    }

    private void SetEnableParticles(bool enable, bool emit) {
        foreach (ParticleEmitter particle in m_childParticles) {
            particle.gameObject.SetActive(enable);
            particle.emit = emit;
        }

        foreach (Light light in m_childLights) {
            light.gameObject.SetActive(enable);
        }
    }
}
