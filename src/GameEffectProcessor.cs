/*
 * Base class for effect processors. The constructor copies the owner character's attack range and
 * critical values into fields, so the calculations use the values from construction time.
 * GetDamagePoint gives the point where a hit effect is shown.
 */
using UnityEngine;

public class GameEffectProcessor
{
	protected BaseCharInfo m_baseCharInfo;
	
	protected float m_attackPointMin;
	protected float m_attackPointMax;
	protected float m_criticalChanceRate;
	protected float m_criticalDamageDiameter;

	public GameEffectProcessor(BaseCharInfo baseCharInfo)
	{
		m_baseCharInfo = baseCharInfo;
		
		m_attackPointMin = baseCharInfo.parameter.AttackPointMin;
		m_attackPointMax = baseCharInfo.parameter.AttackPointMax;
		m_criticalChanceRate = baseCharInfo.m_combatAgent.GetCriticalChanceRate();
		m_criticalDamageDiameter = baseCharInfo.m_combatAgent.GetCriticalDamageDiameter();
	}
	
	public Vector3 GetDamagePoint(Vector3 srcPoint, Vector3 targetPoint)
	{
		// Midpoint example: a source at (0,0,0) and a target at (2,0,4) give (1,0,2); y is then
		// set to the source's y plus 1, which makes (1,1,2).
		Vector3 point = srcPoint - (srcPoint - targetPoint) / 2;
		point.y = srcPoint.y + 1.0f;
		return point;
	}
}
