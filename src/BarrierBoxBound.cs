/*
 * Two skill bounds: a box bound that stretches its own transform by range and width, and a mesh
 * bound that checks whether its collider's bounds overlap a character's collider bounds.
 */
using UnityEngine;

public class BarrierBoxBound : BoxBoundCheck {
	[SerializeField]
	Collider m_barrier;
	public Collider barrier {
		get { return m_barrier; }
	}
	public override void AdjustVolume ()
	{
		// The barrier's world position is saved before scaling and restored after, so the barrier
		// stays put while this transform grows.
		Vector3 savedBarrierPos = m_barrier.transform.position;
		
		Vector3 scale = transform.localScale;
		scale.z *= m_range;
		scale.x *= m_width;
		transform.localScale = scale;
		
		m_barrier.transform.position = savedBarrierPos;
	}
}

public class MeshBound : SkillBound {
	public override bool Intersect(BaseCharInfo charInfo, out float rDistance) {
		rDistance = 0f;
		// A bound with no collider never reports a hit.
		if(collider==null){
			return false;
		}
		return collider.bounds.Intersects(charInfo.actorCollider.bounds);
	}
}
