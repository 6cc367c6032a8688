/*
 * Stores tutorial bubble texts in two levels: menu type to a TutorialBubbleTextSet, and state
 * number to text. AddText creates a menu's set the first time that menu is used. The getters index
 * directly and throw KeyNotFoundException on a missing menu or state, so CheckAlreadyAdded can
 * test first.
 */
using System.Collections.Generic;

public class TutorialBubbleTextSet
{
	private Dictionary<int, string> m_stateTextDict = new Dictionary<int, string>();
	
	public string this[int statenum]
	{
		get{
			return m_stateTextDict[statenum];
		}
	}
	
	public void AddText(int statenum, string text)
	{
		// Dictionary.Add throws ArgumentException if the state already has text, so callers check
		// with CheckAlreadyAdded first.
		m_stateTextDict.Add(statenum, text);
	}
	
	public string GetText(int statenum)
	{
		return this[statenum];
	}

	public bool CheckAlreadyAdded(int statenum)
	{
		return m_stateTextDict.ContainsKey(statenum);
	}
}

public class TutorialBubbleXmlLoader : BaseXmlLoader<Mono.Xml.TutorialBubbleXmlHandler>
{
	private Dictionary<MENU_TYPE, TutorialBubbleTextSet> m_menuTextSetDict
		= new Dictionary<MENU_TYPE, TutorialBubbleTextSet>();
	
	public void AddText(MENU_TYPE menutype, int state, string text)
	{
		if(!m_menuTextSetDict.ContainsKey(menutype))
		{
			m_menuTextSetDict[menutype] = new TutorialBubbleTextSet();
		}
		
		m_menuTextSetDict[menutype].AddText(state, text);
	}

	public TutorialBubbleTextSet GetBubbleTextSet(MENU_TYPE menutype)
	{
		return m_menuTextSetDict[menutype];
	}
	
	public string GetBubbleText(MENU_TYPE menutype, int state)
	{
		return m_menuTextSetDict[menutype].GetText(state);
	}

	/// <summary>
	/// An unknown menu type counts as not added, without creating a set.
	/// </summary>
	public bool CheckAlreadyAdded(MENU_TYPE menutype, int state)
	{
		if(!m_menuTextSetDict.ContainsKey(menutype))
		{
			return false;
		}

		return m_menuTextSetDict[menutype].CheckAlreadyAdded(state);
	}

	public override void ClearAllData()
	{
		m_menuTextSetDict.Clear();
	}
}
