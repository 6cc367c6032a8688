/*
 * Box-shaped skill bound: a quick distance check, then a containment test against the collider
 * bounds of the first renderer found in this object or its children.
 */
using UnityEngine;

public class BoxBoundCheck : SkillBound
{
	public float m_width = 2.2f;
	GameObject m_renderChildObj;
	/////////////////////////////////////////////////////
	
	protected override void OnStart ()
	{
        // GetComponentInChildren also checks this object first. Intersect later needs a collider
        // on the object found here.
        m_renderChildObj = GetComponentInChildren<Renderer>().gameObject;
	}


    public override void AdjustVolume()
    {
        Vector3 scale = transform.localScale;

        scale.z *= m_range;
        // Length (z) scales by range and breadth (x) by width, and both multiply the current
        // scale.
        scale.x *= m_width;

		transform.localScale = scale;
    }

    public override bool Intersect(BaseCharInfo charInfo, out float rDistance)
    {
        Vector3 charPos = charInfo.actorCollider.GetLookPos(transform);
        // Uses the full 3D center distance without subtracting the collider radius, unlike the
        // sector check.
        rDistance = Vector3.Distance(transform.position, charPos);
		
		if (rDistance > m_range) // BoundBox 범위 이상을 벗어났다면 return false로 중단 한다.
        {
            return false;
        }

        charPos.y += 1; // 지면에서 약간 들어올려서 보정한다.
        // collider.bounds is a world-space axis-aligned box, so a rotated box bound is tested with
        // its enclosing axis-aligned box.
        if (m_renderChildObj.collider.bounds.Contains(charPos)) // 충돌을 체크한다.
        {
            return true;
        }

        return false;
    }	
}
