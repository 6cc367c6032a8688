/*
 * NPC parameters whose attack range comes from a serialized value, 4.8 by default, instead of the
 * base value.
 */
using UnityEngine;

[System.Serializable]
public class RangedNpcParameter : NpcParameter
{
	[SerializeField]
	float	m_attackRange = 4.8f;
	
	public override float attackRange
	{
		get { return m_attackRange;	}
	}
}
