/*
 * Distance-based bound: AdjustVolume multiplies the scale by m_range, and a character intersects
 * when its position lies within m_range of this transform.
 */
using UnityEngine;

public class RangeBound : SkillBound {

    public override void AdjustVolume()
    {
        Vector3 s = transform.localScale;
        s.x *= m_range;
        s.y *= m_range;
        s.z *= m_range;
        transform.localScale = s;
    }

    public override bool Intersect(BaseCharInfo charInfo, out float rDistance)
    {
        Vector3 pos1 = charInfo.transform.position;
        // A distance exactly equal to m_range still counts as a hit.
        rDistance = Vector3.Distance(transform.position, pos1);

        if (rDistance > m_range)
        {
            return false;
        }

        return true;
    }
}
