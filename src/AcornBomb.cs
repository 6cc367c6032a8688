/*
 * Places the bomb's effect point ahead of its owner; effect range is 3 plus 0.1 per level.
 */
using UnityEngine;

public class AcornBomb : BombSkill
{
	public AcornBomb()
	{}

	public override float effactableRange
	{
		get { return 3f + m_level * 0.1f; }
	}

	public override Vector3 GetEffectPoint()
	{
		Vector3 result = m_ownerChar.transform.position;
		result += m_ownerChar.transform.forward.normalized * attackableRange;
		return result;
	}
}
