/*
 * Serializable holder exposing the inspector-assigned friends manager and skill info system
 * through read-only properties.
 */
using UnityEngine;

[System.Serializable]
public class CharInfoSystem
{
	[SerializeField]
	private FriendsManager m_friendsManager;

	[SerializeField]
	private SkillInfoSystem m_skillInfoSystem;

	public FriendsManager friendsManager{
		get{
			return this.m_friendsManager;
		}
	}

	public SkillInfoSystem skillInfoSystem
	{
		get
		{
			return m_skillInfoSystem;
		}
	}	
}
