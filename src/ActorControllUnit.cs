/*
 * Serializable holder of a dialog id and an animation index.
 */
using UnityEngine;

[System.Serializable]
public class ActorControllUnit
{
	public int m_dialog_id;
	
	public CHAR_ANI_INDEX m_aniID;
	
	public void Initialize()
	{
	}
}
