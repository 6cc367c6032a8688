/*
 * Fills the UIScrollList on this object with ten SkillListItem prefab instances loaded by path,
 * then sets the scroll position to 0.
 */
using UnityEngine;

public class SkillList_TestScript : MonoBehaviour
{
	UIScrollList scrlist;
	
	void Start () 
	{
		scrlist = GetComponent<UIScrollList>();
		
		// add 10 items
		for(int i=0;i<10;i++)
		{
			scrlist.CreateItem((GameObject)FileSystemUtil.Load("Prefabs/UI/Scene/04/SkillUI/SkillList/SkillListItem"));
		}
		
		// init scroll position
		scrlist.ScrollPosition = 0;
	}
}
