/*
 * Gives a menu-offering NPC its serialized menu type and icon, and checks the main player
 * character's level against an unlock level per menu type, held in one static table that all
 * instances share and that is filled on first use.
 */
using UnityEngine;
using System.Collections.Generic;

// 요원등 게임상에서 기능을 가진 npc가 상속해야하는 클래스
public class Manuable : BasicTargetable
{
	[SerializeField] private MENU_TYPE m_menuType;
    [SerializeField] private MenuNPCNameCard.Icon m_menuIcon = MenuNPCNameCard.Icon.None;
    
    private static Dictionary<MENU_TYPE, int> s_menuUnlockLevelDict = null;
	
	public MENU_TYPE menuType
	{
		get
		{
			return m_menuType;
		}
	}
	
	public MenuNPCNameCard.Icon menuIcon
    {
        get { return m_menuIcon; }
    }
	
	private static bool s_init = false;
	/// <summary>
	/// Both properties call this before reading the table, so it doesn't depend on Awake or Start
	/// order.
	/// </summary>
	private static void StaticInit()
	{
		if( s_init == false )
		{
			s_menuUnlockLevelDict = new Dictionary<MENU_TYPE, int>();
			
			s_menuUnlockLevelDict[MENU_TYPE.SkillList] = 3;
		    s_menuUnlockLevelDict[MENU_TYPE.Evolution] = 7;
			
			s_init = true;
		}
	}
	
	// enough level to access the function(s)
	public bool EnoughLevelToAccess
	{
		get
	    {
			StaticInit();
			
	    	if (	SystemManager.Instance.characterSceneMain.mainPC.Level 
					>= UnlockLevel )
			{
	    		return true;
			}
	            
	        return false;;
	    }
	}
	
    public int UnlockLevel
    {
    	get
    	{
			StaticInit();
			
			// A menu type missing from the table gives 0, so it is open at any level. For example,
			// SkillList needs 3, so a level 2 player is refused.
			return (s_menuUnlockLevelDict.ContainsKey(m_menuType) == true) ? s_menuUnlockLevelDict[m_menuType] : 0;
		}
	}
}
