/*
 * Thrown bomb tracer. It gives its core a random orientation before flight and shakes the rotation
 * by up to 45 degrees per axis for the lob time. When flight ends, it destroys this component.
 */
using UnityEngine;

public class ThiefbombTracer : ThrowTracer {
	public ThiefbombTracer() {}
			
	public override void PrepareFly()
	{
		float rnd = UnityEngine.Random.Range(0f, 360f);
		m_core.transform.Rotate(Vector3.up, rnd);
		rnd = UnityEngine.Random.Range(0f, 360f);
		m_core.transform.Rotate(Vector3.right, rnd);
		rnd = UnityEngine.Random.Range(0f, 360f);
		m_core.transform.Rotate(Vector3.forward, rnd);

		base.PrepareFly();
	}

	protected override void AdditoryTweening() {
		iTween.ShakeRotation (m_core, new Vector3(45, 45, 45), m_lobTime);
	}

	protected override void OnEndFly() {
		base.OnEndFly ();
		
		Object.Destroy(this);
	}
}
