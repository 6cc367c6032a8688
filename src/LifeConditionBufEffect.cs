/*
 * Buff effect keyed by BUFF_Type. Affect returns null for a dead target. Otherwise it reuses the
 * component that already holds the same buff type by resetting its values, or adds and starts a
 * new one, and returns it. Each game-effect update removes the effect through the manager once its
 * owner has died, and updates it otherwise.
 */
using UnityEngine;

public class LifeConditionBufEffect : BaseBuffEffect {
    public static LifeConditionBufEffect Affect(float effectTime, BaseCharInfo target, BUFF_Type type,
                                                float bufValue, float sizeValue) {
        if (!target.alive) return null;

        LifeConditionBufEffect result = null;
        // A character can carry several of these components, one per buff type, so the search
        // compares bufType instead of taking the first component.
        foreach (LifeConditionBufEffect existing in target.GetComponents<LifeConditionBufEffect>()) {
            if (existing.bufType == type) { result = existing; break; }
        }
        if (result) {
            result.ResetEffect(bufValue, sizeValue);
        }
        else {
            result = target.gameObject.AddComponent<LifeConditionBufEffect>();
            result.Init(target.reactor.gameEffectManager);
            result.StartAffect(effectTime, target, type, bufValue, sizeValue);
        }

        return result;
    }

    public override void UpdateGameEffect() {
        if (!m_ownerChar.alive)
            m_gameEffectManager.RemoveEffect(this);
        else
            UpdateEffect();
    }
}
