/*
 * Brief colour tint on a character that has been hit. Affect adds the component or restarts the
 * existing one. Init tints the model's materials through ColorEffect and sets a 0.08-second
 * duration, and release restores the saved colours. No flash is added while the target carries an
 * IceSlowDown or FireBurningDOT component.
 */
using UnityEngine;

public class DamagedFlash : BaseGameEffect
{
	BaseCharInfo m_target = null;
	Color m_color = Color.white;
	ColorEffect m_colorFx = new ColorEffect();
	string m_colorPropName = "_TintColor";

	public Color color {
		set {
			m_color = value;
		}
	}

	public BaseCharInfo target {
		set {
			m_target = value;
		}
	}

	public override void Init (GameEffectManager gameEffectManager)
	{
		base.Init (gameEffectManager);

		types.Add(GameEffectType.COLOR);

		Animation anim = m_target.actorCtrler.aniStateController.aniHandler.aniHandle;
		if( anim )
			m_colorFx.Initialize(anim.transform, m_colorPropName, m_color);

		// This goes through the property so the remaining time is updated as well; base.Init had
		// already used the 3-second default.
		effectTime = 0.08f;
	}

	public override void ReleaseEffect ()
	{
		m_colorFx.ReleaseColor(m_colorPropName);

		base.ReleaseEffect ();
	}

	public static void Affect(BaseCharInfo target)
	{
		IceSlowDown iceSlowDown = target.GetComponent<IceSlowDown>();
		if( iceSlowDown )
			return ;

		FireBurningDOT fireDOT = target.GetComponent<FireBurningDOT>();
		if( fireDOT )
			return ;

		DamagedFlash colorEff = target.GetComponent<DamagedFlash>();
		if( colorEff )
		{
			colorEff.ResetTime();
		} else
		{
			colorEff = target.gameObject.AddComponent<DamagedFlash>();
			// The target must be set before Init, because Init reads the target's animation.
			colorEff.target = target;
			colorEff.Init(target.reactor.gameEffectManager);
		}
	}
}
