/*
 * Applies a timed attack-rate or defence-rate buff to a character as a component on the
 * character's game object, with one component reused per buff type. The static Affect methods find
 * or add that component. StartAffect saves the character's current rate, writes the buff value and
 * spawns the size or defence visual. ResetEffect rewrites the value and restarts the timer when
 * the buff is applied again. ReleaseEffect, run when the effect manager removes the component,
 * writes the saved rate back; the second Affect overload also shows an arena buff icon with show,
 * alert and injury times.
 */
using UnityEngine;

public class BaseBuffEffect : BaseGameEffect
{
	protected BaseCharInfo m_ownerChar;
	[SerializeField]
	private BUFF_Type m_bufType = BUFF_Type.Max;
	private float m_bufValue;
	private ModelSizeEffect m_sizeEffect;
	private float m_sizeValue;
	private float m_oldValue = 1.0f;
	private DefenseBufEffect m_defenseBufEffect;

	public BUFF_Type bufType {
		get {
			return m_bufType;
		}
	}

	public float bufValue {
		get {
			return m_bufValue;
		}
	}

	public ModelSizeEffect sizeEffect {
		get {
			return m_sizeEffect;
		}
	}

	public static BaseBuffEffect Affect(float effectTime, BaseCharInfo target, BUFF_Type type, float bufValue, float sizeValue)
	{
		// 살아 있는지만 체크하고, 이미 제거가 요청된 게 아닌지는 따로 체크하지 않습니다.
		if( !target.alive )
			return null;

		// 살아 있다면 몸에 추가된 버프 이펙트
		BaseBuffEffect bufEffect = null;
		// When several components share the same type, the last one returned by GetComponents is
		// the one used.
		foreach( BaseBuffEffect b in target.GetComponents<BaseBuffEffect>() )
		{
			if( b.bufType == type )
				bufEffect = b;
		}

		if( bufEffect )
		{
			// For an existing buff the effectTime argument is not applied; ResetTime restarts the
			// duration stored by the first StartAffect.
			bufEffect.ResetEffect(bufValue, sizeValue);
		}
		else
		{
			// Init registers the effect and copies the default m_effectTime into the remaining
			// time before StartAffect sets the real duration. isLifeEnd recomputes the remaining
			// time from m_effectTime, so the new duration takes hold on the next update.
			bufEffect = target.gameObject.AddComponent<BaseBuffEffect>();

			bufEffect.Init(target.reactor.gameEffectManager);
			bufEffect.StartAffect(effectTime, target, type, bufValue, sizeValue);
		}
		
		return bufEffect;
	}

	public static void Affect(float effectTime, float alertTime, float injuryTime, BaseCharInfo target, BUFF_Type type, float bufValue, float sizeValue)
	{
		// 살아 있는지만 체크하고, 이미 제거가 요청된 게 아닌지는 따로 체크하지 않습니다.
		if( !target.alive )
			return ;

		// 살아 있다면 몸에 추가된 버프 이펙트
		BaseBuffEffect bufEffect = null;
		foreach( BaseBuffEffect b in target.GetComponents<BaseBuffEffect>() )
		{
			if( b.bufType == type )
				bufEffect = b;
		}

		if( bufEffect )
		{
			// In this overload an existing buff only restarts its timer; the bufValue and
			// sizeValue arguments are not applied to it.
			bufEffect.ResetTime();
		}
		else
		{
			bufEffect = target.gameObject.AddComponent<BaseBuffEffect>();

			bufEffect.Init(target.reactor.gameEffectManager);
			bufEffect.StartAffect(effectTime, target, type, bufValue, sizeValue);
		}

		BuffIconInfo buff = new BuffIconInfo();

		buff.showTime = effectTime;
		buff.alertTime = alertTime;
		buff.injuryTime = injuryTime;

		// 버프와 관련한 경고 이펙트 및 버프 이펙트를 출력하도록 한다.
		ArenaInfoPanelController info = ((Arena_Rule)SystemManager.Instance.missionSceneMain.m_RuleMgr.rule).arenaInfo;
		buff.ID = (int)type;
		// The icon path is indexed by the buff type's integer value, so Buff_IconTexture.path
		// needs an entry at every index used.
		buff.path = Buff_IconTexture.path[(int)type];
		// 패키지 모드일 경우 아이콘의 확장자는 필수적이다.
		if( SystemManager.Instance.bundleLoadSystem.packageMode )
			FileSystemUtil.AttachPNGExtension(ref buff.path);
		info.ShowBuffIcon(buff);
	}

