/*
 * A wing item that turns an enchant effect object on and off and builds the prefab path prefix for
 * each player job.
 */
using UnityEngine;
using System;

public class Wing : ItemBase {
	[SerializeField] GameObject m_enchantEffectGO;
	
	public bool enableEnchant
	{
		set
		{
			m_enchantEffectGO.SetActive(value);
		}
		get
		{
			// activeInHierarchy is false while a parent is inactive, even after true was set.
			return m_enchantEffectGO.activeInHierarchy;
		}
	}
	
	public static string GetWingPath(PC_JOB job)
	{
		string ret = "Data/Common/Prefabs/Char/Item/Wing/PC/";
		switch(job)
		{
			// Appends "<enum name>/<enum name>_", such as "CAT/CAT_"; the caller appends the rest.
			case PC_JOB.CAT: ret += job.ToString() + "/" + job.ToString() + "_"; break;
			case PC_JOB.BEAR: ret += job.ToString() + "/" + job.ToString() + "_"; break;
			case PC_JOB.CHIPMUNK: ret += job.ToString() + "/" + job.ToString() + "_"; break;
			// An unknown job returns only the base folder.
			default: DebugUtil.LogBreak("Undefine job"); break;
		}
		return ret;
	}
}
