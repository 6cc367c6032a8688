/*
 * Derives a character's combat stats from its level and job, and scales attack and defence by buff
 * rates held in a BuffAddedParam. Init must run first. It caches the owner and its passive skill
 * manager, then fills current HP and MP to their maxima; ResetParam refills them later. Each base
 * formula is virtual, so a subclass can replace one while the buffed and min/max properties keep
 * building on it.
 */
using UnityEngine;

[System.Serializable]
public class BaseActorParameter
{
	protected BaseCharInfo				m_ownChar = null;
	protected PassiveSkillManager		m_passiveSkilManager = null;
	
	// 운영 수치
	[SerializeField] float				m_curHP;
	[SerializeField] float				m_curMP;

	// 패시브 스킬로 추가되는 변수들
	protected BuffAddedParam			m_buffAddedParam = new BuffAddedParam();

public virtual void		Init( BaseCharInfo ownChar )
{
	m_ownChar = ownChar;
	// ownChar and its reactor must be non-null. InitParam comes after this because maxHP and maxMP
	// read Level and Job through m_ownChar.
	m_passiveSkilManager = m_ownChar.reactor.passiveSkilManager;

	InitParam();
}

protected virtual void	InitParam()
{
	curHP = maxHP;
	curMP = maxMP;
}

public virtual void		ResetParam()
{
	curHP = maxHP;
	curMP = maxMP;
}

// 파라메터
protected virtual PC_JOB	Job					{ get { return m_ownChar.Job; } }
protected virtual int		Level				{ get { return m_ownChar.Level; } }

////////////////////////운영 수치 AP
public virtual float		AP					{ get { 
													// Level*Level is integer math before the float
													// division. At Level 15 this gives 15 + 15 + 8 = 38,
													// times the job's attack factor.
													return (Level * Level / 15.0f + Level + 8.0f) * JobConstant.AttackPoint(Job); } }
public float				AttackPoint			{ get { return AP * m_buffAddedParam.m_attackPointRate; } }
/// <summary>
/// The damage range is ±8% around the buffed value, so an AttackPoint of 100 spans 92 to 108.
/// </summary>
public virtual float		AttackPointMin		{ get { return AttackPoint * 0.92f; } }
public virtual float		AttackPointMax		{ get { return AttackPoint * 1.08f; } }
////////////////////////운영 수치 DP
public virtual float		DP					{ get { 
													return (Level * Level / 27.0f + Level + 4.0f) * JobConstant.DefencePoint(Job); } }	 
public float				DefencePoint		{ get { return DP * m_buffAddedParam.m_defencePointRate; } }
////////////////////////운영 수치 HP
public virtual float		HP					{ get { 
													return (Level * Level / 21.0f + Level + 6.0f) * JobConstant.HP(Job); } }
public virtual float		HP_Base				{ get { return HP; } }
public virtual float		maxHP_Base			{ get { return maxHP; } }
/// <summary>
/// With a job HP factor of 1 at Level 21, HP is 441/21 + 21 + 6 = 48, and maxHP is 48*7 + 54 = 390.
/// </summary>
public virtual float		maxHP				{ get { return HP_Base * 7.0f + 54.0f; } }

public virtual float		curHP				{ get { return m_curHP; } set { m_curHP = value; } }
////////////////////////운영 수치 MP
public virtual float		MP					{ get { 
													return (Level / 33.0f + Level + 4.0f) * JobConstant.MP(Job); } }
public virtual float		MP_Base				{ get { return MP; } }
public virtual float		maxMP_Base			{ get { return maxMP; } }
/// <summary>
/// The MP cap is three times MP, which grows linearly with Level.
/// </summary>
public virtual float		maxMP				{ get { return MP_Base * 3.0f; } }

public virtual float		curMP				{ get { return m_curMP; } set { m_curMP = value; } }
////////////////////////운영 수치 공격 속도
public virtual float		attackSpeed			{ get { 
													return JobConstant.AttackSpeed(Job); } }
////////////////////////운영 수치 공격 거리
public virtual float		attackRange			{ get { 
													return JobConstant.AttackDistance(Job); } }
////////////////////////운영 수치 버프(char AP, DEF 연산)
public	float				GetBuffParamAttackRate()											{ return m_buffAddedParam.m_attackPointRate; }
/// <summary>
/// The rate is a multiplier applied in AttackPoint, so 1.2 gives 120% of AP.
/// </summary>
public	void				SetBuffParamAttackRate( float rate )								{ m_buffAddedParam.m_attackPointRate = rate; }

public	float				GetBuffParamDefenceRate()											{ return m_buffAddedParam.m_defencePointRate; }
public	void				SetBuffParamDefenceRate( float rate )								{ m_buffAddedParam.m_defencePointRate = rate; }
}
