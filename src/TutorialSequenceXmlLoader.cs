/*
 * Stores parsed TutorialSequence objects by sequence code as its XML handler finishes each one.
 * Adding rejects duplicate codes. The lookups log and return null or false on a miss, and
 * ClearAllData empties the map.
 */
using System.Collections.Generic;

public class TutorialSequenceXmlLoader : BaseXmlLoader<Mono.Xml.TutorialSequenceXmlHandler>
{
	private Dictionary<int, TutorialSequence> m_sequenceDict
		= new Dictionary<int, TutorialSequence>();
	
	
	//get이 더 많은 함수. serivce용으로만 추가됨.
	public bool AddTutorialSequence(int sequenceID, TutorialSequence data)
	{
		// The first sequence for a code wins, and later duplicates are logged and rejected.
		if(m_sequenceDict.ContainsKey(sequenceID))
		{
			DebugUtil.Error("TutorialSequenceXmlLoader:AddTutorialSequence is error! key = " + sequenceID);
			return false;
		}
		
		m_sequenceDict.Add(sequenceID, data);
		return true;
	}

	/// <summary>
	/// Returns false with data null for an unknown code.
	/// </summary>
	public bool GetTutorialSequence(int sequenceID, out TutorialSequence data)
	{
		if(false == m_sequenceDict.ContainsKey(sequenceID))
		{
			DebugUtil.Log("TutorialSequenceXmlLoader:GetTutorialSequence 1 is error! key  = " + sequenceID);
			data = null;
			return false;
		}
		
		return m_sequenceDict.TryGetValue(sequenceID, out data);
	}

	/// <summary>
	/// Returns null for an unknown code, so callers must check the result.
	/// </summary>
	public TutorialSequence GetTutorialSequence(int sequenceID)
	{
		if(false == m_sequenceDict.ContainsKey(sequenceID))
		{
			DebugUtil.Log("TutorialSequenceXmlLoader:GetTutorialSequence 2 is error! key = " + sequenceID);
			return null;
		}
		
		return m_sequenceDict[sequenceID];
	}
	
	public override void ClearAllData()
	{
		m_sequenceDict.Clear();
	}
}
