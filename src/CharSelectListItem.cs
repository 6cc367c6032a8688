/*
 * Widget references for one character select entry, plus CharSelectItemData, whose indices start
 * at -1 until they are set.
 */
using UnityEngine;

public class CharSelectListItem : MonoBehaviour
{
	public	SpriteText			LvText;
	public	UIStateToggleBtn	JobMark;
	public	UIStateToggleBtn	check;

	void Start()
	{
		check.m_forcedUpdate = true;
	}
}
					
public class CharSelectItemData
{
	public int m_cIdx = -1;
	public int m_listIndex = -1;
}
