/*
 * Area object that destroys itself: it counts its lifetime from its first frame and removes its
 * game object once that lifetime has passed or once its owner, if one was set, has died.
 */
using UnityEngine;

public class CageArea : MonoBehaviour {
	[SerializeField]
	private MeshCollider m_collider;
	
	[SerializeField]
	private Material m_mat;
	
	private float m_lifeTime;
	
	public float lifeTime {
		set {
			m_lifeTime = value;
		}
	}
	
	private BaseCharInfo m_owner;
	
	public BaseCharInfo owner {
		set {
			m_owner = value;
		}
	}
	
	private float m_startTime;

	void Start () {
		m_startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// When no owner was set, only the lifetime check applies.
		if( m_owner && !m_owner.alive )
			Destroy(gameObject);
		
		if( Time.time - m_startTime >= m_lifeTime )
			Destroy(gameObject);
	}
	
	public void Create()
	{
		
	}
}
