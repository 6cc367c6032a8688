/*
 * Starts damaging as soon as it connects, and destroys its GameObject when the effect stops.
 */
using UnityEngine;

public class DobermanPoisonArea : DamageArea {
    protected override void Connect() {
        base.Connect();

        AffectStart();
    }

    public override void AffectStop() {
        base.AffectStop();

        DestroyObject(gameObject);
    }
}
