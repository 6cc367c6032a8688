/*
 * A GameEffectReceiver whose overrides all do nothing. A character using it ignores every
 * slowdown, burn, stun, knockback, rise and immunity sent through the receiver.
 */
using UnityEngine;

public class NoEffectReceiver : GameEffectReceiver {

    public override void ApplyIceSlowDown(BaseCombatAgent target, float affectTime, float slowDownRate, Color newColor) {
    }

    public override void ApplyFireBurningDOT(BaseSkill ownSkill, BaseCombatAgent target, float affectTime, float interval, Color newColor, string burningEffectPath, int DOT_Percent) {
    }

    public override void ApplyStun(BaseCombatAgent target, float stunTime) {
    }

    public override void ApplyKnockback(BaseCombatAgent target, int damage, bool ownerDirectionMode, BaseCharInfo attacker) {
    }

    public override void ApplyKnockback(BaseCombatAgent target, float forceValue, float forceTime, bool ownerDirectionMode, BaseCharInfo attacker) {
    }

    public override void ApplyRise(BaseCombatAgent target) {
    }

    public override void ApplyImmune(BaseCombatAgent target) {
    }
}
