using UnityEngine;

// Drops a summoned character onto the ground; once it lands, a SelfDestructor kills it m_destructionTime
// seconds later and the owner skill's explosion hits everything within m_explodeRange.
public class SelfDestructorFallingTracer : JumpTracer
{
	public BaseSkill m_ownerSkill;
	public float m_destructionTime;
	public float m_explodeRange;

	public void StartFly(Vector3 targetPosition, BaseCharInfo charInfo)
	{
		m_charInfo = charInfo;
		StartFly(targetPosition);
	}

	public override void PrepareFly()
	{
		if (m_sub != null)
			base.PrepareFly();
	}

	protected override void OnEndFly()
	{
		base.OnEndFly();
		if (m_charInfo != null)
			gameObject.AddComponent<SelfDestructor>().Connect(m_ownerSkill, m_charInfo, m_destructionTime, m_explodeRange);
	}
}
