/*
 * Initialize hides the trigger's renderer, entry turns on gravity for the target transformer, and
 * ReleaseTrigger starts every FreeFaller under it with m_ReleaseAccelator.
 */
using UnityEngine;

public class ObstacleTransformTrigger : ObstacleTrigger {
	
	[SerializeField] ObstacleTransformer m_TargetTrans;
	
	[SerializeField] float m_ReleaseAccelator = 245.0f; 
	
	public override void Initialize()
	{
		renderer.enabled = false;
	}
	
	protected override void Enter(Collider other)
	{
		m_TargetTrans.SetGravity(true);
	}
	
	public override void ReleaseTrigger()
	{
		
		FreeFaller[] trans = m_TargetTrans.GetComponentsInChildren<FreeFaller>();
		
		foreach(FreeFaller T in trans)
		{
			T.StartUp(m_ReleaseAccelator);
		}
	}
}
