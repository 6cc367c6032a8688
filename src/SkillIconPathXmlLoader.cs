/*
 * Skill_IconPathData holds a normal and a deactive icon path. Skill_IconTableXmlLoader stores
 * these records by prefab name as its XML handler delivers them. The lookups log and return null
 * or false when a name is absent, and ClearAllData empties the table.
 */
using System.Collections.Generic;

public class Skill_IconPathData
{
	public string m_normalPath;
	public string m_deactivePath;
}

public class Skill_IconTableXmlLoader
	: BaseXmlLoader<Mono.Xml.SkillIconPathXmlLoaderHandler>
{
	//icon wrapper 프리팹 명과 path값 dict
	private Dictionary<string, Skill_IconPathData> m_iconPathDict
		= new Dictionary<string, Skill_IconPathData>();
	
	//get이 더 많은 함수. serivce용으로만 추가됨.
	public bool AddIconPathData(string prefabname, Skill_IconPathData data)
	{
		// The first entry for a name wins, and later duplicates are logged and rejected.
		if(m_iconPathDict.ContainsKey(prefabname))
		{
			DebugUtil.Error("SkillListXmlLoader:AddItem is error! key = " + prefabname);
			return false;
		}
		
		m_iconPathDict.Add(prefabname, data);
		return true;
	}
	
	/// <summary>
	/// On a miss, data is set to null and false is returned.
	/// </summary>
	public bool GetIconPathData(string prefabname, out Skill_IconPathData data)
	{
		if(false == m_iconPathDict.ContainsKey(prefabname))
		{
			DebugUtil.Log("SkillListXmlLoader:GetSkillDataInfo 1 is error! key  = " + prefabname);
			data = null;
			return false;
		}
		
		return m_iconPathDict.TryGetValue(prefabname, out data);
	}
	
	/// <summary>
	/// Returns null on a miss, so callers must check before they use the result.
	/// </summary>
	public Skill_IconPathData GetIconPathData(string prefabname)
	{
		if(false == m_iconPathDict.ContainsKey(prefabname))
		{
			DebugUtil.Log("SkillListXmlLoader:GetSkillDataInfo 2 is error! key = " + prefabname);
			return null;
		}
		
		return m_iconPathDict[prefabname];
	}
	
	public override void ClearAllData()
	{
		m_iconPathDict.Clear();
	}
}