	public override void Init(GameEffectManager gameEffectManager)
	{
		base.Init(gameEffectManager);
		
		types.Add(GameEffectType.BUFF);
	}

	public void StartAffect(float effectTime, BaseCharInfo target, BUFF_Type type, float bufValue, float sizeValue)
	{
		m_effectTime = effectTime;
		m_ownerChar = target;
		m_bufType = type;
		m_bufValue = bufValue;
		m_sizeValue = sizeValue;

		switch (m_bufType)
		{
		case BUFF_Type.AP_UP:
			// The old rate is saved before it is overwritten so that ReleaseEffect can restore it.
			// Types other than AP_UP and DP_UP change no parameter, and m_oldValue keeps its value
			// of 1.0.
			m_oldValue = m_ownerChar.parameter.GetBuffParamAttackRate();
			m_ownerChar.parameter.SetBuffParamAttackRate(m_bufValue);
			m_sizeEffect = ModelSizeEffect.Affect(effectTime, target, sizeValue);
			break;
		
		case BUFF_Type.DP_UP:

			m_oldValue = m_ownerChar.parameter.GetBuffParamDefenceRate();
			m_ownerChar.parameter.SetBuffParamDefenceRate(m_bufValue);

			
			GameObject p = EffectManager.GenerateDefenseBuf(m_ownerChar.Job);

			
			if( p )
			{
				p.transform.position = m_ownerChar.transform.position;
				// The position is set before parenting, so the visual starts at the character's
				// origin and then moves with the character.
				p.transform.parent = m_ownerChar.transform;

				m_defenseBufEffect = p.GetComponent<DefenseBufEffect>();
			}
			break;
		}
	}
	
	public override void ReleaseEffect()
	{
		switch (m_bufType)
		{
		case BUFF_Type.AP_UP:
			// The size effect is removed through the manager so that its own release logic runs.
			if( m_sizeEffect )
				m_gameEffectManager.RemoveEffect(m_sizeEffect);

			m_ownerChar.parameter.SetBuffParamAttackRate(m_oldValue);
			break;
		
		case BUFF_Type.DP_UP:
			m_ownerChar.parameter.SetBuffParamDefenceRate(m_oldValue);
			if( m_defenseBufEffect )
				m_defenseBufEffect.DoEnd();
			break;
		}
		
		base.ReleaseEffect();
	}
	
	public void ResetEffect(float bufValue, float sizeValue)
	{
		m_bufValue = bufValue;
		
		switch (m_bufType)
		{
		case BUFF_Type.AP_UP:
			
			// The rate saved by StartAffect is kept, so release restores the rate before the
			// first buff.
			m_ownerChar.parameter.SetBuffParamAttackRate(m_bufValue);
			break;
		
		case BUFF_Type.DP_UP:
			
			m_ownerChar.parameter.SetBuffParamDefenceRate(m_bufValue);
			break;
		}
		
		// 사이즈 효과가 바뀌었을 경우 발동.
		if( m_sizeValue != sizeValue && m_sizeEffect )
		{
			// The size effect restarts with the stored full duration, not the time left on this
			// buff.
			m_sizeEffect.StartAffect(m_effectTime, m_ownerChar, sizeValue);
		}

		// The timer restarts with the m_effectTime stored by StartAffect.
		ResetTime();
	}
}
