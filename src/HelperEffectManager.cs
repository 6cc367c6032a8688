/*
 * Keeps one on/off flag per helper effect type. The flags are stored in a bool array indexed by
 * the enum value.
 */
using UnityEngine;

public enum Helper_Effect_Type : int
{
	coin_magnet = 0,
	
	/// <summary>
	/// Sizes the flag array. It must stay last and equal the number of real types.
	/// </summary>
	Count = 1
}

public class HelperEffectManager
{
	private bool[]		m_helperArray = new bool[(int)Helper_Effect_Type.Count];
	
	// Use this for initialization
	public HelperEffectManager ()
	{
		for (int i = 0; i < (int)Helper_Effect_Type.Count; ++i)
		{
			m_helperArray[i] = false;
		}		
	}
	
	public void AddHelper(Helper_Effect_Type type)
	{
		// An out-of-range type is logged, but the method still goes on to index the array.
		if (type < Helper_Effect_Type.coin_magnet || type >= Helper_Effect_Type.Count)
		{
			DebugUtil.LogDebugBreak("AddHelper error", false);
		}
		
		m_helperArray[(int)type] = true;
	}
	
	public void RemoveHelper(Helper_Effect_Type type)
	{
		if (type < Helper_Effect_Type.coin_magnet || type >= Helper_Effect_Type.Count)
		{
			DebugUtil.LogDebugBreak("RemoveHelper error", false);
		}

		m_helperArray[(int)type] = false;
	}
	
	public bool haveHelper(Helper_Effect_Type type)
	{
		if (type < Helper_Effect_Type.coin_magnet || type >= Helper_Effect_Type.Count)
		{
			DebugUtil.LogDebugBreak("haveHelper error", false);
		}
		
		return m_helperArray[(int)type];
	}
}
