using UnityEngine;

// Drops a summoned character onto the ground; m_destructionTime seconds after landing it destroys itself.
public class SelfDestructorFallingTracer : JumpTracer
{
	public BaseSkill m_ownerSkill;
	public float m_destructionTime;
	public float m_explodeRange;

	private float m_landTime = -1.0f;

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
		m_landTime = Time.time;
	}

	void Update()
	{
		if (m_landTime < 0.0f || Time.time - m_landTime < m_destructionTime)
			return;
		m_landTime = -1.0f;
		if (m_charInfo != null && m_charInfo.alive)
			m_charInfo.DoSuicide();
	}
}
