/*
 * Marks a colored light in the scene that registers itself in the shared static probe list and
 * copies its world position into m_pos each frame, so receivers read m_pos instead of the
 * transform; editor gizmos draw its outer and inner radius.
 */
using UnityEngine;

public class AMO_LightProbe : MonoBehaviour {
	
	public Color lightColor = new Color(0.5f,0.5f,0.5f,1.0f);
	public float radius = 100.0f;
	public float innerRadius = 10.0f;
	
	public Vector3 m_pos;

	// Use this for initialization
	void Awake () {
		// Unity runs every Awake in a scene load before any Start, so the shared list is reset
		// before this probe adds itself in Start.
		AMO_LightProbeList.InitList();
	}
	void Start () {
		AMO_LightProbeList.AddLight(this);
		
		m_pos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		m_pos = transform.position;
	}
	
	void OnDrawGizmosSelected() {
		Gizmos.color = new Color(lightColor.r,lightColor.g,lightColor.b,lightColor.a * 0.2f);
		Gizmos.DrawWireSphere(transform.position, radius);
		Gizmos.color = new Color(lightColor.r,lightColor.g,lightColor.b,lightColor.a * 0.5f);
		Gizmos.DrawSphere(transform.position, innerRadius);
	}
	void OnDrawGizmos() {
		Gizmos.color = new Color(lightColor.r,lightColor.g,lightColor.b,lightColor.a * 0.05f);
		Gizmos.DrawWireSphere(transform.position, radius);
	}

}
