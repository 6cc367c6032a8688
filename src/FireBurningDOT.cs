/*
 * Burning damage over time that also tints the target's model. Affect is the entry point. It
 * releases and removes any DamagedFlash first. It then either restarts the timer of an existing
 * burn, or adds a new component, configures it and starts it against the target's combat agent.
 * Init tags the effect as COLOR, and ReleaseEffect restores the tint after the base release.
 */
using UnityEngine;

public class FireBurningDOT : BurningDOT {
    private Color m_color = Color.white;

    private ColorEffect m_colorFx = new ColorEffect();
    private string m_colorPropName = "_TintColor";

    public Color color {
        set { m_color = value; }
    }

    public override void Init(GameEffectManager gameEffectManager) {
        base.Init(gameEffectManager);
        types.Add(GameEffectType.COLOR);

        // The tint goes on the first child Animation's transform, so Init requires the target to
        // have one.
        Animation aniHandle = GetComponentInChildren<Animation>();
        m_colorFx.Initialize(aniHandle.transform, m_colorPropName, m_color);
    }

    public override void ReleaseEffect() {
        base.ReleaseEffect();

        m_colorFx.ReleaseColor(m_colorPropName);
    }

    public static void Affect(BaseSkill ownSkill, BaseCharInfo target, float affectTime,
                              float interval, Color newColor, string burningEffectPath, int DOT_Percent) {

        DamagedFlash df = target.GetComponent<DamagedFlash>();
        if (df) {
            df.ReleaseEffect();
            Destroy(df);
        }

        FireBurningDOT existBurningDOT = target.GetComponent<FireBurningDOT>();
        if (existBurningDOT) {
            // An existing burn only has its timer restarted; the new interval, colour, effect path
            // and percent are ignored.
            existBurningDOT.ResetTime();
        } 
        else {
            FireBurningDOT burningDot = target.gameObject.AddComponent<FireBurningDOT>();
            burningDot.effectTime = affectTime;
            burningDot.interval = interval;
            burningDot.color = newColor;
            burningDot.burningEffectPath = burningEffectPath;
            burningDot.DOT_Percent = DOT_Percent;
            // Init must run before StartAffect so the tint and manager registration are in place
            // when burning begins.
            burningDot.Init(target.reactor.gameEffectManager);
            burningDot.StartAffect(ownSkill, target.m_combatAgent);
        }
    }
}
