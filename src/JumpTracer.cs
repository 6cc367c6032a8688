using UnityEngine;

// Lobs a character to a point and plays the frames startFrame..endFrame of its current animation over the flight.
public class JumpTracer : ParabolicTracer
{
	protected BaseCharInfo m_charInfo;
	protected int m_startFrame = 0;
	protected int m_endFrame = 0;

	private AnimationState m_syncedState;
	private float m_syncedSpeed = 1.0f;

	public BaseCharInfo charInfo
	{
		get { return m_charInfo; }
		set { m_charInfo = value; }
	}

	public int startFrame
	{
		set { m_startFrame = value; }
	}

	public int endFrame
	{
		set { m_endFrame = value; }
	}

	public override void StartFly(Vector3 targetPosition)
	{
		SyncAnimation(m_startFrame, m_endFrame, m_lobTime);
		base.StartFly(targetPosition);
	}

	// Sets the current clip to startFrame and its speed so that it reaches endFrame after flyTime.
	protected void SyncAnimation(int fromFrame, int toFrame, float flyTime)
	{
		RestoreAnimation();
		if (m_charInfo == null)
			m_charInfo = GetComponent<BaseCharInfo>();
		if (m_charInfo == null || m_charInfo.actorCtrler == null || flyTime <= 0.0f || toFrame <= fromFrame)
			return;

		AnimationState state = m_charInfo.actorCtrler.aniStateController.aniHandler.currentState;
		if (state == null)
			return;

		m_syncedState = state;
		m_syncedSpeed = state.speed;
		state.time = fromFrame / 30.0f;
		state.speed = (toFrame - fromFrame) / 30.0f / flyTime;
	}

	protected void RestoreAnimation()
	{
		if (m_syncedState != null)
		{
			m_syncedState.speed = m_syncedSpeed;
			m_syncedState = null;
		}
	}

	protected override void OnEndFly()
	{
		RestoreAnimation();
		base.OnEndFly();
	}
}
