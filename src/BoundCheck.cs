/*
 * Tests whether a character lies inside a flat sector, meaning a distance from this transform plus
 * an angle around a cached forward heading. OnStart halves the configured angle, and
 * startIntersect caches the forward heading. Intersect then does the distance check and the angle
 * check. startIntersect has to be called before Intersect for the heading to match the current
 * facing. Separately, Update mirrors a serialized flag onto an optional sub-object, and only when
 * the flag changes.
 */
using UnityEngine;

public class BoundCheck : MonoBehaviour
{
    private	float					m_halfangle;
	
	[SerializeField]
	private	float					m_angle = 180;
	public	float					m_range = 3.0f;
	
	private	float					m_angleForward = 0;
    
	[SerializeField]
	private GameObject m_subObject;
	[SerializeField]
	private bool m_subObjectActive;
	/// <summary>
	/// Last value pushed to the sub-object. It starts false, so a flag serialized as true activates
	/// the sub-object on the first Update.
	/// </summary>
	private bool m_subObjectActiveBackUp;
	
	/////////////////////////////////////////////////////
	
	private void 	Start()
    {
        OnStart();
    }

    private void Update()
    {
        OnUpdate();
    }
	
	/////////////////////////////////////////////////////

    protected virtual void OnStart()
    {
        m_halfangle = m_angle / 2.0f;
    }

    protected virtual void OnUpdate()
    {
        if (m_subObject == null)
        {
            return;
        }

        if (m_subObjectActiveBackUp == m_subObjectActive)
        {
            return;
        }

        m_subObjectActiveBackUp = m_subObjectActive;

        m_subObject.SetActive(m_subObjectActiveBackUp);
    }

    public virtual void AdjustVolume()
    {
        Vector3 scale = transform.localScale;

        // Multiplies the current scale, so each call compounds. With a range of 3, a unit scale
        // becomes 3 and a second call makes it 9.
        scale.x *= m_range;
        scale.z *= m_range;

        transform.localScale = scale;
    }

    public virtual void startIntersect()
    {
        // Heading in degrees in the XZ plane, measured from +X toward +Z. Until this runs it stays
        // 0, which points along +X.
        m_angleForward = Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg;
    }

    public virtual bool Intersect(BaseCharInfo charInfo, out float rDistance)
    {
        Vector3 charPos = charInfo.actorCollider.GetLookPos(transform);
        // Flattens the target to the bound's height, so height differences do not count toward
        // distance or angle.
        charPos.y = transform.position.y;
        
        // Measured to the edge of the character's collider. A center 3.5 away with a radius of 0.6
        // gives 2.9, which passes a range of 3.
        rDistance = Vector3.Distance(transform.position, charPos) - charInfo.actorCollider.GetRadius(transform);
        
        if (rDistance > m_range)
        {
            return false;
        }

        Vector3 v = charPos - transform.position;
        float angle = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
        // DeltaAngle wraps into [-180, 180], so headings of 170 and -170 differ by 20 and not 340.
        float angle2 = Mathf.DeltaAngle(angle, m_angleForward);

        // within
        if (angle2 > -m_halfangle && angle2 < m_halfangle)
        {
            return true;
        }
        return false;
    }
}
