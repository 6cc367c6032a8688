/*
 * Stuns a living character. Affect restarts the timer of an existing stun, or adds and initialises
 * a new one. Init places a stun marker above the character's centre bone and plays GROGGY or an
 * idle fallback. It then disables player control, or sends the NPC's FSM a groggy message and
 * disables it, stops path movement and registers as a STATUS effect. ReleaseEffect removes the
 * marker, returns to IDLE_A and restores control. UpdateEffect is overridden to do nothing.
 */
using UnityEngine;

public class Stun : BaseGameEffect {
    private BaseCharInfo m_charInfo;
    private Transform m_centerboneTrans;
    private float m_heightOffset;
    private GameObject m_stunInstance;

    public static void Affect(BaseCharInfo target, float stunTime) {
        if (target.alive) {
            Stun existStun = target.GetComponent<Stun>();
            if (existStun) {
                existStun.ResetTime();
            }
            else {
                existStun = target.gameObject.AddComponent<Stun>();
                existStun.Init(target, stunTime);
            }
        }
    }

    public void Init(BaseCharInfo charInfo, float effecteTime) {
        m_charInfo = charInfo;
        m_effectTime = effecteTime;

        Animation aniHandle = m_charInfo.actorCtrler.aniStateController.aniHandler.aniHandle;
        if (aniHandle) {
            // The centre bone is found by name. The character root is used instead when the bone
            // is missing or sits at the world origin.
            m_centerboneTrans = aniHandle.transform.Find(Find_char_bone_names.Bone_String[(int)Center_bone.bip001]);
            if (m_centerboneTrans == null || m_centerboneTrans.position == Vector3.zero)
                m_centerboneTrans = m_charInfo.transform;

            // The marker is raised by the collider height; for example, a bone at y 1 with a
            // height of 2 puts it at y 3. Without an animation handle the offset stays 0, and the
            // marker sits at the root.
            m_heightOffset = m_charInfo.actorCollider.height;
        } 
        else {
            m_centerboneTrans = m_charInfo.transform;
        }

        Vector3 pos = m_centerboneTrans.position;
        pos.y += m_heightOffset;

        m_stunInstance = EffectManager.GenerateStun(pos);
        // Parented to the character so the marker follows it.
        m_stunInstance.transform.parent = m_charInfo.transform;

        CHAR_ANI_INDEX aniIndex = CHAR_ANI_INDEX.GROGGY;
        AnimationStateController animCtrl = m_charInfo.actorCtrler.aniStateController;
        if (!animCtrl.IsDead()) {
            if (!animCtrl.ExistAniID(aniIndex)) {
                if (animCtrl.ExistAniID(CHAR_ANI_INDEX.IDLE_A)) {
                    aniIndex = CHAR_ANI_INDEX.IDLE_A;
                    DebugUtil.Warning(m_charInfo.name + " don't have Stun ani");
                } else {
                    aniIndex = CHAR_ANI_INDEX.IDLE_B;
                    DebugUtil.Warning(m_charInfo.name + " don't have Stun ani");
                }
            }

            animCtrl.SetCurrentAniChaine(aniIndex);
        }

        if (m_charInfo == SystemManager.Instance.userInfo.user) {
            SystemManager.Instance.DoPcControlDisable(m_effectTime);
        }
        else {
            if (m_charInfo.fsmAgent) {
                BaseGameMsg newMsg = new BaseGameMsg(GameMsgType.MSG_GROGGY);
                newMsg.m_target = null;
                // The message is pushed to the current state before the FSM is disabled, so that
                // state receives MSG_GROGGY.
                m_charInfo.fsmAgent.GetCurState().Push(newMsg);
                m_charInfo.fsmAgent.enabled = false;
            }
        }

        // Stops any current path so the character does not keep moving while stunned.
        charInfo.pathAgent.StopPath();
        
        base.Init(charInfo.reactor.gameEffectManager);
        types.Add(GameEffectType.STATUS);
    }

    public override void ReleaseEffect() {
        DestroyObject(m_stunInstance);
        m_stunInstance = null;

        AnimationStateController animCtrl = m_charInfo.actorCtrler.aniStateController;
        if (!animCtrl.IsDead() && animCtrl.ExistAniID(CHAR_ANI_INDEX.IDLE_A)) {
            animCtrl.RunAni(CHAR_ANI_INDEX.IDLE_A);
        }

        if (m_charInfo != SystemManager.Instance.userInfo.user) {
            if (m_charInfo.fsmAgent)
                m_charInfo.fsmAgent.enabled = true;
        }
        else {
            // Unlike Rise, the player gets control back when the stun is released.
            SystemManager.Instance.DoPcControlEnable();
        }

        base.ReleaseEffect();
    }

    protected override void UpdateEffect() {
    }
}
