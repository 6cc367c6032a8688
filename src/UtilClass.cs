/*
 * Gives characters a common collider interface for bounds, movement, facing and hit points, and
 * caches raycasts. ActorCollider answers from the character's CharacterController.
 * NoneCharCtrlerActorCollider answers from an assigned collider by casting a flat ray along the
 * caller's forward direction and using the hit point. PreCalcRaycast casts at most once per frame,
 * on the first query after Update marks it stale. ShaderSupport_additive_2alpha sets the
 * additive_2alpha shader on its renderer's shared material.
 */
using System;
using UnityEngine;

#region character

[Serializable]
public class ActorCollider
{
	protected BaseCharInfo m_charInfo;
	protected CharacterController m_charCtrler;

	#region Property

	protected CharacterController charCtrler
	{
		get
		{
			return m_charCtrler;
		}

	}

	public bool isValidCharCtrler
	{
		get
		{
			if( charCtrler == null || charCtrler.enabled == false )
				return false;

			return true;
		}
	}

	public Vector3 center
	{
		get
		{
			return charCtrler.center;
		}
	}

	public float height
	{
		get
		{
			return charCtrler.height;
		}
	}

	public bool enabled
	{
		set
		{
			charCtrler.enabled = value;
		}
	}

	public virtual Bounds bounds
	{
		get
		{
			return charCtrler.bounds;
		}
	}

	#endregion

	#region PublicMethod

	/// <summary>
	/// Must run before the members that read the controller or the character; it takes the
	/// CharacterController from the character's GameObject.
	/// </summary>
	public void Init( BaseCharInfo charInfo )
	{
		m_charInfo = charInfo;
		m_charCtrler = charInfo.GetComponent<CharacterController>();
	}

	public void Move( Vector3 delta )
	{
		charCtrler.Move( delta );
	}

	public virtual Vector3 GetLookPos( Transform callerTrans = null )
	{
		if( m_charInfo != null )
			return m_charInfo.transform.position;

		DebugUtil.Warning( "m_charInfo is null!" );
		return Vector3.zero;;
	}

	/// <summary>
	/// Measures on the horizontal plane only: (0,5,0) and (3,0,4) are 5 apart.
	/// </summary>
	public virtual float GetDistance( Transform callerTrans )
	{
		Vector3 me = m_charInfo.transform.position;
		me.y = 0;
		
		Vector3 otherTrans = callerTrans.position;
		otherTrans.y = 0;
		
		return Vector3.Distance( me, otherTrans );
	}	

	/// <summary>
	/// Without a character, this warns and returns a default radius of 0.4.
	/// </summary>
	public virtual float GetRadius( Transform callerTrans = null ) 
	{
		if( m_charInfo != null )
			return charCtrler.radius;

		DebugUtil.Warning( "m_charInfo is null!" );
		return 0.4f;
	}

	public virtual Vector3 GetDamagePoint( Transform callerTrans = null ) 
	{
		if( m_charInfo != null )
			return m_charInfo.transform.position;

		DebugUtil.Warning( "m_charInfo is null!" );
		return Vector3.zero;;
	}

	public virtual Collider GetIntersectCollider()
	{
		return charCtrler;
	}

	public virtual void ProcDie()
	{
		charCtrler.enabled = false;;
	}
	#endregion PublicMethod
}

/// <summary>
/// Stands in for a character whose hit shape is the assigned boxCollider, which must be set before
/// bounds or any raycast query is used.
/// </summary>
public class NoneCharCtrlerActorCollider : ActorCollider
{
	private Collider m_boxCollider;

	#region Property

	public Collider boxCollider
	{
		set
		{
			m_boxCollider = value;
		}
	}

	public override Bounds bounds
	{
		get
		{
			return m_boxCollider.bounds;
		}
	}

	#endregion

	#region PublicMethod

	public override Vector3 GetLookPos( Transform callerTrans = null )
	{ 

		// Without a caller, there is no ray, so the character's position is returned.
		if( callerTrans == null )
			return m_charInfo.transform.position;

		Vector3 origin = callerTrans.position;
		origin.y += 1;

		Vector3 toPlayerDir = callerTrans.forward;
		toPlayerDir.y = 0;

		// The ray starts one unit above the caller and runs along its forward direction flattened
		// to the horizontal plane.
		Ray ray = ( new Ray( origin, toPlayerDir ) );
		RaycastHit hitInfo = new RaycastHit();

		Vector3 enemy = m_charInfo.transform.position;
		enemy.y = 1;
		// The ray's length is the caller's distance to the character's position taken at world
		// height 1; on a hit, the contact point is returned at the character's height.
		if( m_boxCollider.Raycast( ray, out hitInfo, Vector3.Distance( enemy, callerTrans.position ) ) )
		{
			Vector3 temp = hitInfo.point;
			temp.y = m_charInfo.transform.position.y;
			return temp;
		}

		return m_charInfo.transform.position;
	}

