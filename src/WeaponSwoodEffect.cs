/*
 * Weapon effect built on ComplexEffect. Init hides child renderers and stops animations and
 * particle systems. PlayEffect shows and starts them all. UpdateProc hides the renderers again
 * once no particle, animation or emitter is still playing.
 */
using UnityEngine;

public class WeaponSwoodEffect : ComplexEffect {

    private Renderer[] m_renderers;
    private bool m_rendererEnabled = false;

    public override void Init() {
        base.Init();
        // Init must run before PlayEffect, since EnableRenderer reads this array.
        m_renderers = GetComponentsInChildren<Renderer>();
        EnableRenderer(false);
        AnimStop();
        ParticleStop();
    }

    public void PlayEffect() {
        EnableRenderer(true);
        AnimPlay();
        ParticlePlay();
    }

    protected override void UpdateProc() {
        if (isAnyParticlePlay() == false &&
            isAnyAnimPlay() == false &&
            isEmitterPlay() == false &&
            m_rendererEnabled)
        {
            EnableRenderer(false);
        }
    }

    private void AnimPlay() {
        foreach (Animation ani in m_animations) {
            ani.Play();
        }
    }

    private void AnimStop() {
        foreach (Animation ani in m_animations) {
            ani.Stop();
        }
    }

    private void ParticlePlay() {
        foreach (ParticleSystem particle in m_particleSystems) {
            particle.Play();
        }
    }

    private void ParticleStop() {
        foreach (ParticleSystem particle in m_particleSystems) {
            particle.Stop();
        }
    }

    private void EnableRenderer(bool value) {
        for (int i = 0, iEnd = m_renderers.Length; i < iEnd; ++i) {
            m_renderers[i].enabled = value;
        }
        // The flag tracks the last value set, not each renderer's own enabled state.
        m_rendererEnabled = value;
    }
}
