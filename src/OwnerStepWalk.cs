/*
 * Makes a character step forward for the length of one animation. Affect adds the component only
 * if none exists yet. Init schedules its destruction after that animation's length, and each
 * Update moves the character along its facing until then.
 */
using UnityEngine;

public class OwnerStepWalk : MonoBehaviour {
    private StepWalkedActorController m_actorCtrler;

    public static void Affect(BaseCharInfo walker, CHAR_ANI_INDEX aniID, float moveSpeed) {
        OwnerStepWalk stepControl = walker.GetComponent<OwnerStepWalk>();
        // A second call made while a step is running does nothing.
        if (stepControl == null) {
            stepControl = walker.gameObject.AddComponent<OwnerStepWalk>();
            stepControl.Init(walker, aniID, moveSpeed);
        }
    }

    public void Init(BaseCharInfo charInfo, CHAR_ANI_INDEX aniID, float moveSpeed) {
        // The cast requires the character's actor controller to be a StepWalkedActorController.
        m_actorCtrler = (StepWalkedActorController)charInfo.actorCtrler;       

        float length = m_actorCtrler.aniStateController.GetAniLength(aniID);
        Destroy(this, length);
    }

	void Update () {
        m_actorCtrler.CharStepMove(transform.forward.normalized, true);
    }
}