	public override float GetDistance( Transform callerTrans )
	{
		// The distance reported is the gap between the character's center and the box surface, as
		// found by GetRadius.
		return GetRadius( callerTrans );
	}	

	public override float GetRadius( Transform callerTrans = null ) 
	{
		if( callerTrans == null )
			return 0.0f;
		
		Vector3 origin = callerTrans.position;
		origin.y += 1;
		
		Vector3 toPlayerDir = callerTrans.forward;
		toPlayerDir.y = 0;
		
		Ray ray = ( new Ray( origin, toPlayerDir ) );
		RaycastHit hitInfo = new RaycastHit();
		
		Vector3 enemy = m_charInfo.transform.position;
		enemy.y = 1;
		if( m_boxCollider.Raycast( ray, out hitInfo, Vector3.Distance( enemy, callerTrans.position ) ) )
		{
			// The radius is the distance from the character point at height 1 to where the ray
			// meets the box; it is 0 when there is no caller or the ray misses.
			return Vector3.Distance( enemy, hitInfo.point );
		}
		
		return 0.0f;
	}

	public override Vector3 GetDamagePoint( Transform callerTrans = null ) 
	{
		if( callerTrans == null )
			return m_charInfo.transform.position;

		Vector3 origin = callerTrans.position;
		origin.y += 1;

		Vector3 toPlayerDir = callerTrans.forward;
		toPlayerDir.y = 0;

		Ray ray = ( new Ray( origin, toPlayerDir ) );
		RaycastHit hitInfo = new RaycastHit();

		Vector3 enemy = m_charInfo.transform.position;
		enemy.y = 1;
		if( m_boxCollider.Raycast( ray, out hitInfo, Vector3.Distance( enemy, callerTrans.position ) ) )
		{
			Vector3 damagePoint = hitInfo.point;
			damagePoint.y = m_charInfo.transform.position.y;
			return damagePoint;
		}

		return m_charInfo.transform.position;
	}

	public override Collider GetIntersectCollider()
	{
		return m_boxCollider;
	}

	/// <summary>
	/// Disables both the controller and the box collider, so both must have been set.
	/// </summary>
	public override void ProcDie()
	{
		charCtrler.enabled = false;
		m_boxCollider.enabled = false;
	}

	#endregion PublicMethod
}

#endregion character

#region common

/// <summary>
/// Casts from tr along its forward direction at most once per frame and shares the result between
/// all queries in that frame.
/// </summary>
public class PreCalcRaycast : MonoBehaviour
{
	RaycastHit hitInfo;
	private bool m_bHit = false;
	[SerializeField] private Transform tr;
	private bool m_needToUpdate = true;
	
	void Awake()
	{
		hitInfo = new RaycastHit();
	}

	void Start()
	{
	}
	
	void Update()
	{
		// Marks the cached result stale each frame, so the next query casts again.
		m_needToUpdate = true;
	}

	private void UpdateHitInfo()
	{
		if(m_needToUpdate)
		{
			// No distance is given, so the cast has unlimited range.
			m_bHit = Physics.Raycast(tr.position, tr.forward, out hitInfo);
			m_needToUpdate = false;
		}
	}

	public RaycastHit GetHitInfo()
	{
		UpdateHitInfo();
		return hitInfo;
	}

	public bool IsHit()
	{
		UpdateHitInfo();
		return m_bHit;
	}

	public Vector3 GetHitPoint()
	{
		UpdateHitInfo();

		if(m_bHit)
		{
			DebugUtil.Log("GetHitPoint = " + hitInfo.point);
			return hitInfo.point;	
		}

		// A miss also returns Vector3.zero, so callers must use IsHit to tell a miss from a hit at
		// the origin.
		return Vector3.zero;
	}
}

public class ShaderSupport_additive_2alpha : MonoBehaviour
{
	void Start()
	{
		if(renderer.sharedMaterial == null)
		{
			SystemManager.Instance.PushLog("additive_2alpha: no material");
			return;
		}

		// Changing the shared material sets this shader for every renderer that uses the material,
		// not just this one.
		renderer.sharedMaterial.shader = Shader.Find("additive_2alpha");
		string shaderName = renderer.sharedMaterial.shader.name;

		Texture tex_01 = renderer.sharedMaterial.GetTexture("_01");
		Texture tex_02 = renderer.sharedMaterial.GetTexture("_02");
	}

	void Update()
	{
	}
}

#endregion common

#region effect

#endregion effect
