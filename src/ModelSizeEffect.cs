/*
 * Scales a character's animated model by a factor for a set time. Affect returns null for a dead
 * target. Otherwise it restarts the timer of an existing effect, or adds and starts a new one.
 * StartAffect remembers the model's scale the first time it runs and tweens to that scale times
 * sizeValue over 0.3 s. ReleaseEffect tweens back to the remembered scale.
 */
using UnityEngine;

public class ModelSizeEffect : BaseGameEffect {
    public static ModelSizeEffect Affect(float effectTime, BaseCharInfo target, float sizeValue) {
        if (!target.alive) return null;

        ModelSizeEffect result = target.GetComponent<ModelSizeEffect>();
        if (result) {
            // Reapplying keeps the old sizeValue; only the timer is restarted.
            result.ResetTime();
        }
        else {
            result = target.gameObject.AddComponent<ModelSizeEffect>();
            result.Init(target.reactor.gameEffectManager);
            result.StartAffect(effectTime, target, sizeValue);
        }

        return result;
    }

    private GameObject m_handleGO;

    private float m_sizeValue = 1.0f;

    private Vector3 m_originalScale = Vector3.one;

    public float sizeValue { get { return m_sizeValue; } }

    public override void Init(GameEffectManager gameEffectManager) {
        base.Init(gameEffectManager);
        types.Add(GameEffectType.SIZE);
    }

    public void StartAffect(float effectTime, BaseCharInfo target, float sizeValue) {
        m_startTime = Time.time;
        m_effectTime = effectTime;
        m_sizeValue = sizeValue;

        // The original scale is captured only once, so a later StartAffect scales from it rather
        // than compounding. For example, 2 followed by 1.5 gives 1.5 times the original, not 3
        // times.
        if (m_handleGO == null) {
            m_handleGO = target.actorCtrler.aniStateController.aniHandler.aniHandle.gameObject;
            m_originalScale = m_handleGO.transform.localScale;
        }

        // For example, an original scale of (1,1,1) with a sizeValue of 1.5 tweens to
        // (1.5,1.5,1.5).
        Vector3 scale = new Vector3(m_originalScale.x * m_sizeValue, m_originalScale.y * m_sizeValue, m_originalScale.z * m_sizeValue);
        float time = 0.3f;

        // 실제 모델 크기 조정.
        iTween.ScaleTo(m_handleGO, iTween.Hash("scale",  scale, "time", time, "easeType",  iTween.EaseType.linear));
    }

    public override void ReleaseEffect() {
        float time = 0.3f;
        
        // 원래 모델 크기로 조정.
        iTween.ScaleTo(m_handleGO, iTween.Hash("scale", m_originalScale, "time", time, "easeType", iTween.EaseType.linear));

        base.ReleaseEffect();
    }
}
