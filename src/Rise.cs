/*
 * Plays a get-up animation on a living character and suspends its control for that animation's
 * length. Affect adds the effect only when the target is alive and has none yet. Init picks GETUP,
 * or IDLE_A and then IDLE_B when GETUP is missing, and takes the effect time from that animation's
 * length. It then disables player control or the NPC's FSM and registers as an ANIMATION effect.
 * ReleaseEffect returns to IDLE_A and re-enables the NPC FSM.
 */
using UnityEngine;

public class Rise : BaseGameEffect {

    private BaseCharInfo m_charInfo;

    public static void Affect(BaseCharInfo target) {
        if (target.alive) {
            Rise existRise = target.GetComponent<Rise>();
            if (!existRise) {
                existRise = target.gameObject.AddComponent<Rise>();
                existRise.Init(target);
            }
        }
    }

    public void Init(BaseCharInfo charInfo) {
        m_charInfo = charInfo;

        if (!charInfo.alive) return;

        // If the animation controller reports death, nothing is played, but the effect time is
        // still GETUP's length.
        CHAR_ANI_INDEX aniIndex = CHAR_ANI_INDEX.GETUP;
        AnimationStateController animCtrl = m_charInfo.actorCtrler.aniStateController;
        if (!animCtrl.IsDead()) {
            if (animCtrl.ExistAniID(CHAR_ANI_INDEX.GETUP)) {
                animCtrl.RunAni(CHAR_ANI_INDEX.GETUP); 
            } else {
                if (animCtrl.ExistAniID(CHAR_ANI_INDEX.IDLE_A)) {
                    aniIndex = CHAR_ANI_INDEX.IDLE_A;
                } else {
                    aniIndex = CHAR_ANI_INDEX.IDLE_B;
                }

                // The fallback sets the idle animation chain instead of running a get-up
                // animation.
                animCtrl.SetCurrentAniChaine(aniIndex);
                DebugUtil.Warning(m_charInfo.name + " don't have Rise ani");
            }
        }

        m_effectTime = animCtrl.GetAniLength(aniIndex);
        
        //controlDisable
        if (m_charInfo == SystemManager.Instance.userInfo.user) {
            // The player's control is disabled for the effect time. ReleaseEffect does not
            // re-enable it and only restores the NPC FSM.
            SystemManager.Instance.DoPcControlDisable(m_effectTime);
        } 
        else {
            m_charInfo.fsmAgent.enabled = false;
        }
        
        base.Init(charInfo.reactor.gameEffectManager);
        types.Add(GameEffectType.ANIMATION);
    }

    public override void ReleaseEffect() {
        AnimationStateController animCtrl = m_charInfo.actorCtrler.aniStateController;
        if (!animCtrl.IsDead() && animCtrl.ExistAniID(CHAR_ANI_INDEX.IDLE_A)) {
            animCtrl.RunAni(CHAR_ANI_INDEX.IDLE_A);
        }

        if (m_charInfo != SystemManager.Instance.userInfo.user) {
            m_charInfo.fsmAgent.enabled = true;
        }
        
        base.ReleaseEffect();
    }
}
