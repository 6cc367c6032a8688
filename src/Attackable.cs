using UnityEngine;

// 실제 collider가 detect하고 平
public class Attackable : BasicTargetable
{
	/// <summary>
	/// This is empty on purpose, so that enabling has no side effects.
	/// </summary>
	void OnEnable()
	{
	}
}
