// Drops a character out of a dropship to its landing point.
public class DropshipJumpTracer : JumpTracer
{
	public override void PrepareFly()
	{
		if (m_sub == null && m_charInfo == null)
			m_charInfo = GetComponent<BaseCharInfo>();
		if (m_sub == null && m_charInfo != null && m_charInfo.actorCtrler != null)
			m_sub = m_charInfo.actorCtrler.aniStateController.aniHandler.aniHandle.gameObject;
		base.PrepareFly();
	}

	// The tracer is done once the character has landed.
	protected override void OnEndFly()
	{
		base.OnEndFly();
		Destroy(this);
	}
}
