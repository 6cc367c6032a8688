/*
 * Spins the object about its local z axis at a steady rate.
 */
using UnityEngine;

public class AutoZRotation : MonoBehaviour {
	private Transform tform;
	
	[SerializeField]private float m_speed = 90f;
	
	void Start () {
		tform = transform;
	}
		
	void Update () {
		Vector3 es = tform.localRotation.eulerAngles;
		
		// Scaling by frame time makes m_speed degrees per second, so 90 turns a quarter turn each
		// second.
		es.z += (m_speed * Time.deltaTime);
		tform.localRotation = Quaternion.Euler(es);
	}
}
