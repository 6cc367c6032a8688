/*
 * Maps skill codes to the ISkillParamData objects that its XML handler builds. Adding rejects
 * duplicate codes. The lookups log and return null or false on a miss, and ClearAllData empties
 * the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillParamXmlLoader : BaseXmlLoader<Mono.Xml.SkillParamXmlLoaderHandler>
{
	//Skill TID와 대응되는 skill에 대한 세팅값 집합이 있는 변수
	private Dictionary<int, ISkillParamData> m_skillDataDict
		= new Dictionary<int, ISkillParamData>();

	public SkillParamXmlLoader() : base()
	{
	}
	
	
	//get이 더 많은 함수. serivce용으로만 추가됨.
	public bool AddSkillParamData(int skill_ID, ISkillParamData data)
	{
		// Null data is accepted, so a known code can still map to null when its calcatype was not
		// recognised.
		if(m_skillDataDict.ContainsKey(skill_ID))
		{
			DebugUtil.Error("SkillParamXmlLoader:AddItem is error! key = " + skill_ID);
			return false;
		}
		
		m_skillDataDict.Add(skill_ID, data);
		return true;
	}

	/// <summary>
	/// Returns false with data null for an unknown code.
	/// </summary>
	public bool GetSkillParamData(int skill_ID, out ISkillParamData data)
	{
		if(false == m_skillDataDict.ContainsKey(skill_ID))
		{
			DebugUtil.Log("SkillParamXmlLoader:GetSkillDataInfo 1 is error! key  = " + skill_ID);
			data = null;
			return false;
		}
		
		return m_skillDataDict.TryGetValue(skill_ID, out data);
	}

	/// <summary>
	/// Returns null both for an unknown code and for a code stored with null data.
	/// </summary>
	public ISkillParamData GetSkillParamData(int skill_ID)
	{
		if(false == m_skillDataDict.ContainsKey(skill_ID))
		{
			DebugUtil.Log("SkillParamXmlLoader:GetSkillDataInfo 2 is error! key = " + skill_ID);
			return null;
		}
		
		return m_skillDataDict[skill_ID];
	}
	
	public override void ClearAllData()
	{
		m_skillDataDict.Clear();
	}
}
