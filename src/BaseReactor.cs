/*
 * Talkable collects dialog lines for a character. Initialize asks the scene's GameUIManager for
 * each of the character's string IDs, and AddDialog appends each text that comes back. GetDialog
 * returns a random line for a negative request and an indexed line otherwise, and gives an empty
 * string when nothing fits. BaseReactor adds the owner and per-character managers that are created
 * on first access, and subclasses override those getters to create other manager types. The owner
 * is copied into the item system only when that system is created, so reading itemSystem before
 * Initialize leaves it without an owner.
 */
using UnityEngine;
using System;

[Serializable]
public class Talkable
{
	int[]				m_String_IDs;
	
	System.Collections.Generic.List<string>		m_TalkStrings	=
		new System.Collections.Generic.List<string>();
	
	public	virtual	void	Initialize(BaseCharInfo ownerChar)
	{
		m_String_IDs = ownerChar.arrString_ID;
		
		// The cast requires the current scene main to be a PickingMovableSceneMain, and the
		// manager is fetched before the ID array is checked for null.
		GameUIManager uiMgr = ((PickingMovableSceneMain)SystemManager.Instance.sceneMain).GameUIMgr;
		
		if (m_String_IDs == null)
		   return;

		foreach (int id in m_String_IDs)
		{
			// Each ID results in a callback into AddDialog, so lines are stored in the order the
			// callbacks arrive.
			uiMgr.GetStringFromDB(this.AddDialog, id);
		}
	}
	
	void AddDialog (string text, int callType)
	{
		m_TalkStrings.Add(text);
	}
	
	public	string		GetDialog (int reqID)
	{
		// A negative reqID asks for any line. With 3 stored lines, Random.Range(0, 3) gives 0, 1
		// or 2, because the int overload excludes the upper bound.
		if (reqID < 0)
		{
			if (m_TalkStrings.Count == 0)
			{
				DebugUtil.Log("No Dialog");
				return string.Empty;
			}
			
			int dialogID = UnityEngine.Random.Range(0, m_TalkStrings.Count);
			return m_TalkStrings[dialogID];	
		}
		
		// An index at or past Count logs a warning and returns an empty string instead of
		// throwing.
		if (reqID >= m_TalkStrings.Count)
		{
			DebugUtil.Warning("Talkable:GetDialog out of range! reqID = "+ reqID);
			return string.Empty;
		}
		
		return m_TalkStrings[reqID];
	}
	
	public	int		GetDialogCount()
	{
		return m_TalkStrings.Count;
	}
}

public class BaseReactor : Talkable
{
	protected	BaseCharInfo	m_ownerChar;
	
	protected	ItemSystem					m_itemSystem;
	protected	ActiveSkillManager			m_activeSkilManager;
	protected	PassiveSkillManager			m_passiveSkilManager;

	/// <summary>
	/// Both effect managers are created along with the reactor and exposed read-only.
	/// </summary>
	private 	GameEffectManager			m_gameEffectManager = new GameEffectManager();
	private 	HelperEffectManager			m_helperEffectManager = new HelperEffectManager();

	public	ItemManager itemMgr		{			get { return itemSystem.itemMgr; }		}
	
	public	virtual		ItemSystem				itemSystem
																{ 	get 
																	{ 
																		if (m_itemSystem == null)
																		{
																			m_itemSystem = new ItemSystem();
																			m_itemSystem.m_ownerChar = m_ownerChar;
																		}
																		return m_itemSystem;	
																	}
																}

	public	virtual		ActiveSkillManager		activeSkilManager
																{ 	get 
																	{ 
																		if (m_activeSkilManager == null)
																		{
																			m_activeSkilManager = new CombatSkillManager();
																		}
																		return m_activeSkilManager;	
																	}
																}
					
	public	virtual		PassiveSkillManager		passiveSkilManager
																{ 	get 
																	{ 
																		if (m_passiveSkilManager == null)
																		{
																			m_passiveSkilManager = new PassiveSkillManager();
																		}
																		return m_passiveSkilManager;	
																	}
																}
																
	public GameEffectManager gameEffectManager
	{
		get { return m_gameEffectManager;}
	}
	
	public HelperEffectManager helperEffectManager
	{
		get { return m_helperEffectManager;}
	}
	
	public override void Initialize (BaseCharInfo ownerChar)
	{
		// The owner is stored before the base call, so it is already set when the string lookups
		// are requested.
		m_ownerChar = ownerChar;
		
		base.Initialize(ownerChar);
	}
	
	//update 함수를 이용해서 감지
	public virtual void UpdateReact()
	{
	}
}
