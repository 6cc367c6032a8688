/*
 * Holds chapter data keyed by chapter id, with lookup, insertion and clearing.
 */
using System.Collections.Generic;

/// <summary>
/// Mission(또는 Story) 정보를 챕터 단위로 보관
/// </summary>

public class MissionData
{
	private Dictionary<int, ChapterData> m_dict = new Dictionary<int, ChapterData>();
	
	public int Count
	{	get{ return m_dict.Count; } }
	
	public bool GetChapter(int chapterID, out ChapterData rData)
	{
		return m_dict.TryGetValue(chapterID, out rData);
	}
	
	public bool Push(ChapterData data)
	{
		// Dictionary.Add throws on a duplicate chapter id, so the true return only happens for a
		// new id.
		m_dict.Add(data.id, data);
		return true;
	}

	public void Clear()
	{
		m_dict.Clear();
	}
}
