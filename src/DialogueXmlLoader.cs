/*
 * Keeps DialogueSequence objects keyed by dialogue ID, filled by the parsing handler through
 * AddDialogueSequence. A duplicate ID is logged as an error and rejected, and the first entry is
 * kept. Lookups of an unknown ID log and give null or false, and ClearAllData empties the store
 * before a reload.
 */
using System.Collections.Generic;
using Mono.Xml;

public class DialogueXmlLoader : BaseXmlLoader<DialogueXmlLoaderHandler>
{
	private Dictionary<string, DialogueSequence> m_dialogueSeqDict = new Dictionary<string, DialogueSequence>();
	
	public bool AddDialogueSequence(string dialogID, DialogueSequence data)
	{   
		if (m_dialogueSeqDict.ContainsKey(dialogID))
		{
			DebugUtil.Error("DialogueXmlLoader:AddDialogueSequence is error! key = " + dialogID.ToString());
			return false;
		}
		
		m_dialogueSeqDict.Add(dialogID, data);
		return true;
	}
	
	public bool GetDialogueSequence(string dialogID, out DialogueSequence data)
	{
		if (!m_dialogueSeqDict.ContainsKey(dialogID))
		{
			DebugUtil.Log("DialogueXmlLoader:GetDialogueSequence is error! key  = " + dialogID.ToString());
			data = null;
			return false;
		}
		
		// The key is known to exist here, so this returns true.
		return m_dialogueSeqDict.TryGetValue(dialogID, out data);
	}
	
	public DialogueSequence GetDialogueSequence(string dialogID)
	{
		if (!m_dialogueSeqDict.ContainsKey(dialogID))
		{
			DebugUtil.Log("DialogueXmlLoader:GetDialogueSequence is error! key  = " + dialogID.ToString());
			return null;
		}
		
		return m_dialogueSeqDict[dialogID];
	}
	
	public override void ClearAllData()
	{
		m_dialogueSeqDict.Clear();
	}
}
