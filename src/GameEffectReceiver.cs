/*
 * Routes each status effect to the static Affect method of its effect class. Most methods pass the
 * target's character info, while knockback receives the combat agent itself. Every method is
 * virtual, so a subclass can drop or change individual effects, as NoEffectReceiver does for all
 * of them. The two ApplyKnockback overloads take either a damage amount or an explicit force and
 * duration.
 */
using UnityEngine;

public class GameEffectReceiver {
    public virtual void ApplyIceSlowDown(BaseCombatAgent target, float affectTime, float slowDownRate, Color newColor) {
        IceSlowDown.Affect(target.m_CharInfo, affectTime, slowDownRate, newColor);
    }

    public virtual void ApplyFireBurningDOT(BaseSkill ownSkill, BaseCombatAgent target, float affectTime, float interval,
                                            Color newColor, string burningEffectPath, int DOT_Percent) {

        FireBurningDOT.Affect(ownSkill, target.m_CharInfo, affectTime, interval, newColor, burningEffectPath, DOT_Percent);
    }

    public virtual void ApplyStun(BaseCombatAgent target, float stunTime) {
        Stun.Affect(target.m_CharInfo, stunTime);
    }

    public virtual void ApplyKnockback(BaseCombatAgent target, int damage, bool ownerDirectionMode, BaseCharInfo attacker) {
        knockback.Affect(target, damage, ownerDirectionMode, attacker);
    }

    public virtual void ApplyKnockback(BaseCombatAgent target, float forceValue, float forceTime, bool ownerDirectionMode, BaseCharInfo attacker) {
        knockback.Affect(target, forceValue, forceTime, ownerDirectionMode, attacker);
    }

    public virtual void ApplyRise(BaseCombatAgent target) {
        Rise.Affect(target.m_CharInfo);
    }

    public virtual void ApplyImmune(BaseCombatAgent target) {
        DamageImmuneEffect.Affect(target.m_CharInfo);
    }
}
