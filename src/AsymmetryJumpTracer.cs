/*
 * Moves the object along a jump arc. StartFly turns frame counts into seconds at 30 frames a
 * second and stores the path. Update then places the object each frame until the whole time has
 * passed, and at that point snaps it to the target and calls OnEndFly.
 */
using UnityEngine;

// A jump whose rise (startFrame..topFrame) and fall (topFrame..endFrame) take as long as those animation frames.
public class AsymmetryJumpTracer : JumpTracer
{
	protected int m_topFrame = 0;

	private Vector3 m_from;
	private Vector3 m_to;
	private float m_flyStart;
	private float m_riseTime;

	public int topFrame
	{
		set { m_topFrame = value; }
	}

	public override void StartFly(Vector3 targetPosition)
	{
		// For frames 0, 12 and 30 the rise takes 0.4 s and the whole jump 1.0 s; Max keeps a
		// reversed frame order at zero.
		m_riseTime = Mathf.Max(m_topFrame - m_startFrame, 0) / 30.0f;
		m_lobTime = m_riseTime + Mathf.Max(m_endFrame - m_topFrame, 0) / 30.0f;
		m_from = transform.position;
		m_to = targetPosition;
		m_flyStart = Time.time;
		m_isFly = true;
		if (m_sub != null)
			PrepareFly();
	}

	void Update()
	{
		if (m_isFly == false)
			return;

		float t = Time.time - m_flyStart;
		if (t >= m_lobTime)
		{
			transform.position = m_to;
			OnEndFly();
			return;
		}

		float height;
		if (t < m_riseTime)
		{
			float r = t / m_riseTime;
			height = m_lobHeight * (1.0f - (1.0f - r) * (1.0f - r));
		}
		else
		{
			float f = (t - m_riseTime) / (m_lobTime - m_riseTime);
			height = m_lobHeight * (1.0f - f * f * f);
		}
		transform.position = Vector3.Lerp(m_from, m_to, t / m_lobTime) + Vector3.up * height;
	}
}
