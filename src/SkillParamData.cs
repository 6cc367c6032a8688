/*
 * Holds a skill's per-level numbers and offers two readings of the same entry. For example, a
 * stored 120 in SkillParam_Percent100Based reads as 20 for display and 1.2 for calculation. A
 * stored 15 in SkillParam_Percent reads as 15 and 0.15, and SkillParam_Value returns the raw value
 * both ways.
 */
using System.Collections.Generic;

public abstract class ISkillParamData
{
	protected List<float> m_paramList;

	public ISkillParamData()
	{
		m_paramList = new List<float>();
	}
	
	public void AddValue(float f)
	{
		m_paramList.Add(f);
	}
	
	/// <summary>
	/// level is used directly as a zero-based list index. A level past the stored values throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public abstract float GetDescValue(int level);
	public abstract float GetCalcValue(int level);
}

public class SkillParam_Percent100Based : ISkillParamData
{
	public SkillParam_Percent100Based()
	{
	}
	
	public override float GetDescValue(int level)
	{
		return m_paramList[level] - 100.0f;
	}
	public override float GetCalcValue(int level)
	{
		return m_paramList[level] * 0.01f;
	}
}

public class SkillParam_Percent : ISkillParamData
{
	public SkillParam_Percent()
	{
	}
	
	public override float GetDescValue(int level)
	{
		return m_paramList[level];
	}
	public override float GetCalcValue(int level)
	{
		return m_paramList[level] * 0.01f;
	}
}

public class SkillParam_Value : ISkillParamData
{
	public SkillParam_Value()
	{
	}
	
	public override float GetDescValue(int level)
	{
		return m_paramList[level];
	}
	public override float GetCalcValue(int level)
	{
		return m_paramList[level];
	}
}
