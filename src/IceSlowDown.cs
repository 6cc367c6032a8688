/*
 * A SlowDown that also tints the target's model. Affect releases and removes any DamagedFlash. It
 * then either restarts the timer of an existing IceSlowDown, or adds a new one, sets its duration,
 * rate, colour and target, and initialises it so the slowdown and tint take effect at once.
 * ReleaseEffect undoes the tint after the base class restores the speed.
 */
using UnityEngine;

public class IceSlowDown : SlowDown {
    private BaseCharInfo m_target;
    private Color m_color = Color.white;

    private ColorEffect m_colorFx = new ColorEffect();
    private string m_colorPropName = "_TintColor";

    public Color color {
        set { m_color = value; }
    }

    public BaseCharInfo target {
        set { m_target = value; }
    }

    public override void Init(GameEffectManager gameEffectManager) {
        base.Init(gameEffectManager);
        types.Add(GameEffectType.COLOR);

        // m_target must be set before Init runs. When there is no animation handle, the tint is
        // skipped but the slowdown still applies.
        Animation aniHandle = m_target.actorCtrler.aniStateController.aniHandler.aniHandle;
        if (aniHandle) {
            m_colorFx.Initialize(aniHandle.transform, m_colorPropName, m_color);
        }
    }

    public override void ReleaseEffect() {
        base.ReleaseEffect();

        m_colorFx.ReleaseColor(m_colorPropName);
    }

    public static void Affect(BaseCharInfo target, float affectTime, float slowDownRate, Color newColor) {
        DamagedFlash df = target.GetComponent<DamagedFlash>();
        if (df) {
            df.ReleaseEffect();
            Destroy(df);
        }

        IceSlowDown existIceSlowDown = target.GetComponent<IceSlowDown>();
        if (existIceSlowDown) {
            // Only the timer restarts; the new rate and colour are not applied to an existing
            // slowdown.
            existIceSlowDown.ResetTime();
        } 
        else {
            IceSlowDown iceSD = target.gameObject.AddComponent<IceSlowDown>();
            iceSD.effectTime = affectTime;
            iceSD.slowdownRate = slowDownRate;
            iceSD.color = newColor;
            iceSD.target = target;
            iceSD.Init(target.reactor.gameEffectManager);
        }
    }
}
