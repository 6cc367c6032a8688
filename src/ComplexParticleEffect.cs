/*
 * Destroys its GameObject on the first frame in which no ParticleRenderer is found in its active
 * hierarchy.
 */
using UnityEngine;


[AddComponentMenu("Animus/Effect/Complex Particle Effect")]
public class ComplexParticleEffect : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if( IsDestroyCondition() )
			Destroy( this.gameObject);
	}
	
	
	bool	IsDestroyCondition()
	{
		ParticleRenderer[] components = GetComponentsInChildren<ParticleRenderer>();
		if( components.Length == 0)
			return true;
		return false;
	}
}
